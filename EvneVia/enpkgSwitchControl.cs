/*
 * Builds a switch command from a throttle with a 15-bit switch address in bytes 5 and 6 and two
 * flags in byte 7: bit 7 marks the switch active and bit 6 marks the left direction.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 道岔开关控制
    /// </summary>
    public class enpkgSwitchControl : GaltalixNet_Packet
    {
        /// <summary>
        /// 道岔发送控制
        /// </summary>
        /// <param name="address">控制器地址</param>
        /// <param name="target_address">目标道岔地址，范围0~32767</param>
        /// <param name="isleft">方向</param>
        public enpkgSwitchControl(byte address, UInt16 target_address, bool isleft) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_SWITCH_CONTROL;
            Device_Address = address;
            // The address setter writes the high part into byte 5 with bit 7 always set and the
            // low part into byte 6, and the getter masks bit 7 off. For 1000, byte 5 is 3 | 0x80 =
            // 0x83 and byte 6 is 232, which reads back as 3 * 256 + 232.
            Target_Address = target_address;
            // This constructor always sets the active flag.
            Is_Open = true;
            Is_Left = isleft;
            VerifyData();
        }

        public enpkgSwitchControl() : base(9) { }

        public enpkgSwitchControl(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 目标道岔地址
        /// </summary>
        public UInt16 Target_Address { get { return Convert.ToUInt16((Data[5] & 0x7F) * 256 + Data[6]); } set { Data[6] = Convert.ToByte(value % 256); Data[5] = Convert.ToByte((value / 256) | 0x80); } }

        /// <summary>
        /// 道岔激活状态（参考）
        /// </summary>
        public bool Is_Open
        {
            get { return (Data[7] & 0x80) > 0; }
            set
            {
                if (value) { Data[7] |= 0x80; } else { Data[7] &= 0x7F; }
            }
        }

        /// <summary>
        /// 道岔方向（左边激活）
        /// </summary>
        public bool Is_Left
        {
            get { return (Data[7] & 0x40) > 0; }
            set
            {
                if (value) { Data[7] |= 0x40; } else { Data[7] &= 0xBF; }
            }
        }
    }
}
