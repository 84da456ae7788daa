/*
 * Builds the command station's reply that hands a throttle ID to the device whose 4-byte MAC head
 * matches bytes 5 to 8, with the ID in the low 7 bits of byte 9. The sender is fixed as the
 * command station at address 0.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 手持机ID赋值包
    /// </summary>
    public class enpkgThrottleIDAssign : GaltalixNet_Packet
    {
        /// <summary>
        ///手持系统接收分配包
        /// </summary>
        /// <param name="address_type">地址类型</param>
        /// <param name="mac_head">Mac地址头4字节，这里做扩展</param>
        /// <param name="id">分配的ID</param>
        public enpkgThrottleIDAssign(_DXDCNET_MAC_ADDRESS_TYPE address_type, byte[] mac_head, byte id) : base(11)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_COMMAND_STATION;
            Device_Address = 0;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_NETID_ASSIGN;
            // A MAC head that is not exactly 4 bytes is ignored, which leaves bytes 5 to 8
            // unchanged.
            Mac_Head = mac_head;
            // The ID is cut to 7 bits, so 200 is sent as 72.
            Throttle_ID = id;
            VerifyData();
        }

        public enpkgThrottleIDAssign() : base(11) { }

        public enpkgThrottleIDAssign(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 地址头识别字符，和本地地址前四个Mac匹配，该包的实际ID为最后8位
        /// </summary>
        public byte[] Mac_Head
        {
            get { return new byte[] { Data[5], Data[6], Data[7], Data[8] }; }
            set
            {
                if (value.Length == 4)
                {
                    Data[5] = value[0];
                    Data[6] = value[1];
                    Data[7] = value[2];
                    Data[8] = value[3];
                }
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        public byte Throttle_ID { get { return Convert.ToByte(Data[9] & 0x7F); } set { Data[9] = Convert.ToByte(value & 0x7F); } }
    }
}
