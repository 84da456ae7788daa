/*
 * Builds and reads a 9-byte accessory-control frame: the accessory address in bytes 5 (low) and 6
 * (high), the open and left flags in bits 7 and 6 of byte 7, and the checksum in byte 8. The full
 * constructor writes every field before VerifyData. The packet constructor shares an existing
 * frame's array, so the same getters decode received data.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// T_COMMAND_ACCESSORY_CONTROL
    /// </summary>
    public class enpkgAccessoryControl : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个新的附件控制包
        /// </summary>
        /// <param name="address">模块地址</param>
        /// <param name="target_address">附件地址</param>
        /// <param name="isopen">状态开启关闭</param>
        /// <param name="isleft">依路方向</param>
        public enpkgAccessoryControl(byte address, ushort target_address, bool isopen, bool isleft) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_ACCESSORY_CONTROL;

            Device_Address = address;
            Target_Address = target_address;
            Is_Open = isopen;
            Is_Left = isleft;

            VerifyData();
        }
        /// <summary>
        /// 创建一个附件控制包
        /// </summary>
        public enpkgAccessoryControl() : base(9) { }

        /// <summary>
        /// 通过DxdcNet分组生成一个附件控制分组
        /// </summary>
        /// <param name="packet">基础DxdcNet分组</param>
        public enpkgAccessoryControl(GaltalixNet_Packet packet):base(packet)
        {

        }

        /// <summary>
        /// 获取和设置附件地址
        /// </summary>
        public ushort Target_Address
        {
            get
            {
                // Reassembles high * 256 + low and ignores bit 7 of byte 6; byte 5 = 0x2C with
                // byte 6 = 0x01 gives 300.
                return Convert.ToUInt16((((Data[6] & 0x7F) * 256)) + Data[5]);
            }
            set
            {
                // Splits the address into low and high bytes, so 300 becomes 44 and 1. The high
                // byte is written whole, bit 7 included.
                Data[5] = Convert.ToByte((value % 256));
                Data[6] = Convert.ToByte((value/ 256));
            }
        }

        /// <summary>
        /// 设置和获取附件状态
        /// </summary>
        public bool Is_Open
        {
            get
            {
                return (Data[7] & 0x80) > 0;
            }
            set
            {
                // Only bit 7 of byte 7 changes, so Is_Left in bit 6 is kept.
                if (value)
                    Data[7] |= 0x80;
                else
                    Data[7] &= 0x7f;
            }
        }

        /// <summary>
        /// 设置和获取附件方向
        /// </summary>
        public bool Is_Left
        {
            get
            {
                return (Data[7] & 0x40) > 0;
            }
            set
            {
                if (value)
                    Data[7] |= 0x40;
                else
                    Data[7] &= 0xbf;
            }
        }

    }
}
