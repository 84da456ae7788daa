/*
 * Names of the DataSet tables. Each serves as the key for looking up a table's schema config when
 * the decoder unit of work builds its repositories, one repository per name.
 */
namespace DorteLor.Data.Constants
{
    public static class TableNames
    {
        public static string TABLE_BASE_INFO = "Base_Info";
        public static string TABLE_SLOT = "Slot_Table";
        public static string TABLE_NODE = "Node_Table";
        public static string TABLE_CONNECTOR = "Connector_Table";
        public static string TABLE_CONNECTOR_PATH = "Connector_PathTable";
        public static string TABLE_JUDGMENT = "Judgment_Table";
        public static string TABLE_ACTION = "Action_Table";
        public static string TABLE_SOUNDFILE = "SoundFile_Table";
        public static string TABLE_RANDOM_CV = "Random_CV_Table";
    }
}
