using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>节点表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程。非运行时Runtime和非DataSet的字段使用[XmlIgnore]忽略，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("Node_Table")]
    public class NodeDto
    {
        /// <summary>节点ID</summary>
        [XmlElement("Node_ID")]
        public ushort NodeId { get; set; }

        /// <summary>Slot ID</summary>
        [XmlElement("Slot_ID")]
        public byte SlotId { get; set; }

        /// <summary>节点类型：0=输出节点，1=WAV节点</summary>
        [XmlElement("Node_Type")]
        public byte NodeType { get; set; } = 1;

        /// <summary>文件ID</summary>
        [XmlElement("File_ID")]
        public ushort FileId { get; set; }

        /// <summary>节点参数</summary>
        [XmlElement("Node_Config")]
        public byte NodeConfig { get; set; }

        /// <summary>重复次数</summary>
        [XmlElement("Repeat_Amount")]
        public byte RepeatAmount { get; set; } = 1;

        /// <summary>GAIN值（0~255，对应0x00~0xFF）</summary>
        [XmlElement("Sound_Volume")]
        public byte SoundVolume { get; set; } = 255;

        /// <summary>节点X坐标</summary>
        [XmlElement("Node_X")]
        public double NodeX { get; set; }

        /// <summary>节点Y坐标</summary>
        [XmlElement("Node_Y")]
        public double NodeY { get; set; }

        /// <summary>节点图片宽度</summary>
        [XmlElement("Node_W")]
        public double NodeW { get; set; } = 80;

        /// <summary>节点图片高度</summary>
        [XmlElement("Node_H")]
        public double NodeH { get; set; } = 60;

        /// <summary>节点名称</summary>
        [XmlElement("Node_Name")]
        public string NodeName { get; set; } = "";

        /// <summary>起始地址</summary>
        [XmlElement("Start_Address")]
        public uint StartAddress { get; set; }
    }
}
