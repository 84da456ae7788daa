/*
 * Builds or wraps a 7-byte booster alarm frame whose single alarm byte sits at index 5, ahead of
 * the checksum at index 6.
 */
namespace EvneVia
{
    public class enpkgBoosterAlarm : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个电源模块报警的数据包分组
        /// </summary>
        /// <param name="address">模块地址</param>
        /// <param name="alarm">报警信息</param>
        public enpkgBoosterAlarm(byte address, byte alarm) : base(7)
        {
            // VerifyData runs after the alarm byte is written, so the checksum includes it.
            Device_Type = _DXDCNET_DEVICE_TYPE.T_BOOSTER;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERALARM;
            Alarm = alarm;
            VerifyData();
        }

        /// <summary>
        /// 创建一个源模块状态分组
        /// </summary>
        public enpkgBoosterAlarm() : base(7) { }

        /// <summary>
        /// 生成一个指定源模块状态DxdcNet分组
        /// </summary>
        /// <param name="packet">基础DxdcNet分组</param>
        public enpkgBoosterAlarm(GaltalixNet_Packet packet) : base(7)
        {
            // The 7-byte array from base(7) is replaced by the source frame's array, which is
            // shared, not copied; the length then follows the source.
            Data = packet.Data;
        }

        /// <summary>
        /// 设置和获取报警信息
        /// </summary>
        public byte Alarm
        {
            get
            {
                return Data[5];
            }
            set
            {
                Data[5] = value;
            }
        }

    }
}
