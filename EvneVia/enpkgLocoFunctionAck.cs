/*
 * Reads the acknowledgement of a function command, using the same byte layout as the function
 * packet but with no setters. The address is in bytes 5 and 6, the group and functions 8 to 12 are
 * in byte 7, and functions 0 to 7 are in byte 8.
 */
using System;

namespace EvneVia
{
	public class enpkgLocoFunctionAck : GaltalixNet_Packet
	{
		public enpkgLocoFunctionAck()
			: base(10)
		{ }

		public enpkgLocoFunctionAck(GaltalixNet_Packet packet)
			: base(10)
		{
			this.Data = packet.Data;
		}

        public bool Is_Long_Address
        {
            get { return (Data[6] & 0x80) > 0; }
        }

        public UInt16 Loco_Address
        {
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
			get
			{
				_DXDCNET_FUNCTION_GROUP result = (_DXDCNET_FUNCTION_GROUP)(((Data[7] & 0xC0) >> 6) & 0x03);

				// Only for T_FUNCTION_GROUP_3 is the rest of byte 7 considered: with its low five
				// bits clear the two-bit group is returned, otherwise the whole byte is cast to
				// the group type.
				if (result == _DXDCNET_FUNCTION_GROUP.T_FUNCTION_GROUP_3)
				{
					if ((byte)(Data[7] & 0x1F) == 0)
						return result;
					else
						return (_DXDCNET_FUNCTION_GROUP)Data[7];
				}

                return result;
			}
		}

		/// <summary>
		/// Byte 7 is the high byte and byte 8 the low byte. A byte 7 of 0x80 or more makes the
		/// result negative, e.g. 0x81, 0x00 gives -32512.
		/// </summary>
		public Int16 FunctionValue
		{
			get { return (Int16)(Data[7] * 256 + Data[8]); }
		}

		public bool[] Function
		{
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

				// Bits 0 to 4 of byte 7 are reported whatever the group bits hold.
				results[8] = (Data[7] & 0x01) > 0;
				results[9] = (Data[7] & 0x02) > 0;
				results[10] = (Data[7] & 0x04) > 0;
				results[11] = (Data[7] & 0x08) > 0;
				results[12] = (Data[7] & 0x10) > 0;

				return results;
			}
		}

	}
}
