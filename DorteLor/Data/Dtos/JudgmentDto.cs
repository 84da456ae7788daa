using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>判断表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("Judgment_Table")]
    public class JudgmentDto
    {
        /// <summary>判定ID</summary>
        [XmlElement("Judgment_ID")]
        public uint JudgmentId { get; set; }

        /// <summary>连接器ID</summary>
        [XmlElement("Connector_ID")]
        public uint ConnectorId { get; set; }

        /// <summary>寄存器类型</summary>
        [XmlElement("Register_Type")]
        public byte RegisterType { get; set; }

        /// <summary>操作类型</summary>
        [XmlElement("Operation_Type")]
        public byte OperationType { get; set; }

        /// <summary>参数值</summary>
        [XmlElement("Parameter_Value")]
        public int ParameterValue { get; set; }
    }
}
