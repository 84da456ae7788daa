/*
 * Selects whether the SSID, the password or both are handled.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_DATA_WIFI : byte
    {
        SSID = 0x00,
        PASS = 0x01,
        ALL = 0x02,
    }
}
