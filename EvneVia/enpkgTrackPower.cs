/*
 * Builds a power output command from a throttle: byte 5 is the target device address and byte 6 is
 * the output setting, and both are filled before VerifyData runs.
 */
namespace EvneVia
{
    /// <summary>
    /// 中轨启动命令
    /// </summary>
    public class enpkgTrackPower : GaltalixNet_Packet
    {
        /// <summary>
        /// 轨道功率包
        /// </summary>
        /// <param name="address">发送者地址</param>
        /// <param name="target_address">目标地址</param>
        /// <param name="output">设置输出信号电压</param>
        public enpkgTrackPower(byte address, byte target_address, _DXDCNET_BOOSTER_OUTPUT_V output) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER;
            Target_Address = target_address;
            // The output value is stored as a whole byte and read back by casting byte 6 to the
            // same enum.
            OUTPUT_V = output;
            VerifyData();
        }

        public enpkgTrackPower() : base(8) { }

        /// <summary>
        /// Wraps a received packet so that its target address and output can be read.
        /// </summary>
        public enpkgTrackPower(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 目标设备地址
        /// </summary>
        public byte Target_Address { get { return Data[5]; } set { Data[5] = value; } }

        /// <summary>
        /// 设置输出信号电压
        /// </summary>
        public _DXDCNET_BOOSTER_OUTPUT_V OUTPUT_V { get { return (_DXDCNET_BOOSTER_OUTPUT_V)(Data[6]); } set { Data[6] = (byte)value; } }

    }
}
