/*
 * Wraps a 13-byte accessory status frame tagged with the net-device status command, and decodes
 * the reported accessory address and port states. The full constructor sets only the header
 * fields. Received data is read by wrapping an existing frame, whose array is shared.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 附件状态反馈
    /// </summary>
    public class enpkgDccAccessoryControlAck : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建附件状态反馈
        /// </summary>
        /// <param name="source_type">源设备类型</param>
        /// <param name="source_address">源设备地址</param>
        public enpkgDccAccessoryControlAck(_DXDCNET_DEVICE_TYPE source_type, byte source_address) : base(13)
        {
            Device_Type = source_type;
            Device_Address = source_address;
            // The command is the net-device status code, not accessory control, and bytes 5-11
            // stay zero on the new array.
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_NETDEVICE_STATUS;
            VerifyData();
        }

        /// <summary>
        /// 创建一个附件状态反馈分组
        /// </summary>
        public enpkgDccAccessoryControlAck() : base(13) { }

        /// <summary>
        /// 根据基础的基础的DxdcNet分组生成附件状态分组
        /// </summary>
        /// <param name="packet">传入基础的DxdcNet分组</param>
        public enpkgDccAccessoryControlAck(GaltalixNet_Packet packet) : base(13)
        {
            // Shares the source array; the 13-byte array from base(13) is dropped.
            Data = packet.Data;
        }

        /// <summary>
        /// 获取附件的DCC地址
        /// </summary>
        public int AccessoryControl_Address
        {
            get
            {
                int addr1 = Convert.ToUInt16(Data[5]);
                // Only the low three bits of byte 6 select the block.
                int addr2 = Convert.ToUInt16(Data[6] & 0x07);
                // The chain amounts to block times 1024, so byte 6 = 2 and byte 5 = 10 give 2058;
                // block 0 adds nothing.
                if (addr2 == 1)
                    addr2 = 1024;
                else if (addr2 == 2)
                    addr2 = 2048;
                else if (addr2 == 3)
                    addr2 = 3072;
                else if (addr2 == 4)
                    addr2 = 4096;
                else if (addr2 == 5)
                    addr2 = 5120;
                else if (addr2 == 6)
                    addr2 = 6144;
                else if (addr2 == 7)
                    addr2 = 7168;
                else
                    addr2 = 0;
                return addr2 + addr1;
            }
        }

        /// <summary>
        /// 获取附件开关情况
        /// </summary>
        public int AccessoryControl_Status
        {
            get
            {
                // Returns 1 when any bit of the high nibble of byte 8 is set (value 16 or more),
                // else 0; the low nibble carries the four port bits.
                if (Convert.ToUInt16(Data[8]) > 15)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 获取附件端口1状态
        /// </summary>
        public int AccessoryControl_Port1
        {
            get
            {
                // Bit 0 of byte 8. Ports 2-4 use bits 1-3 the same way, so 0x05 reports ports 1
                // and 3 as 1.
                return (Convert.ToUInt16(Data[8]) & 0x1) != 0x1 ? 0 : 1;
            }
        }

        /// <summary>
        /// 获取附件端口2状态
        /// </summary>
        public int AccessoryControl_Port2
        {
            get
            {
                return ((Convert.ToUInt16(Data[8]) & 0x2) >> 1) != 0x1 ? 0 : 1;
            }
        }

        /// <summary>
        /// 获取附件端口3状态
        /// </summary>
        public int AccessoryControl_Port3
        {
            get
            {
                return ((Convert.ToUInt16(Data[8]) & 0x4) >> 2) != 0x1 ? 0 : 1;
            }
        }

        /// <summary>
        /// 获取附件端口4状态
        /// </summary>
        public int AccessoryControl_Port4
        {
            get
            {
                return ((Convert.ToUInt16(Data[8]) & 0x8) >> 3) != 0x1 ? 0 : 1;
            }
        }
    }
}
