/*
 * Integer codes naming the update stages to skip, from bootloader to core unlock.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_UPDATE_SKIP
    {
        DECODER_BOOTLOADER = 0,
        DECODER_MAIN = 1,
        SOUND_CONFIG = 2,
        SOUND_TABLE = 3,
        SOUND_FILEDATA = 4,
        CORE_UNLOCK = 7,
    }
}
