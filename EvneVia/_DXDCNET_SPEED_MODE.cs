/*
 * Byte codes for the 14, 28 and 128 speed-step modes, plus an alias for 128.
 */
namespace EvneVia
{
    public enum _DXDCNET_SPEED_MODE : byte
    {
        T_SPEED_MODE_14 = 0x00,
        T_SPEED_MODE_28 = 0x01,
        T_SPEED_MODE_128 = 0x02,
        DXDCNET_SPEED_MODE_128 = T_SPEED_MODE_128,
    }
}
