/*
 * Builds a variable-length frame that carries raw DCC bytes: header, type/length, address and
 * command, then the payload from byte 5, then the checksum.
 */
namespace EvneVia
{
    /// <summary>
    /// 下发DCC数据包
    /// 上位机向遥控设备下发DCC信号
    /// </summary>
    public class enpkgDccPacket: GaltalixNet_Packet
    {
        /// <summary>
        /// 新建一个DCC数据发送包
        /// </summary>
        /// <param name="device_address">设备地址</param>
        /// <param name="length">数据长度</param>
        /// <param name="packet">数据内容</param>
        public enpkgDccPacket(byte device_address, int length, byte[] packet)
        {
            // Replaces the 16-byte array from the implicit base constructor. Six bytes of framing
            // surround the payload, so a 3-byte payload gives 9 bytes and a length field of 7.
            Data = new byte[length + 6];
            Data[1] = Data[0] = 0xff;
            if (length > 0)
                Packet_Length = (length + 6 - 2);
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            // The address is taken from device_address.
            Device_Address = device_address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DCC_PACKET;
            DCCPacket = packet;

            VerifyData();
        }

        /// <summary>
        /// 设置和读取DCC分组数据
        /// </summary>
        public byte[] DCCPacket
        {
            get
            {
                byte[] bytes = new byte[Packet_Length + 2 - 6];
                for (int i = 5; i < (Packet_Length + 1); i++)
                {
                    bytes[i-5]= Data[i];
                }
                return bytes;
            }
            set
            {
                // Copies only when the array is exactly the payload length, and other sizes are
                // ignored silently. With length 0 the expected size is -4, so nothing is copied.
                if(value.Length== Packet_Length + 2 - 6)
                {
                    for (int i = 5; i < (Packet_Length + 1); i++)
                    {
                        Data[i] = value[i-5];
                    }
                }
            }
        }

    }
}
