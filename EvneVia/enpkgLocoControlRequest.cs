/*
 * Builds or reads a throttle's request for control of a locomotive. The address low byte goes in
 * byte 5 and the high bits go in byte 6, with the long-address flag in bit 7 of byte 6. The flag
 * is set before the address because the address setter branches on it, and VerifyData runs last.
 */
using System;

namespace EvneVia
{
    //设备请求机车控制权报文(1)
    public class enpkgLocoControlRequest : GaltalixNet_Packet
    {
        public enpkgLocoControlRequest(byte source_address, bool long_address, ushort address)
            : base(8)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST;
            this.Is_Long_Address = long_address;
            this.Loco_Address = address;

            this.VerifyData();
        }

        public enpkgLocoControlRequest()
            : base(8)
        { }

        public enpkgLocoControlRequest(GaltalixNet_Packet packet)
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
                // The short encoding clears all of byte 6, while the long encoding ORs bit 7 onto
                // the high byte, so 15 bits remain after masking on read. Example: 0x1234 stores
                // 0x34 and 0x92.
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
                // Example: bytes 0x34 and 0x92 with the flag set decode to 0x12*256+0x34 = 4660.
                if (Is_Long_Address == false)
                    return Convert.ToUInt16(Data[5]);
                else
                    return Convert.ToUInt16((Data[6]&0x7F)*256+Data[5]);
            }
        }
    }
}
