/*
 * Byte tags for configuration data fields: download URL at 0x00, access-point Wi-Fi settings at
 * 0x10–0x13, and station settings at 0x14–0x17.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_DATA_TYPE : byte
    {
        DOWNLOAD_URL = 0x00,

        WIFI_SSID = 0x10,
        WIFI_PASSWORD = 0x11,
        WIFI_ENCRYPTION = 0x12,
        WIFI_CHANNEL = 0x13,

        STA_SSID = 0x14,
        STA_PASSWORD = 0x15,
        STA_BSSID = 0x16,
        STA_ENCRYPTION = 0x17,
    }
}
