/*
 * Builds or wraps a 9-byte booster power frame for DC output. Byte 5 carries the target address in
 * its low 7 bits, byte 6 holds four flag bits (power, output mode, direction, auto report), byte 7
 * the voltage and byte 8 the checksum. Each flag setter touches only its own bit, so the
 * constructor can set them in any order, but VerifyData must come last. Power ON, DC, positive and
 * report ON together give byte 6 = 0xF0.
 */
namespace EvneVia
{
    public class enpkgBoosterPowerDC : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个新的DC电源开关数据包分组
        /// </summary>
        /// <param name="address">模块地址</param>
        /// <param name="target_address">目标地址</param>
        /// <param name="power">开关状态</param>
        /// <param name="direction">DC 直流的方向</param>
        /// <param name="report">是否像上位机发送心跳报告</param>
        /// <param name="voltage">DC电压</param>
        public enpkgBoosterPowerDC(byte address, byte target_address, _DXDCNET_BOOSTER_POWER power, _DXDCNET_BOOSTER_DC_DIRECTION direction, _DXDCNET_BOOSTER_AUTO_REPORT report,byte voltage) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER;
            Target_Address = target_address;
            POWER = power;
            // The DC constructor always sets the mode bit, so OUTPUT_MODE reads back as V_DC.
            OUTPUT_MODE = _DXDCNET_BOOSTER_OUTPUT_MODE.V_DC;
            DC_DIRECTION = direction;
            AUTO_REPORT = report;
            VOLTAGE = voltage;
            VerifyData();
        }

        /// <summary>
        /// 创建一个DC电源开关数据包分组
        /// </summary>
        public enpkgBoosterPowerDC(): base(9) { }

        /// <summary>
        /// 创建一个基础的DxdcNet分组
        /// </summary>
        /// <param name="pkg"></param>
        public enpkgBoosterPowerDC(GaltalixNet_Packet pkg) : base(9)
        {
            // Shares the source frame's array in place of the fresh 9-byte one.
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
                // Keeps bit 7 of byte 5 and replaces the low 7 bits. Because & binds tighter than
                // |, only value & 0x7F is merged, so a target of 0x85 is stored as 0x05.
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
                // Bit 7 set means ON; any other state reads as OFF.
                return (Data[6] & 0x80) == 0x80 ? _DXDCNET_BOOSTER_POWER.ON : _DXDCNET_BOOSTER_POWER.OFF;
            }
            set
            {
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
                // Bit 6 set means DC and clear means DCC. The setter treats every value other than
                // V_DCC as DC.
                return (Data[6] & 0x40) == 0x40 ? _DXDCNET_BOOSTER_OUTPUT_MODE.V_DC : _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC;
            }
            set
            {
                if (value == _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC)
                    Data[6] &= 0xBF;
                else
                    Data[6] |= 0x40;
            }
        }

        /// <summary>
        /// 设置和获取DC方向
        /// </summary>
        public _DXDCNET_BOOSTER_DC_DIRECTION DC_DIRECTION
        {
            get
            {
                // Bit 5 set means POSITIVE; any value other than POSITIVE clears it.
                return (Data[6] & 0x20) == 0x20 ? _DXDCNET_BOOSTER_DC_DIRECTION.POSITIVE : _DXDCNET_BOOSTER_DC_DIRECTION.NEGATIVE;
            }
            set
            {
                if (value == _DXDCNET_BOOSTER_DC_DIRECTION.POSITIVE)
                    Data[6] |= 0x20;
                else
                    Data[6] &= 0xdf;
            }
        }

        /// <summary>
        /// 设置和获取对命令的报告
        /// </summary>
        public _DXDCNET_BOOSTER_AUTO_REPORT AUTO_REPORT
        {
            get
            {
                // Bit 4 set means auto report ON.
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
        /// 设置和获取DC电压
        /// </summary>
        public byte VOLTAGE
        {
            get
            {
                // The whole byte is the voltage, with no scaling applied here.
                return Data[7];
            }
            set
            {
                Data[7] = value;
            }
        }

    }
}
