namespace EvneVia
{
    /// <summary>
    /// Each update source is its _DXDCNET_CONFIG_FILE code plus 0x10.
    /// </summary>
    public enum _DXDCNET_CONFIG_ACKSOURCE : byte
    {
        CONFIG = 0x00,
        CONFIG_READ = 0x01,

        PROCESS_DOWNLOAD = 0x02,

        PROCESS_UPDATE_CORE = 0x10,
        PROCESS_UPDATE_MAIN = 0x11,
        PROCESS_UPDATE_CHIP = 0x12,
        PROCESS_UPDATE_SOUND = 0x13,
        PROCESS_UPDATE_ROUTE = 0x14,
    }
}
