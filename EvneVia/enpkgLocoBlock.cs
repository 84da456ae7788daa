/*
 * Decodes a feedback device's report that a locomotive occupies a block. Byte 5 packs the port
 * index and four flags, bytes 6 and 7 hold the locomotive address with a long-address flag, byte 8
 * holds direction and speed, byte 9 the temperature, and bytes 10 and 11 a second address. Every
 * property is read-only; the parameterised constructor sets only the header and then calls
 * VerifyData.
 */
using System;

namespace EvneVia
{
    //设备上报车辆占用报文
    public class enpkgLocoBlock : GaltalixNet_Packet
    {
        public enpkgLocoBlock(byte source_address, byte car_address, ushort car_position, byte car_charge)
            : base(13)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_FEEDBACK;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_BLOCK;

            this.VerifyData();
        }

        public enpkgLocoBlock()
            : base(13)
        { 
        }

        public enpkgLocoBlock(GaltalixNet_Packet packet) : base(packet) { }

        public byte Port_Index
        {
            // Uses the low four bits, so ports run from 0 to 15; the upper four bits of byte 5 are
            // the flags read below.
            get { return Convert.ToByte(Data[5] & 0xF); }
        }

        public bool Is_Engross
        {
            get { return (Data[5] & 0x80) > 0; }
        }

        public bool Is_Short
        {
            get { return (Data[5] & 0x40) > 0; }
        }

        public bool Is_Direction_Flag
        {
            get { return (Data[5] & 0x20) > 0; }
        }

        public bool Is_Speed_Flag
        {
            get { return (Data[5] & 0x10) > 0; }
        }

        public _DXDCNET_LOCO_DIRECTION Loco_Direction
        {
            // Bit 7 of byte 8 set means forward and clear means reverse; the remaining seven bits
            // are the speed read by Loco_Speed.
            get { return (Data[8] & 0x80) <= 0 ? _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_R : _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F; }
        }

        public byte Loco_Speed
        {
            get { return Convert.ToByte(Data[8] & 0X7F); }
        }

        public byte Loco_Temperature
        {
            get { return Data[9]; }
        }

        public bool Is_LongAddress
        {
            get { return (Data[7] & 0x80) > 0; }
        }

        /// <summary>
        /// Always combines both bytes whatever the long flag says, with byte 7 minus its bit 7 as
        /// the high part. Example: 0xD2, 0x84 gives 4*256+210 = 1234, and Is_LongAddress is true.
        /// </summary>
        public ushort Loco_Address
        {
            get { return Convert.ToUInt16((Data[7] & 0x7F)*256 + Data[6]); }
        }

        public ushort Loco_Ack_Address
        {
            get { return Convert.ToUInt16((Data[11] & 0x7F)*256+Data[10]); }
        }
    }
}
