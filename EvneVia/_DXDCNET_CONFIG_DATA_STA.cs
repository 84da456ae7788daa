/*
 * Byte codes that switch station mode on or off.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_DATA_STA : byte
    {
        ON = 0x01,
        OFF = 0x00,
    }
}
