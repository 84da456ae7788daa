/*
 * Byte codes that select the low or high part of a MAC address.
 */
namespace EvneVia
{
    public enum _DXDCNET_MAC_ADDRESS_TYPE : byte
    {
        T_MAC_ADDRESS_LOW = 0x00,
        T_MAC_ADDRESS_HIGH = 0x01,
    }
}
