/*
 * Sources named in configuration acknowledgements. The first four update codes are 0x10 plus the
 * matching file code (SOUND 0x03 gives 0x13), but ROUTE uses 0x14 rather than 0x17.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_ACKSOURCE : byte
    {
        CONFIG = (byte)_DXDCNET_CONFIG_FILE.CORE, // 0x00
        CONFIG_READ = 0x01,

        PROCESS_DOWNLOAD = 0x02,

        PROCESS_UPDATE_CORE = 0x10,
        PROCESS_UPDATE_MAIN = 0x11,
        PROCESS_UPDATE_CHIP = 0x12,
        PROCESS_UPDATE_SOUND = (byte)_DXDCNET_CONFIG_FILE.SOUND + 0x10, // 0x13
        PROCESS_UPDATE_ROUTE = 0x14,
    }
}
