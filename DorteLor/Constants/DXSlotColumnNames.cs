/*
 * Column names of the DX slot table, kept as constants so that row access and table lookups use
 * the same spellings.
 */
namespace DorteLor.Constants
{
    /// <summary>
    /// DXSlotテーブルのカラム名定数
    /// </summary>
    public static class DXSlotColumnNames
    {
        public const string IDENTIFIER = "Slot_ID";
        public const string NAME = "Slot_Name";
        public const string PRIORITY = "Slot_Priority";
        public const string START_NODE = "Slot_StartNode";
        public const string START_ADDRESS = "Start_Address";
        public const string IS_USE = "Is_Use";
    }
}
