/*
 * Decodes a device status packet whose payload bytes 5 to 11 are read in several different ways,
 * one group of properties per kind of device: controller, DCC1003, DXDCNET, booster, signal,
 * switch, block and IR. These groups overlap on the same bytes, and no getter checks Device_Type,
 * so the caller must pick the group that matches the sender; reading the wrong group still returns
 * a value. Measured values go through Formula conversions, while flag bytes are split with bit
 * masks. Apart from the header set by the parameterised constructor before VerifyData, the class
 * only reads Data.
 */
using System;

namespace EvneVia
{
    //模拟设备反馈数据
    public class enpkgDeviceFeedback : GaltalixNet_Packet
    {
        public enpkgDeviceFeedback(_DXDCNET_DEVICE_TYPE source_type, byte source_address, byte car_address,ushort car_position,byte car_charge)
            : base(13)
        {
            this.Device_Type = source_type;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_NETDEVICE_STATUS;

            this.VerifyData();
        }

        public enpkgDeviceFeedback()
            : base(13)
        {
        }

        /// <summary>
        /// Assigns the received packet's Data to this instance, so every getter below decodes the
        /// received bytes.
        /// </summary>
        public enpkgDeviceFeedback(GaltalixNet_Packet packet)
            : base(13)
        {
            this.Data = packet.Data;
        }

        /// <summary>
        /// Tests only bit 0 of byte 5, which ControllerVoltageSet returns whole; e.g. 0x0B gives
        /// IsBusy true and ControllerVoltageSet 11.
        /// </summary>
        public bool IsBusy
        {
            get { return (Data[5] & 0x01) == 0x01; }
        }

        public byte ControllerVoltageSet
        {
            get { return Data[5]; }
        }

        /// <summary>
        /// In the controller group, bytes 6 to 9 are converted through Formula and byte 10 is
        /// returned raw as the alarm byte.
        /// </summary>
        public double ControllerVoltageOut
        {
            get { return Formula.DataToVoltage(Data[6]);}
        }

        public double ControllerVoltageIn
        {
            get { return Formula.DataToVoltage(Data[7]); }
        }

        public double ControllerCurrentOut
        {
            get { return Formula.DataToAmp(Data[8]); }
        }

        public double ControllerTemperature
        {
            get { return Formula.DataToTemperature(Data[9]); }
        }

        public byte ControllerAlarm
        {
            get { return Data[10]; }
        }

        /// <summary>
        /// In the DCC1003 group, bytes 5 and 7 are voltages and bytes 6 and 8 are currents, through
        /// the V2 conversions; the DXDCNET and TRACK properties below read the same four bytes the
        /// same way.
        /// </summary>
        public double DCC1003V12
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double DCC1003A12
        {
            get { return Formula.DataToAmpV2(Data[6]); }
        }

        public double DCC1003V24
        {
            get { return Formula.DataToVoltageV2(Data[7]); }
        }
        public double DCC1003A24
        {
            get { return Formula.DataToAmpV2(Data[8]); }
        }

        public double DXDCNET_V
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double DXDCNET_A
        {
            get { return Formula.DataToAmpV2(Data[6]); }
        }

        public double TRACK_V
        {
            get { return Formula.DataToVoltageV2(Data[7]); }
        }
        public double TRACK_A
        {
            get { return Formula.DataToAmpV2(Data[8]); }
        }

        /// <summary>
        /// In the booster group, byte 5 is the set voltage, 6 the output voltage, 7 the output
        /// current and 8 the temperature, with byte 11 holding the status flags decoded below.
        /// </summary>
        public double BOOSTER_SET_V
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double BOOSTER_OUT_V
        {
            get { return Formula.DataToVoltageV2(Data[6]); }
        }

        public double BOOSTER_OUT_A
        {
            get { return Formula.DataToAmpV2(Data[7]); }
        }

        public double BOOSTER_TEMP
        {
            get { return Formula.DataToTemperature(Data[8]); }
        }

        /// <summary>
        /// Bit 7 (0x80) of byte 11 set means ON. Example: 0x91 gives ON, auto report ON (0x10) and
        /// a current alarm (0x01), with mode V_DCC and direction NEGATIVE.
        /// </summary>
        public _DXDCNET_BOOSTER_POWER BOOSTER_ON
        {
            get 
            {
                if ((Data[11] & 0x80) != 0X80)
                    return _DXDCNET_BOOSTER_POWER.OFF;
                else
                    return _DXDCNET_BOOSTER_POWER.ON;
            }
        }

        /// <summary>
        /// Bit 6 (0x40) clear gives V_DCC, set gives V_DC.
        /// </summary>
        public _DXDCNET_BOOSTER_OUTPUT_MODE BOOSTER_MODE
        {
            get
            {
                if ((Data[11] & 0x40) != 0X40)
                    return _DXDCNET_BOOSTER_OUTPUT_MODE.V_DCC;
                else
                    return _DXDCNET_BOOSTER_OUTPUT_MODE.V_DC;
            }
        }

