/*
 * Byte codes for power modes HO, N, G and DC. Other enums reuse DC's value, 0x03.
 */
namespace EvneVia
{
    public enum _DXDCNET_POWER_MODE : byte
    {
        HO = 0x00,
        N = 0x01,
        G = 0x02,
        DC = 0x03,
    }
}
