/*
 * Builds or reads a throttle's packet releasing control of a locomotive, with the address low byte
 * in byte 5 and the high bits plus the long-address flag (bit 7) in byte 6. Is_Long_Address must
 * be set before Loco_Address, because the address setter reads the flag; the constructor follows
 * that order and calls VerifyData last.
 */
using System;

namespace EvneVia
{
    //设备关闭机车控制权报文(5)
    public class enpkgLocoControlRelease : GaltalixNet_Packet
    {
        public enpkgLocoControlRelease(byte source_address, bool long_address, ushort address)
            : base(8)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_RELEASE;
            this.Is_Long_Address = long_address;
            this.Loco_Address = address;

            this.VerifyData();
        }

        public enpkgLocoControlRelease()
            : base(8)
        { }

        public enpkgLocoControlRelease(GaltalixNet_Packet packet)
            : base(packet)
        {

        }

        public bool Is_Long_Address
        {
            set
            {
                if (value)
                    Data[6] |= 0x80;
                else
                    Data[6] &= 0x7F;
            }
            get { return (Data[6] & 0x80) > 0; }
        }

        public UInt16 Loco_Address
        {
            set
            {
                // For a short address, byte 6 is zeroed and only the low byte is kept, so 300
                // reads back as 44. For a long address, 1234 (0x04D2) stores 0xD2 and 0x84, and
                // the getter masks off bit 7 to return 4*256+210 = 1234.
                if (Is_Long_Address == false)
                {
                    Data[5] = Convert.ToByte(value % 0x100 & 0xFF);
                    Data[6] = 0;
                }
                else
                {
                    Data[5] = Convert.ToByte(value % 0x100);
                    Data[6] = Convert.ToByte(value / 0x100 | 0x80);
                }
            }
            get
            {
                if (Is_Long_Address == false)
                    return Convert.ToUInt16(Data[5]);
                else
                    return Convert.ToUInt16((Data[6] & 0x7F) * 256 + Data[5]);
            }
        }
    }
}
