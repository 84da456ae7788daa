/*
 * Byte codes for Wi-Fi encryption, from none through WEP variants to PSK modes.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_WIFIENCRYPT : byte
    {
        NONE = 0,
        WEP_OPEN = 1,
        WEP_SHARED = 2,
        PSK = 3,
        PSK2 = 4,
        PSK_MIXED = 5,
    }
}
