/*
 * Builds the firmware update data packet for a decoder, where byte 5 carries an address flag in
 * bit 7 and a 7-bit length, and the payload starts at byte 6. One constructor writes a 4-byte
 * payload into bytes 6 to 9. The other passes 71 to the base and writes a 64-byte block into bytes
 * 6 to 69. Both fill every field before calling VerifyData.
 */
namespace EvneVia
{
    //仅数据：
    //	0x0B

    //   numBits, // total number of bits

    //	0x	b0~b6    len在用数据长度
    //    bits // actual bits to transmit

    //根据包长度修改字节数量，该包最长支持70+8字节数量
    /// <summary>
    /// 解码器固件更新包
    /// </summary>
    public class enpkgDecoderUpdateData : GaltalixNet_Packet
    {
        public enpkgDecoderUpdateData(byte address, bool is_address, byte length, byte[] data) : base(11)
        {
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DECODER_UPDATE_DATA;
            Is_Address = is_address;
            Length = length;
            Update_Data = data;
            VerifyData();
        }

        public enpkgDecoderUpdateData(byte address, byte length, byte[] data) : base(71)
        {
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DECODER_UPDATE_DATA;
            Is_Address = false;
            Length = length;
            Sound_Data = data;
            VerifyData();
        }

        public enpkgDecoderUpdateData() : base(11) { }

        public bool Is_Address
        {
            get { return (Data[5] & 0x80) > 0; }
            set
            {
                if (value) { Data[5] |= 0x80; }
                else { Data[5] &= 0x7F; }
            }
        }
        /// <summary>
        /// The length is cut to 7 bits and bit 7 is kept, so setting 130 (0x82) stores 2 and leaves
        /// the address flag as it was.
        /// </summary>
        public byte Length { get { return (byte)(Data[5] & 0x7F); } set { Data[5] = (byte)((Data[5] & 0x80) | (value & 0x7F)); } }
        public byte[] Update_Data
        {
            get { return new byte[] { Data[6], Data[7], Data[8], Data[9] }; }
            set
            {
                // An array of any other size leaves bytes 6 to 9 unchanged, with no error.
                if (value.Length == 4)
                {
                    Data[6] = value[0];
                    Data[7] = value[1];
                    Data[8] = value[2];
                    Data[9] = value[3];
                }
            }
        }

        /// <summary>
        /// 适用于声音包，对应字节流TOTAL 74
        /// </summary>
        public byte[] Sound_Data
        {
            set
            {
                // Only a 64-byte array is copied; any other size leaves the payload bytes as they
                // were.
                if (value.Length == 64)
                {
                    for (int i = 0; i < 64; i++) {
                        Data[i + 6] = value[i]; 
                    }
                }
            }
        }
    }
}
