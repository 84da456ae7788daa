/*
 * Byte codes for configuration file kinds. Other enums derive values from CORE and SOUND.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_FILE : byte
    {
        CORE = 0x00,
        MAIN = 0x01,
        CHIP = 0x02,
        SOUND = 0x03,
        DEVICE = 0x04,
        ROUTE = 0x07,
        XML = 0x0F,
        RESET = 0x7F,
    }
}
