namespace EvneVia
{
    /// <summary>
    /// Groups 1 to 3 are 0x00 to 0x02. Groups 4 to 8 jump to 0x98 to 0x9C, so the group number
    /// cannot be used as an offset.
    /// </summary>
    public enum _DXDCNET_FUNCTION_GROUP : byte
    {
        T_FUNCTION_GROUP_1 = 0x00,
        T_FUNCTION_GROUP_2 = 0x01,
        T_FUNCTION_GROUP_3 = 0x02,

        T_FUNCTION_GROUP_4 = 0x98,
        T_FUNCTION_GROUP_5 = 0x99,
        T_FUNCTION_GROUP_6 = 0x9A,
        T_FUNCTION_GROUP_7 = 0x9B,
        T_FUNCTION_GROUP_8 = 0x9C,
    }
}
