/*
 * Command type bytes for network messages, grouped by function: addressing, programming, booster
 * power, accessories, feedback, updates, status, parameters, loco control, raw DCC packets and
 * device configuration. Several members are an offset from another member, so changing a base
 * value also moves the codes derived from it. The aliases at the end give existing codes the names
 * used by the programmer and windows. As a result, one incoming byte can match more than one name,
 * and a switch cannot list two equal names as separate cases.
 */
namespace EvneVia
{
    public enum _DXDCNET_COMMAND_TYPE : byte
    {
        /// <summary>
        /// Takes its value from the DC power mode, so it moves if that enum changes.
        /// </summary>
        T_COMMAND_NETID_ASSIGN = (byte)_DXDCNET_POWER_MODE.DC, // 0x03

        T_COMMAND_MAC_REQUEST = 0x0B,
        T_COMMAND_MAC_ADDRESS = 0x0C,

        T_COMMAND_RAILCOM_DATA = 0x0e,

        T_COMMAND_PROGRAMMER = 0x14,
        T_COMMAND_PROGRAMMER_SLOW = 0x16,
        /// <summary>
        /// PROGRAMMER plus one falls between PROGRAMMER 0x14 and PROGRAMMER_SLOW 0x16.
        /// </summary>
        T_COMMAND_PROGRAMMER_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER + 1, //0x15
        T_COMMAND_PROGRAMMER_VALUE = 0x17,

        T_COMMAND_BOOSTERPOWER = 0x20,
        T_COMMAND_BOOSTERPOWER_DC = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER + 1, //0x21
        /// <summary>
        /// BOOSTERPOWER plus four gives 0x24.
        /// </summary>
        T_COMMAND_BOOSTERALARM = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER + 4,

        T_COMMAND_SIGNAL = 0x30,
        T_COMMAND_SWITCH = 0x31,
        T_COMMAND_FEEDBACK = 0x70,

        T_COMMAND_UPDATE_REQUEST = 0x80,
        T_COMMAND_DECODER_UPDATE_DATA = 0x81,
        T_COMMAND_UPDATE_RESET_NET_DEVICE = 0x82,

        T_COMMAND_NET_DEVICE_UPDATE = 0x83,
        /// <summary>
        /// Offsets from 0x83 skip +1, +2 and +7. Those would give 0x84 and 0x85, the version
        /// request and data codes, and 0x8A, DCC_PACKET.
        /// </summary>
        T_COMMAND_NET_DEVICE_SOFT_VERSION = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_NET_DEVICE_UPDATE + 3, //0x86
        T_COMMAND_DEVICE_MAC_STATUS_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_NET_DEVICE_UPDATE + 4, //0x87
        T_COMMAND_DEVICE_UPDATE_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_NET_DEVICE_UPDATE + 5, //0x88
        T_COMMAND_DEVICE_UPDATE_PACKAGE = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_NET_DEVICE_UPDATE + 6, //0x89
        T_COMMAND_DEVICE_UPDATE_DATA = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_NET_DEVICE_UPDATE + 8, //0x8b

        T_COMMAND_VERSION_REQUEST = 0x84,
        T_COMMAND_VERSION_DATA = 0x85,

        T_COMMAND_STATUS_REQUEST = 0x22,
        T_COMMAND_NETDEVICE_STATUS = 0x23,

        T_COMMAND_PARAMETER_CONFIG = 0x40,
        T_COMMAND_PARAMETER_READ = 0x41,
        T_COMMAND_PARAMETER_VALUE = 0x42,

        T_COMMAND_ACCESSORY_CONTROL = 0x12,
        T_COMMAND_SWITCH_CONTROL = 0x13,

        T_COMMAND_LOCO_BLOCK = 0x1B,

        T_COMMAND_LOCO_CONTROL_STATUS = 0x2A,
        T_COMMAND_LOCO_CONTROL_STATUS_ACK = 0x2B,

        T_COMMAND_LOCO_CONTROL_REQUEST = 0x04,
        T_COMMAND_LOCO_CONTROL_REQUEST_FORCE = 0x05,
        /// <summary>
        /// REQUEST plus three and plus four give 0x07 and 0x08, after REQUEST_FORCE 0x05.
        /// </summary>
        T_COMMAND_LOCO_CONTROL_REQUEST_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST + 3, //0x07
        T_COMMAND_LOCO_CONTROL_RELEASE = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST + 4, //0x08

        T_COMMAND_LOCO_CONTROL_SPEED = 0x10,
        T_COMMAND_LOCO_CONTROL_FUNCTION = 0x11,
        T_COMMAND_LOCO_CONTROL_SPEED_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED + 8, //0x18
        T_COMMAND_LOCO_CONTROL_FUNCTION_ACK = (byte)_DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED + 9, //0x19

        T_COMMAND_DCC_PACKET = 0x8A,

        T_COMMAND_DEVICE_CONFIG = 0xE0,
        T_COMMAND_DEVICE_CONFIG_DATA = 0xE1,
        T_COMMAND_DEVICE_DOWNLOAD = 0xE3,
        T_COMMAND_DEVICE_CONFIG_ACK = 0xEA,

        T_COMMAND_UNKNOWN = 0xFF,

        // 编程器及窗口使用的别名
        CMD_READ_PARAM = T_COMMAND_PROGRAMMER_ACK,
        DXDCNET_COMMAND_CV_STATUS = T_COMMAND_PROGRAMMER_ACK,
        DXDCNET_TYPE_INFORMATION = T_COMMAND_PROGRAMMER_ACK,
        /// <summary>
        /// The loco speed and function aliases point at the acknowledgement codes 0x18 and 0x19,
        /// not at the request codes 0x10 and 0x11.
        /// </summary>
        DXDCNET_COMMAND_TYPE_LOCO_SPEED = T_COMMAND_LOCO_CONTROL_SPEED_ACK,
        DXDCNET_COMMAND_TYPE_LOCO_FUNCTION = T_COMMAND_LOCO_CONTROL_FUNCTION_ACK,
        /// <summary>
        /// Equals VERSION_DATA, 0x85.
        /// </summary>
        GALTALIX_CMD_READ_PROGRAMMER_INFO = T_COMMAND_VERSION_DATA,
        // 测试台以设备状态报文上报测试结果
        DXDCNET_TYPE_TESTBOARD_RESULT = T_COMMAND_NETDEVICE_STATUS,
    }
}
