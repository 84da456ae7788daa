/*
 * Classes for XML serialization of random CV data. RandomCvDto writes its address, value and
 * description as attributes of one element rather than as child elements. CvValuesXml and
 * CvDescriptionXml each wrap a list that serializes as repeated Item elements, and each Item
 * carries an Address attribute.
 */
using System;
using System.Xml.Serialization;

namespace DorteLor.Data.Dtos
{
    /// <summary>随机CV表 DTO，从DataSet到Runtime的中间层，用于序列化C#工程</summary>
    [Serializable]
    [XmlRoot("Random_CV_Table")]
    public class RandomCvDto
    {
        /// <summary>CV号</summary>
        [XmlAttribute("CV_Address")]
        public ushort CvAddress { get; set; } = 1;

        /// <summary>CV值</summary>
        [XmlAttribute("CV_Value")]
        public byte CvValue { get; set; } = 1;

        /// <summary>CV描述</summary>
        [XmlAttribute("CV_Description")]
        public string CvDescription { get; set; }
    }

    /// <summary>随机CV配置 - 值表</summary>
    [XmlRoot("CvValues")]
    public class CvValuesXml
    {
        /// <summary>CV与值列表</summary>
        [XmlElement("Item")]
        public System.Collections.Generic.List<CvValueItemXml> Items { get; set; }
    }

    /// <summary>随机CV配置 - 值表项</summary>
    public class CvValueItemXml
    {
        /// <summary>
        /// Typed int here while RandomCvDto.CvAddress is ushort, so moving a value between them
        /// needs an explicit narrowing cast.
        /// </summary>
        [XmlAttribute("Address")]
        public int Address { get; set; }

        /// <summary>
        /// Typed int while RandomCvDto.CvValue is byte, so a value above 255 cannot carry over
        /// without a narrowing cast.
        /// </summary>
        [XmlAttribute("Value")]
        public int Value { get; set; }
    }

    /// <summary>随机CV配置 - 描述表</summary>
    [XmlRoot("CvDescription")]
    public class CvDescriptionXml
    {
        /// <summary>CV描述列表</summary>
        [XmlElement("Item")]
        public System.Collections.Generic.List<CvDescItemXml> Items { get; set; }
    }

    /// <summary>随机CV配置 - 描述项</summary>
    public class CvDescItemXml
    {
        /// <summary>
        /// Because the list is mapped to Item elements, each description becomes its own Item
        /// element with Address and Description attributes.
        /// </summary>
        [XmlAttribute("Address")]
        public int Address { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }
}
