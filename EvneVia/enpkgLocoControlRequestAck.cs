/*
 * Builds or reads the command station's reply to a control request. Bytes 5 and 6 carry the
 * locomotive address, with the low byte first and the high bits plus the long flag in byte 6. The
 * low nibble of byte 7 names a target device type, and byte 8 holds the throttle address in its
 * low seven bits. The constructor sets the flag before the address, because the address setter
 * branches on it, and calls VerifyData last.
 */
using System;

namespace EvneVia
{
	public class enpkgLocoControlRequestAck : GaltalixNet_Packet
	{
		/// <summary>
		/// This constructor allocates 10 bytes, the same as the other constructors.
		/// </summary>
		public enpkgLocoControlRequestAck(bool long_address, ushort address, byte throttle)
			: base(10)
		{
			this.Device_Type = _DXDCNET_DEVICE_TYPE.T_COMMAND_STATION;
			this.Device_Address = 0;
			this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_REQUEST_ACK;
			this.Is_Long_Address = long_address;
			this.Loco_Address = address;
			this.Throttle_Address = throttle;

			this.VerifyData();
		}

		public enpkgLocoControlRequestAck()
			: base(10)
		{ }

		/// <summary>
		/// Assigns the received packet's Data, so the getters below decode the received bytes.
		/// </summary>
		public enpkgLocoControlRequestAck(GaltalixNet_Packet packet)
			: base(10)
		{
			this.Data = packet.Data;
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

		public _DXDCNET_DEVICE_TYPE Target_Device
		{
			// Read-only, and only the low four bits are cast to the device type; the high nibble
			// of byte 7 is ignored.
			get { return (_DXDCNET_DEVICE_TYPE)(Data[7] & 0x0F); }
		}

		public byte Throttle_Address
		{
			set
			{
				// Keeps only bit 7 and then ORs in the new value, so bit 7 survives a new throttle
				// address; a value of 0x80 or more also sets it. Example: byte 8 = 0x85 with value
				// 3 gives 0x83, and the getter returns 3.
				Data[8] = (byte)(Data[8] & 0x80);
				Data[8] = (byte)(Data[8] | value);
			}
			get { return Convert.ToByte(Data[8] & 0x7F); }
		}
	}
}
