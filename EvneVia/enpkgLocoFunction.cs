/*
 * Builds or reads a throttle packet that switches a locomotive's functions. Bytes 5 and 6 carry
 * the address, with the long flag in bit 7 of byte 6. Byte 7 holds the function group in its top
 * two bits (or a whole group value) together with functions 8 to 12 in its low bits, and byte 8
 * holds functions 0 to 7, one bit each. The constructor's order matters: the flag goes before the
 * address, and the group before the functions, since a group above 2 overwrites all of byte 7.
 */
using System;

namespace EvneVia
{
	public class enpkgLocoFunction : GaltalixNet_Packet
	{
		public enpkgLocoFunction(byte source_address, bool long_address, ushort address, _DXDCNET_FUNCTION_GROUP group, bool[] function)
			: base(10)
		{
			this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
			this.Device_Address = source_address;
			this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_FUNCTION;
			this.Is_Long_Address = long_address;
			this.Loco_Address = address;
			this.Function_Group = group;
			this.Function = function;

			this.VerifyData();
		}

		public enpkgLocoFunction()
			: base(10)
		{ }

		public enpkgLocoFunction(GaltalixNet_Packet packet)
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

		public _DXDCNET_FUNCTION_GROUP Function_Group
		{
			set
			{
				// Groups 0 to 2 go into bits 6 and 7 while bits 0 to 5 are kept; e.g. group 2 sets
				// 0x80 on top of the existing low bits. Any larger value replaces the whole byte,
				// and the getter returns only the top two bits.
				if ((byte)value <= 2)
				{
					Data[7] &= 0x3F;
					Data[7] |= Convert.ToByte(Convert.ToByte(value) << 6);
				}
				else
				{
					Data[7] = Convert.ToByte(value);
				}
			}
			get { return (_DXDCNET_FUNCTION_GROUP)(((Data[7] & 0xC0) >> 6) & 0x03); }
		}

		public bool[] Function
		{
			set
			{
				// Entry i below 8 sets or clears bit i of byte 8, and entries 8 to 12 map to bits
				// 0 to 4 of byte 7. Bits not covered by the array are left unchanged, so {true,
				// false, true} touches only bits 0 to 2 of byte 8, setting bits 0 and 2.
				for (int i = 0; i < value.Length; i++)
				{
					if (i < 8)
					{
						if (value[i])
							Data[8] |= Convert.ToByte(1 << i);
						else
							Data[8] &= Convert.ToByte(~(1 << i) & 0xFF);
					}
					else
					{
						if (value[i])
							Data[7] |= Convert.ToByte(1 << (i - 8));
						else
							Data[7] &= Convert.ToByte(~(1 << (i - 8)) & 0xFF);
					}
				}
			}
			get 
			{
				bool[] results = new bool[13];

				results[0] = (Data[8] & 0x01) > 0;
				results[1] = (Data[8] & 0x02) > 0;
				results[2] = (Data[8] & 0x04) > 0;
				results[3] = (Data[8] & 0x08) > 0;
				results[4] = (Data[8] & 0x10) > 0;
				results[5] = (Data[8] & 0x20) > 0;
				results[6] = (Data[8] & 0x40) > 0;
				results[7] = (Data[8] & 0x80) > 0;

				// Functions 8 to 12 are reported only when both group bits of byte 7 are zero;
				// with any other group they come back false.
				if ((Data[7] & 0xC0) == 0)
				{
					results[8] = (Data[7] & 0x01) > 0;
					results[9] = (Data[7] & 0x02) > 0;
					results[10] = (Data[7] & 0x04) > 0;
					results[11] = (Data[7] & 0x08) > 0;
					results[12] = (Data[7] & 0x10) > 0;
				}
				else
				{
					results[8] = false;
					results[9] = false;
					results[10] = false;
					results[11] = false;
					results[12] = false;
				}


				return results;
			}
		}

	}
}
