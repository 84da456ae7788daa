/*
 * Builds or wraps a 9-byte booster power frame for DCC output. It uses the same byte 5 and byte 6
 * layout as the DC frame, but has no direction bit, and byte 7 holds the output level. OUTPUT_V
 * and OutVoltage are two views of byte 7, one as the enum and one as the raw byte, and the two
 * full constructors differ only in which of them they write. ToString in the base class decodes
 * every booster-power frame through this class.
 */
namespace EvneVia
{
    public class enpkgBoosterPowerDCC : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个新的DCC电源开关数据包分组
        /// </summary>
        /// <param name="address">模块地址</param>
        /// <param name="target_address">目标地址</param>
        /// <param name="power">开关状态</param>
        /// <param name="report">是否像上位机发送心跳报告</param>
        /// <param name="output">DCC电压</param>
        public enpkgBoosterPowerDCC(byte address, byte target_address, _DXDCNET_BOOSTER_POWER power, _DXDCNET_BOOSTER_AUTO_REPORT report, _DXDCNET_BOOSTER_OUTPUT_V output) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER;
            Target_Address = target_address;
            POWER = power;
            // Clearing bit 6 marks DCC. Bit 5, which the DC frame uses for direction, is never
            // written here and stays 0 on a new array.
            OUTPUT_MODE = _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC;
            AUTO_REPORT = report;
            OUTPUT_V = output;
            VerifyData();
        }
        public enpkgBoosterPowerDCC(byte address, byte target_address, _DXDCNET_BOOSTER_POWER power, _DXDCNET_BOOSTER_AUTO_REPORT report, byte output) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER;
            Target_Address = target_address;
            POWER = power;
            OUTPUT_MODE = _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC;
            AUTO_REPORT = report;
            // The raw byte goes into byte 7 unchanged, so any value from 0 to 255 can be sent
            // without casting to the enum.
            OutVoltage = output;
            VerifyData();
        }

        /// <summary>
        /// 创建一个DCC电源开关数据包分组
        /// </summary>
        public enpkgBoosterPowerDCC() : base(9) { }

        /// <summary>
        /// 创建一个基础的DxdcNet分组
        /// </summary>
        /// <param name="pkg"></param>
        public enpkgBoosterPowerDCC(GaltalixNet_Packet pkg) : base(9)
        {
            // Shares the source array; the fresh 9-byte array is discarded.
            Data = pkg.Data;
        }

        /// <summary>
        /// 设置和获取目的地址
        /// </summary>
        public byte Target_Address
        {
            get
            {
                return (byte)(Data[5] & 0x7F);
            }
            set
            {
                // Keeps bit 7 and merges value & 0x7F, since & binds before |; target 130 (0x82)
                // is stored as 2.
                Data[5] = (byte)(Data[5] & 0x80);
                Data[5] = (byte)(Data[5] | value & 0x7F);
            }
        }

        /// <summary>
        /// 设置和获取开关状态
        /// </summary>
        public _DXDCNET_BOOSTER_POWER POWER
        {
            get
            {
                return (Data[6] & 0x80) == 0x80 ? _DXDCNET_BOOSTER_POWER.ON : _DXDCNET_BOOSTER_POWER.OFF;
            }
            set
            {
                // Each flag setter changes only its own bit of byte 6: bit 7 power, bit 6 mode,
                // bit 4 report. Power ON with DCC and report ON gives 0x90.
                if (value == _DXDCNET_BOOSTER_POWER.ON)
                    Data[6] |= 0x80;
                else
                    Data[6] &= 0x7F;
            }
        }

        /// <summary>
        /// 获取和设置DCC模式
        /// </summary>
        public _DXDCNET_BOOSTER_OUTPUT_MODE OUTPUT_MODE
        {
            get
            {
                return (Data[6] & 0x40) == 0x40 ? _DXDCNET_BOOSTER_OUTPUT_MODE.V_DC : _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC;
            }
            set
            {
                // Any value other than V_DCC sets bit 6, which the getter reads as V_DC.
                if (value == _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC)
                    Data[6] &= 0xBF;
                else
                    Data[6] |= 0x40;
            }
        }
        /// <summary>
        /// 设置和获取对命令的报告
        /// </summary>
        public _DXDCNET_BOOSTER_AUTO_REPORT AUTO_REPORT
        {
            get
            {
                return (Data[6] & 0x10) == 0x10 ? _DXDCNET_BOOSTER_AUTO_REPORT.ON : _DXDCNET_BOOSTER_AUTO_REPORT.OFF;
            }
            set
            {
                if (value == _DXDCNET_BOOSTER_AUTO_REPORT.ON)
                    Data[6] |= 0x10;
                else
                    Data[6] &= 0xef;
            }
        }

        /// <summary>
        /// 设置和获取DCC输出电压
        /// </summary>
        public _DXDCNET_BOOSTER_OUTPUT_V OUTPUT_V
        {
            get
            {
                // Casts byte 7 straight to the enum; a byte with no matching member still converts
                // without error.
                return (_DXDCNET_BOOSTER_OUTPUT_V)Data[7];
            }
            set
            {
                Data[7] = (byte)value;
            }
        }

        public byte OutVoltage
        {
            get
            {
                return Data[7];
            }
            set
            {
                Data[7] = value;
            }
        }
    }
}
