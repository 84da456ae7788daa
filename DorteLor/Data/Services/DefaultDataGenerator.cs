/*
 * Produces default random-CV rows and default project settings from two XML documents embedded in
 * the assembly. The static fields deserialize both documents once, when the type is initialized.
 * GenerateRandomCV walks the value list in file order and fills each row's description through
 * GetDescription. GenerateDefault overwrites fields of the supplied BaseInfoDto and then returns
 * that same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DorteLor.Data.Dtos;

namespace DorteLor.Data.Services
{
    /// <summary>
    /// 默认数据生成: 随机CV的默认值与描述来自库内的数据文件
    /// Data/Resources/RandomCvValues.xml (CV 1..N 连续) 与 RandomCvDescription.xml
    /// </summary>
    public class DefaultDataGenerator
    {
        /// <summary>
        /// These are loaded during type initialization, so a missing or malformed resource surfaces
        /// as a TypeInitializationException the first time the fields are reached.
        /// </summary>
        private static readonly CvValuesXml cvValues = Load<CvValuesXml>("RandomCvValues.xml");
        private static readonly CvDescriptionXml cvDescriptions = Load<CvDescriptionXml>("RandomCvDescription.xml");

        private static T Load<T>(string name)
        {
            // The manifest name is this fixed prefix plus the file name; GetManifestResourceStream
            // returns null when no resource has that exact name.
            using (Stream stream = typeof(DefaultDataGenerator).Assembly.GetManifestResourceStream("DorteLor.Data.Resources." + name))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// 默认随机CV表, 按数据文件的顺序 (CV 1..N)
        /// </summary>
        public List<RandomCvDto> GenerateRandomCV(BaseInfoDto baseInfo)
        {
            List<RandomCvDto> cvs = new List<RandomCvDto>();
            // Convert throws OverflowException when a file value is outside 0..65535 for the
            // address or 0..255 for the value.
            foreach (CvValueItemXml item in cvValues.Items)
            {
                cvs.Add(new RandomCvDto
                {
                    CvAddress = Convert.ToUInt16(item.Address),
                    CvValue = Convert.ToByte(item.Value),
                    CvDescription = GetDescription(item.Address)
                });
            }
            return cvs;
        }

        /// <summary>
        /// CV 描述, 数据文件中没有的返回 ""
        /// </summary>
        public string GetDescription(int address)
        {
            // This is a linear search, and when an address appears twice the first entry in the
            // file is used.
            CvDescItemXml item = cvDescriptions.Items.Find(d => d.Address == address);
            return item == null ? "" : item.Description;
        }

        /// <summary>
        /// 补齐新工程基本信息的默认值 (同 DecoderTableSchemaConfig 的默认值), 返回默认随机CV表
        /// </summary>
        public List<RandomCvDto> GenerateDefault(BaseInfoDto baseInfo)
        {
            // The caller's object is changed in place, and any values it already held are
            // replaced.
            baseInfo.SoftwareVersion = 1;
            baseInfo.DealerId = "255";
            baseInfo.SoundName = "Lanrotix";
            baseInfo.SoundMacId = uint.MaxValue;
            baseInfo.ModelId = 0;
            // The name is the decimal text of the module's numeric value; for example, a module
            // value of 5303 gives "5303".
            baseInfo.DecoderName = ((ushort)baseInfo.DecoderModule).ToString();
            return GenerateRandomCV(baseInfo);
        }
    }
}
