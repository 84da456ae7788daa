/*
 * Byte codes for bit check or bit write, with a read alias equal to check.
 */
namespace EvneVia
{
    public enum _DXDCNET_PROGRAMMER_BIT_MODE : byte
    {
        T_BIT_CHECK_MODE = 0,
        T_BIT_WRITE_MODE = 1,
        DXDCNET_PROROMMER_READ_BIT = T_BIT_CHECK_MODE,
    }
}