        /// <summary>
        /// Bit 5 (0x20) set gives POSITIVE, clear gives NEGATIVE.
        /// </summary>
        public _DXDCNET_BOOSTER_DC_DIRECTION BOOSTER_DC_DIR
        {
            get
            {
                if ((Data[11] & 0x20) != 0X20)
                    return _DXDCNET_BOOSTER_DC_DIRECTION.NEGATIVE;
                else
                    return _DXDCNET_BOOSTER_DC_DIRECTION.POSITIVE;
            }
        }

        /// <summary>
        /// Bit 4 (0x10) set turns automatic reporting ON.
        /// </summary>
        public _DXDCNET_BOOSTER_AUTO_REPORT BOOSTER_AUTO_REPORT
        {
            get
            {
                if ((Data[11] & 0x10) != 0X10)
                    return _DXDCNET_BOOSTER_AUTO_REPORT.OFF;
                else
                    return _DXDCNET_BOOSTER_AUTO_REPORT.ON;
            }
        }

        /// <summary>
        /// Bits 2, 1 and 0 of byte 11 are independent alarm flags for voltage, temperature and
        /// current; bit 3 is not decoded by the booster properties.
        /// </summary>
        public bool BOOSTER_V_ALARM
        {
            get
            {
                return (Data[11] & 0x04) == 0x04;
                
            }
        }

        public bool BOOSTER_T_ALARM
        {
            get 
            {
                return (Data[11] & 0x02) == 0x02;
            }
        }

        public bool BOOSTER_A_ALARM
        {
            get
            {
                return (Data[11] & 0x01) == 0x01;
            }
        }

        /// <summary>
        /// In the signal group, bytes 5 to 7 are the set voltage, output voltage and output
        /// current.
        /// </summary>
        public double SIGNAL_SET_V
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double SIGNAL_OUT_V
        {
            get { return Formula.DataToVoltageV2(Data[6]); }
        }

        public double SIGNAL_OUT_A
        {
            get { return Formula.DataToAmpV2(Data[7]); }
        }

        /// <summary>
        /// Renders bytes 8 to 11 as eight 4-bit binary groups, high nibble before low, joined by
        /// underscores and followed by "(1)"; e.g. byte 8 = 0xA5 starts the string with
        /// "1010_0101_".
        /// </summary>
        public string SINGAL_STATUS
        {
            get 
            {
                return Convert.ToString((Data[8] & 0xF0) >> 4, 2).PadLeft(4, '0')+"_"
                       +Convert.ToString(Data[8] & 0X0F, 2).PadLeft(4, '0')+"_"
                       +Convert.ToString((Data[9] & 0xF0) >> 4, 2).PadLeft(4, '0') + "_"
                       +Convert.ToString(Data[9] & 0X0F,2).PadLeft(4,'0')+"_"
                       +Convert.ToString((Data[10] & 0xF0) >> 4, 2).PadLeft(4, '0') + "_"
                       + Convert.ToString(Data[10] & 0X0F, 2).PadLeft(4, '0')+"_"
                       +Convert.ToString((Data[11] & 0xF0) >> 4, 2).PadLeft(4, '0')+"_"
                       +Convert.ToString(Data[11] & 0X0F,2).PadLeft(4,'0')+"(1)"; 
            }
        }

        /// <summary>
        /// The switch group uses the same byte positions as the signal group, with byte 8 returned
        /// raw as the switch status.
        /// </summary>
        public double SWITCH_SET_V
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double SWITCH_OUT_V
        {
            get { return Formula.DataToVoltageV2(Data[6]); }
        }

        public double SWITCH_OUT_A
        {
            get { return Formula.DataToAmpV2(Data[7]); }
        }

        public byte SWITCH_STATUS
        {
            get { return Data[8]; }
        }

        /// <summary>
        /// Byte 8 is the high byte and byte 9 the low byte; e.g. 0x01, 0x02 gives 258.
        /// </summary>
        public ushort BLOCK_STATUS
        {
            get { return (ushort)((Data[8] << 8) + Data[9]); }
        }

        public double IR_SET_V
        {
            get { return Formula.DataToVoltageV2(Data[5]); }
        }

        public double IR_OUT_V
        {
            get { return Formula.DataToVoltageV2(Data[6]); }
        }

        public double IR_OUT_A
        {
            get { return Formula.DataToAmpV2(Data[7]); }
        }

        /// <summary>
        /// Bytes 8 to 11 are combined with byte 8 as the most significant, e.g. 0x12, 0x34, 0x56,
        /// 0x78 gives 0x12345678. When byte 8 is 0x80 or more the int shift turns negative, but the
        /// cast to UInt32 keeps the same bit pattern.
        /// </summary>
        public UInt32 IR_STATUS
        {
            get { return (UInt32)((Data[8] << 24) + (Data[9] << 16) + (Data[10] << 8) + Data[11]); }
        }
    }
}
