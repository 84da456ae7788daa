/*
 * Reads a device status report whose bytes 5 to 10 mean different things depending on the sender's
 * Device_Type. Each getter checks that type and returns 0 for any other kind of device: the
 * accessory properties need T_SINGAL_CONTROL, the feedback properties T_FEEDBACK and the booster
 * properties T_BOOSTER. BoosterVoltageSet is the exception and returns byte 5 for any type. The
 * parameterised constructor sets only the header and then calls VerifyData.
 */
using System;

namespace EvneVia
{
    //设备上报设备状态报文
    public class enpkgNetDeviceStatus : GaltalixNet_Packet
    {
        public enpkgNetDeviceStatus(_DXDCNET_DEVICE_TYPE source_type, byte source_address, byte car_address, ushort car_position, byte car_charge)
            : base(13)
        {
            this.Device_Type = source_type;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_NETDEVICE_STATUS;

            this.VerifyData();
        }

        public enpkgNetDeviceStatus()
            : base(13)
        {
        }

        /// <summary>
        /// Assigns the received packet's Data; the getters below decode these bytes and rely on
        /// Device_Type to decide whether to return them.
        /// </summary>
        public enpkgNetDeviceStatus(GaltalixNet_Packet packet)
            : base(13)
        {
            this.Data = packet.Data;
        }

        public byte AccessorySwitchStatus
        {
            get 
            {
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_SINGAL_CONTROL)
                    return Data[5];
                else
                    return 0;
            }
        }

        public byte AccessoryShortStatus
        {
            get
            {
                if(Device_Type == _DXDCNET_DEVICE_TYPE.T_SINGAL_CONTROL)
                    return Data[6];
                else
                    return 0;
            }
        }

        public Int16 FeedbackBlock
        {
            get
            {
                // Byte 5 is the high byte and byte 6 the low byte, e.g. 0x01, 0x02 gives 258; a
                // high byte of 0x80 or more yields a negative Int16.
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_FEEDBACK)
                    return (Int16)((Data[5] << 8) + Data[6]);
                else
                    return 0;
            }
        }

        public Int16 FeedbackShort
        {
            get
            {
                // Uses bytes 9 and 10 in the same high-then-low order; bytes 7 and 8 are not read
                // by either feedback property.
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_FEEDBACK)
                    return (Int16)((Data[9] << 8) + Data[10]);
                else
                    return 0;
            }
        }

        public byte BoosterVoltageSet
        {
            get
            {
                // Unlike the other booster getters, this one does not check Device_Type, so it
                // returns byte 5 even for feedback or accessory packets.
                return Data[5];
            }
        }

        public Double BoosterVoltageOut
        {
            get
            {
                // Bytes 6 to 9 go through Formula's voltage, current and temperature conversions,
                // and byte 10 is returned raw as the alarm byte. A result of 0 can also mean the
                // sender was not a booster.
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_BOOSTER)
                    return Formula.DataToVoltage(Data[6]);
                else
                    return 0;
            }
        }

        public Double BoosterVoltageIn
        {
            get
            {
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_BOOSTER)
                    return Formula.DataToVoltage(Data[7]);
                else
                    return 0;
            }
        }

        public Double BoosterCurrentOut
        {
            get
            {
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_BOOSTER)
                    return Formula.DataToAmp(Data[8]);
                else
                    return 0;
            }
        }

        public Double BoosterTemperature
        {
            get
            {
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_BOOSTER)
                    return Formula.DataToTemperature(Data[9]);
                else
                    return 0;
            }
        }

        public byte BoosterAlarm
        {
            get
            {
                if (Device_Type == _DXDCNET_DEVICE_TYPE.T_BOOSTER)
                    return Data[10];
                else
                    return 0;
            }
        }
    }
}
