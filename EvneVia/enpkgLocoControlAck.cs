/*
 * Builds or reads a command station packet whose byte 5 holds the long-address flag in bit 7 and,
 * for long addresses, the high address bits. Byte 6 holds the low address bits and byte 7 the
 * throttle address. Is_Long_Address has to be set before Loco_Address, because the address setter
 * chooses its encoding from the flag; the constructor uses that order.
 */
using System;

namespace EvneVia
{
    //设备关闭机车控制权回复报文(6)
    public class enpkgLocoControlAck : GaltalixNet_Packet
    {
        public enpkgLocoControlAck(bool long_address, ushort address, byte throttle)
            : base(9)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_COMMAND_STATION;
            this.Device_Address = 0;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST_ACK;
            this.Is_Long_Address = long_address;
            this.Loco_Address = address;
            this.Throttle_Address = throttle;
            this.VerifyData();
        }

        public enpkgLocoControlAck()
            : base(9)
        { }

        public enpkgLocoControlAck(GaltalixNet_Packet packet)
            : base(packet)
        {

        }

        public bool Is_Long_Address
        {
            set
            {
                if (value)
                    Data[5] |= 0x80;
                else
                    Data[5] &= 0x7F;
            }
            get { return (Data[5] & 0x80) > 0; }
        }

        public UInt16 Loco_Address
        {
            set 
            {
                if(Is_Long_Address)
                {
                    // Long example: 1234 = 0x04D2 stores 0xD2 in byte 6 and 0x84 in byte 5, and
                    // the getter gives (0x84 & 0x3F) * 256 + 0xD2 = 1234. Addresses read back here
                    // reach at most 0x3FFF.
                    Data[6] = Convert.ToByte(value % 0x100);
                    // Byte 5 keeps the long flag and holds the address high bits masked to 6 bits.
                    Data[5] = Convert.ToByte(Data[5] & 0x80 | value / 0x100 & 0x3F);
                }
                else
                {
                    // A short address keeps only 7 bits and leaves byte 5 untouched; e.g. 200
                    // (0xC8) is stored and read back as 72.
                    Data[6] = Convert.ToByte((value % 0x100) & 0x7F);
                }
            }
            get
            {
                if (Is_Long_Address)
                    return Convert.ToUInt16((Data[5] & 0x3F) * 256 + Data[6]);
                else
                    return Convert.ToUInt16(Data[6] & 0x7F);
            }
        }

        public byte Throttle_Address
        {
            // The setter writes the whole byte but the getter drops bit 7, so 0x85 reads back as
            // 5.
            set { Data[7] = value; }
            get { return Convert.ToByte(Data[7] & 0x7F); }
        }
    }
}
