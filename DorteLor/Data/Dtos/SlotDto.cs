using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>Slot表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("Slot_Table")]
    public class SlotDto
    {
        /// <summary>Slot ID</summary>
        [XmlElement("Slot_ID")]
        public byte SlotId { get; set; }

        /// <summary>Slot优先级</summary>
        [XmlElement("Slot_Priority")]
        public byte SlotPriority { get; set; }

        /// <summary>Slot起始节点ID</summary>
        [XmlElement("Slot_StartNode")]
        public ushort SlotStartNode { get; set; }

        /// <summary>起始地址</summary>
        [XmlElement("Start_Address")]
        public uint StartAddress { get; set; }

        /// <summary>槽位中文名称</summary>
        [XmlElement("Slot_Name")]
        public string SlotName { get; set; } = "";
    }
}
