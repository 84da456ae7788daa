/*
 * Reads the acknowledgement of a speed command, decoding the address, direction, speed and mode
 * from the same bytes as the speed packet; it has no setters. Speed_Mode keeps only the low three
 * bits of byte 8.
 */
using System;

namespace EvneVia
{
	public class enpkgLocoSpeedAck : GaltalixNet_Packet
	{
		public enpkgLocoSpeedAck()
			: base(10)
		{ }

		/// <summary>
		/// Assigns the received packet's Data, so the getters decode the received bytes.
		/// </summary>
		public enpkgLocoSpeedAck(GaltalixNet_Packet packet)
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

        public _DXDCNET_LOCO_DIRECTION Loco_Direction
        {
            get { return (Data[7] & 0x80) <= 0 ? _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_R : _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F; }
        }

        public byte Loco_Speed
        {
            get { return Convert.ToByte(Data[7] & 0x7F); }
        }

        public _DXDCNET_SPEED_MODE Speed_Mode
        {
            get { return (_DXDCNET_SPEED_MODE)(Data[8] & 0x07); }
        }
    }
}
