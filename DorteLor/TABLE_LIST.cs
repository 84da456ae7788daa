/*
 * Holds the names of the data tables as public static strings, so code can refer to a table
 * through one shared field; instances carry no state and the constructor does nothing.
 */
namespace DorteLor
{
    public class TABLE_LIST
    {
        public TABLE_LIST() { }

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
