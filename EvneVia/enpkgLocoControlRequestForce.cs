/*
 * Builds a throttle's forced request for control of a locomotive. Byte 5 holds the address low
 * byte, and byte 6 holds the high bits with the long-address flag in bit 7.
 */
using System;

namespace EvneVia
{
	//设备强制请求机车控制权报文(3)
    public class enpkgLocoControlRequestForce : GaltalixNet_Packet
    {
		/// <summary>
		/// The long flag is written before the address because the Loco_Address setter picks its
		/// encoding from it; VerifyData then runs on the finished bytes.
		/// </summary>
		public enpkgLocoControlRequestForce(byte source_address, bool long_address, ushort address)
            : base(8)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
			this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST_FORCE;
			this.Is_Long_Address = long_address;
			this.Loco_Address = address;

            this.VerifyData();
        }

        public enpkgLocoControlRequestForce()
            : base(8)
        { }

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
                // For short address 3, byte 5 becomes 3 and byte 6 becomes 0. For long address
                // 1234, byte 5 becomes 0xD2 and byte 6 becomes 0x84, and the getter strips bit 7
                // to return 4*256+210 = 1234.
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
