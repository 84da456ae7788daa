using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>动作表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("Action_Table")]
    public class ActionDto
    {
        /// <summary>动作ID</summary>
        [XmlElement("Action_ID")]
        public uint ActionId { get; set; }

        /// <summary>连接器ID</summary>
        [XmlElement("Connector_ID")]
        public uint ConnectorId { get; set; }

        /// <summary>寄存器类型</summary>
        [XmlElement("Register_Type")]
        public byte RegisterType { get; set; }

        /// <summary>操作配置</summary>
        [XmlElement("Operation_Config")]
        public byte OperationConfig { get; set; }

        /// <summary>参数值</summary>
        [XmlElement("Parameter_Value")]
        public int ParameterValue { get; set; }
    }
}
