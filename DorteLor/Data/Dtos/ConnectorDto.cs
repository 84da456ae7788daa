using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>连接器表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程</summary>
    [Serializable]
    [XmlRoot("Connector_Table")]
    public class ConnectorDto
    {
        /// <summary>连接器ID</summary>
        [XmlElement("Connector_ID")]
        public uint ConnectorId { get; set; }

        /// <summary>连接器类型：0=WAV循环，1=WAV结尾，2=解码器事件，3=暂停</summary>
        [XmlElement("Connector_Type")]
        public byte ConnectorType { get; set; }

        /// <summary>节点索引ID（WAV节点ID或输出节点ID）</summary>
        [XmlElement("Node_Index_ID")]
        public ushort NodeIndexId { get; set; }

        /// <summary>Slot ID</summary>
        [XmlElement("Slot_ID")]
        public byte SlotId { get; set; }

        /// <summary>运行时：WAV事件列表内存地址</summary>
        [XmlElement("Start_Address")]
        public uint StartAddress { get; set; }

        /// <summary>运行时：连接器包含的WAV节点ID（序列化到runtime.toml的wav_node_id）；-1=无效</summary>
        [XmlElement("Node_ID")]
        public int NodeId { get; set; } = -1;

        /// <summary>运行时：WAV播放完成后切换到的输出节点ID；-1=无输出节点（序列化到runtime.toml的out_node_id）</summary>
        [XmlElement("OUT_Node_ID")]
        public int OutNodeId { get; set; } = -1;
    }
}
