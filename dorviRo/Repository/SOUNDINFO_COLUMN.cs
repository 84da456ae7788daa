/*
 * Column names of the Base_Info table. Each string equals the ColumnMapping name on the matching
 * DXSoundModel property, which lets ToModel and ToDataRow exchange values.
 */
namespace dorviRo.Repository
{
    public class SOUNDINFO_COLUMN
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
