using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>连接器路径表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程</summary>
    [Serializable]
    [XmlRoot("Connector_PathTable")]
    public class ConnectorPathDto
    {
        /// <summary>路径ID</summary>
        [XmlElement("Path_ID")]
        public uint PathId { get; set; }

        /// <summary>连接器ID</summary>
        [XmlElement("Connector_ID")]
        public uint ConnectorId { get; set; }

        /// <summary>路径序号ID</summary>
        [XmlElement("Path_Index_ID")]
        public uint PathIndexId { get; set; }

        /// <summary>路径X坐标</summary>
        [XmlElement("Path_X")]
        public double PathX { get; set; }

        /// <summary>路径Y坐标</summary>
        [XmlElement("Path_Y")]
        public double PathY { get; set; }
    }
}
