using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>声音文件表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("SoundFile_Table")]
    public class SoundFileDto
    {
        /// <summary>文件ID</summary>
        [XmlElement("File_ID")]
        public ushort FileId { get; set; }

        /// <summary>文件名称</summary>
        [XmlElement("File_Name")]
        public string FileName { get; set; }

        /// <summary>文件长度</summary>
        [XmlElement("File_Length")]
        public uint FileLength { get; set; }

        /// <summary>起始地址</summary>
        [XmlElement("Start_Address")]
        public uint StartAddress { get; set; }

        /// <summary>文件二进制数据</summary>
        [XmlElement("File_Data")]
        public byte[] FileData { get; set; }

        /// <summary>文件标志：bit0=循环(loop)</summary>
        [XmlElement("File_Flag")]
        public byte FileFlag { get; set; }
    }
}
