/*
 * Byte codes for network device types, written as a mix of hex and decimal literals. The aliases
 * at the end add no new values. The programmer, its root form and the test board all equal
 * T_SPECIAL 0x0F, and the packet module equals POWER_COMMUNICATION 0x0D. This byte therefore
 * cannot tell those devices apart.
 */
namespace EvneVia
{
    public enum _DXDCNET_DEVICE_TYPE : byte
    {
        T_COMMAND_STATION = 0x00,
        T_THROTTLE = 0x01,
        T_SINGAL_CONTROL = 0x02,
        T_FEEDBACK = 0x03,
        T_RELAY_XPRESSNET = 0x04,
        T_RELAY_LOCONET = 0x05,
        T_SWITCH_CONTROL = 0x06,
        T_BOOSTER = 0x07,
        T_WIRELESS = 0x08,
        T_CAR_SIGNAL = 12,
        T_POWER_COMMUNICATION = 0x0D,
        T_IR_SEND = 14,
        T_SPECIAL = 0x0f,

        // 编程器应答以 T_SPECIAL 发出
        DT_PROGRAMMER = T_SPECIAL,
        DXDCNET_DEVICE_PROGRAMMER_8100_ROOT = T_SPECIAL,
        // 测试台以编程器应答回复状态请求
        DXDCNET_DEVICE_TESTBOARD = T_SPECIAL,
        // UDP通讯器
        DXDCNET_DEVICE_PACKET_MODULE = T_POWER_COMMUNICATION,
    }
}
