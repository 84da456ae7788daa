using DorteLor.Data.Constants;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>
    /// DorviRo 数据集合 XML 序列化 DTO
    /// 聚合所有表的 DTO，用于保存/加载完整的声音配置工程
    /// </summary>
    [XmlRoot("DorviRoItemXml")]
    public class DXSoundXml
    {
        /// <summary>槽位列表</summary>
        [XmlElement("Slots")]
        public List<SlotDto> Slots { get; set; }

        /// <summary>节点列表</summary>
        [XmlElement("Nodes")]
        public List<NodeDto> Nodes { get; set; }

        /// <summary>连接器列表</summary>
        [XmlElement("Connectors")]
        public List<ConnectorDto> Connectors { get; set; }

        /// <summary>连接器路径列表</summary>
        [XmlElement("ConnectorPaths")]
        public List<ConnectorPathDto> ConnectorPaths { get; set; }

        /// <summary>判断列表</summary>
        [XmlElement("Judgments")]
        public List<JudgmentDto> Judgments { get; set; }

        /// <summary>动作列表</summary>
        [XmlElement("Actions")]
        public List<ActionDto> Actions { get; set; }

        /// <summary>声音文件列表</summary>
        [XmlElement("SoundFiles")]
        public List<SoundFileDto> SoundFiles { get; set; }
    }
}
