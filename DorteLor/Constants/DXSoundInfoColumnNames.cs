/*
 * Holds the column-name strings for the decoder sound-info data. Each string equals a field name
 * that DecoderTableSchemaConfig gives the base-info table, so rows built from that schema can be
 * read with these names.
 */
using DorteLor.Data.Constants;

namespace DorteLor.Constants
{
    /// <summary>
    /// DX_SoundInfo 表字段名常量
    /// </summary>
    public static class DXSoundInfoColumnNames
    {
        public static string MOUDLE = "Decoder_Moudle";
        public static string HARDWARE = "HardWare_Version";
        public static string SOFTWARE = "SoftWare_Version";
        public static string DEALERID = "Dealer_ID";
        public static string ENGINETYPE = "Engine_Type";
        public static string NAME = "Sound_Name";
        public static string MACID = "Sound_Mac_ID";
        public static string MODELID = "Model_ID";
        public static string DECODERNAME = "Decoder_Name";
    }
}
