/*
 * Builds a 9-byte DCC accessory-control frame from a 1-based accessory number plus four flags, and
 * its properties are write-only. The address is split into a group of four in byte 5, a 1024-wide
 * block index in byte 6 and a position 0-3 in byte 7. The flags are then ORed into the top bits of
 * bytes 6 and 7.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// DCC 附件控制
    /// </summary>
    public class enpkgDccAccessoryControl : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个新的DCC附件控制分组
        /// </summary>
        /// <param name="address">模块地址</param>
        /// <param name="target_address">地址编码</param>
        /// <param name="isdcc">附件内是否启用DCC编码模式</param>
        /// <param name="isreceive">是否要求附件返回状态</param>
        /// <param name="isopen">开关状态</param>
        /// <param name="isleft">路线方向</param>
        public enpkgDccAccessoryControl(byte address, ushort target_address, bool isdcc, bool isreceive, bool isopen, bool isleft) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_ACCESSORY_CONTROL;

            Device_Address = address;
            // Target_Address must come before the four flags, because it assigns bytes 6 and 7
            // outright and would wipe any flag bits set earlier.
            Target_Address = target_address;
            Is_Dcc = isdcc;
            Is_Receive = isreceive;
            Is_Open = isopen;
            Is_Left = isleft;

            VerifyData();
        }

        /// <summary>
        /// 创建一个空的DCC附件控制分组
        /// </summary>
        public enpkgDccAccessoryControl() : base(9) { }

        /// <summary>
        /// 根据基础的的DxdcNet分组生成一个DCC附件控制分组
        /// </summary>
        /// <param name="packet">传入的基础DxdcNet分组</param>
        public enpkgDccAccessoryControl(GaltalixNet_Packet packet):base(packet) { }

        /// <summary>
        /// 设置附件的DCC地址
        /// </summary>
        public ushort Target_Address
        {
            set
            {
                int target = 0;

                // Addresses 1-1020 map straight to a group: 1-4 give 1, 5-8 give 2, and 1020 gives
                // 255.
                if (value > 0 && value <= 1020)
                {
                    target = value;
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 1020 && value <= 2044)
                {
                    // In each higher block the first four numbers (here 1021-1024) fall to target
                    // -4, and (-5)/4 truncates to -1, giving group 0. In this block 1025 gives
                    // group 1 and 2044 gives 255.
                    if ((value - 1024) <= 0)
                        target = -4;
                    else
                        target = (value - 1024);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 2044 && value <= 3068)
                {
                    if ((value - 2048) <= 0)
                        target = -4;
                    else
                        target = (value - 2048);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 3068 && value <= 4092)
                {
                    if ((value - 3072) <= 0)
                        target = -4;
                    else
                        target = (value - 3072);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 4092 && value <= 5116)
                {
                    if ((value - 4096) <= 0)
                        target = -4;
                    else
                        target = (value - 4096);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 5116 && value <= 6140)
                {
                    if ((value - 5120) <= 0)
                        target = -4;
                    else
                        target = (value - 5120);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                else if (value > 6140 && value <= 7164)
                {
                    if ((value - 6144) <= 0)
                        target = -4;
                    else
                        target = (value - 6144);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);

                }
                else if (value > 7164 && value <= 8188)
                {
                    // The offset-by-1024 pattern repeats for each block. Values of 0 or above 8188
                    // match no branch and leave byte 5 unchanged.
                    if ((value - 7168) <= 0)
                        target = -4;
                    else
                        target = (value - 7168);
                    Data[5] = Convert.ToByte(((target - 1) / 4 + 1) % 256);
                }
                // Block index: (value + 3) / 1024 is 0 for 1-1020, 1 for 1021-2044, and so on,
                // matching the branch ranges.
                Data[6] = Convert.ToByte((value + 3) / 1024);
                // Position within the group of four: 5 gives 0 and 8 gives 3. A value of 0 makes
                // this -1, which Convert.ToByte rejects with an OverflowException, so addresses
                // start at 1.
                Data[7] = Convert.ToByte(((value - 1) % 4));
            }
        }

        /// <summary>
        /// 设置开关是否在DCC模式下控制
        /// </summary>
        public bool Is_Dcc
        {
            set
            {
                // Bit 7 of byte 6; ORing keeps the block index bits written by Target_Address.
                if (value)
                    Data[6] |= 0x80;
                else
                    Data[6] &= 0x7f;
            }
        }

        /// <summary>
        /// 设置开关是否返回状态
        /// </summary>
        public bool Is_Receive
        {
            set
            {
                // Bit 6 of byte 6, which also holds the block index and Is_Dcc.
                if (value)
                    Data[6] |= 0x40;
                else
                    Data[6] &= 0xbf;
            }
        }

        /// <summary>
        /// 设置附件状态
        /// </summary>
        public bool Is_Open
        {
            set
            {
                // Bits 7 and 6 of byte 7 hold open and left, above the position 0-3 in the low
                // bits.
                if (value)
                    Data[7] |= 0x80;
                else
                    Data[7] &= 0x7f;
            }
        }

        /// <summary>
        /// 设置附件方向
        /// </summary>
        public bool Is_Left
        {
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
