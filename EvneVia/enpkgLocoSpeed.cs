/*
 * Builds or reads a throttle packet that sets a locomotive's speed and direction. Bytes 5 and 6
 * carry the address, with the long flag in bit 7 of byte 6. Byte 7 packs the direction in bit 7
 * and the speed in bits 0 to 6, and byte 8 holds the speed mode. Direction and speed share byte 7,
 * but each setter keeps the other's bits, so their order does not matter; the long flag must still
 * come before the address, and VerifyData runs last.
 */
using System;

namespace EvneVia
{
    public class enpkgLocoSpeed : GaltalixNet_Packet
    {
        public enpkgLocoSpeed(byte source_address, bool long_address, ushort address, _DXDCNET_LOCO_DIRECTION dir, byte speed, _DXDCNET_SPEED_MODE mode)
            : base(10)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            this.Device_Address = source_address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED;
            this.Is_Long_Address = long_address;
            this.Loco_Address = address;
            this.Loco_Direction = dir;
            this.Loco_Speed = speed;
            this.Speed_Mode = mode;

            this.VerifyData();
        }

        public enpkgLocoSpeed()
            : base(10)
        { }

        public enpkgLocoSpeed(GaltalixNet_Packet packet)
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

        public _DXDCNET_LOCO_DIRECTION Loco_Direction
        {
            set
            {
                // Convert.ToBoolean on the enum is true for any member with a nonzero underlying
                // value, which sets bit 7; the getter maps a set bit 7 to T_LOCO_DIRECTION_F.
                if (Convert.ToBoolean(value))
                    Data[7] |= 0x80;
                else
                    Data[7] &= 0x7F;
            }
            get { return (Data[7] & 0x80) <= 0 ? _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_R : _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F; }
        }

        public byte Loco_Speed
        {
            // Speed is cut to 7 bits, so 130 (0x82) is stored as 2 while the direction bit stays
            // as it was.
            set { Data[7] = Convert.ToByte((Data[7] & 0x80) | (value & 0x7F)); }
            get { return Convert.ToByte(Data[7] & 0x7F); }
        }

        public _DXDCNET_SPEED_MODE Speed_Mode
        {
            // The whole byte is written here, but the acknowledgement packet reads back only its
            // low three bits.
            set { Data[8] = Convert.ToByte(value); }
            get { return (_DXDCNET_SPEED_MODE)Data[8]; }
        }
    }
}
