/*
 * Integer configuration commands covering reset, normal and update modes, reboots, Wi-Fi AP and
 * station setup, the firewall, and transfer start and end.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_COMMAND
    {
        DEVICE_RESET = 0,
        DEVICE_NORMAL = 1,
        DEVICE_UPDATE = 2,
        DEVICE_UPDATE_SKIP = 3,

        DEVICE_REBOOT_MCU = 9,
        /// <summary>
        /// Tied to the update mode enum, so editing T_UPDATE_NOTHING changes this code.
        /// </summary>
        DEVICE_REBOOT = (int)_DXDCNET_UPDATE_MODE.T_UPDATE_NOTHING, // 15

        DEVICE_WIFI_AP = 16,
        DEVICE_WIFI_STA = 17,
        DEVICE_READ_AP = 18,
        DEVICE_READ_STA = 19,

        DEVICE_FIREWALL = 32,

        DEVICE_TRANS_START = 160,
        DEVICE_TRANS_END = 161,
    }
}
