/*
 * Programming modes: page check and write at 0–1, decoder MAC at 3 taken from the DC power mode,
 * and direct read, check, bit and write at 4–7. The write alias equals direct write.
 */
namespace EvneVia
{
    public enum _DXDCNET_PROGRAMMER_MODE : byte
    {
        T_PAGE_CHECK_MODE = 0,
        T_PAGE_WRITE_MODE = 1,
        T_DECODER_MAC = (int)_DXDCNET_POWER_MODE.DC,

        T_DIRECT_READ_MODE = 4,
        T_DIRECT_CHECK_MODE = 5,
        T_DIRECT_BIT_MODE = 6,
        T_DIRECT_WRITE_MODE = 7,

        DXDCNET_PROROMMER_WRITE = T_DIRECT_WRITE_MODE,
    }
}
