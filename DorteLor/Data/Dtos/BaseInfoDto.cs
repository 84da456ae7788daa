using System;
using System.Xml.Serialization;
using DorteLor.Data.Enums;

namespace DorteLor.Data.Dtos
{
    /// <summary>基本信息表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程，它的每个属性对应DataSet中的一个字段，名称相同（大小写不敏感）</summary>
    [Serializable]
    [XmlRoot("Base_Info")]
    public class BaseInfoDto
    {
        /// <summary>解码器型号</summary>
        [XmlElement("Decoder_Moudle")]
        public DecoderModule DecoderModule { get; set; }

        /// <summary>硬件版本</summary>
        [XmlElement("HardWare_Version")]
        public int HardwareVersion { get; set; }

        /// <summary>软件版本</summary>
        [XmlElement("SoftWare_Version")]
        public int SoftwareVersion { get; set; }

        /// <summary>经销商ID</summary>
        [XmlElement("Dealer_ID")]
        public string DealerId { get; set; }

        /// <summary>引擎类型</summary>
        [XmlElement("Engine_Type")]
        public EngineType EngineType { get; set; }

        /// <summary>声音名称</summary>
        [XmlElement("Sound_Name")]
        public string SoundName { get; set; }

        /// <summary>声音MAC ID</summary>
        [XmlElement("Sound_Mac_ID")]
        public ulong SoundMacId { get; set; }

        /// <summary>型号ID</summary>
        [XmlElement("Model_ID")]
        public ushort ModelId { get; set; }

        /// <summary>解码器名称</summary>
        [XmlElement("Decoder_Name")]
        public string DecoderName { get; set; }
    }
}
