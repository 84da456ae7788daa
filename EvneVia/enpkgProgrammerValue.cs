/*
 * Reads the command station's reply to a programming command. Mode and register use the same byte
 * 5 and byte 6 layout as the request, and the data or bit fields are in byte 7. Bytes 8 and 9 name
 * the programmer device type and ID, and a 13-byte packet adds a POM address in bytes 10 and 11.
 */
namespace EvneVia
{
    // 编程包： 发起：中央处理单元（命令站）
    //	接收：函数选择接收

    //针对色带编程

    //	读取返回： 0x3A, 端口   10x90,数据,CV地址，CV值   请求读取数据，必须是CV值
    //不存在读取忙碌状态，超时发出异常，重复读取，设计中央处理返回需要提前等待

    //	写入返回（无编程者）： 0x3B, 端口10xA0,数据,CV地址，CV值

    //	位操作返回： 0x3C,O0xF0，BIT地址，编程地址 ，CV地址，写入值	VALUE+WRITE[1][1]

    //写入返回（有编程者）： 0x3B,编程地址 10xA0,数据,CV地址，CV值

    //位操作返回： 0x3C,编程地址 ，O0xF0，BIT地址，CV地址，写入值	VALUE+WRITE[1][1]

    //解码器MAC读取： 0x3A,编程地址  0x40<<4+0x00  32位Mac		0x13,0x63,source.mac[11],pacakge.Device_Type,pacakge.Device_Address,Info);

    //  增加身份标识

    //   方式，前16位 为操作，用于判断后续数据，后续内容你请示自己决定
    // 
    //   如果前16位 字符内容 0xAA，主轨道编程增加回传参数一个字节，编程器类型：0x70 0x00
    //   增加反馈编程器地址
    //   增加反馈编程器地址 编程器地址 0，该特殊模式


    /// <summary>
    /// 针对SID编程写入包回应
    /// </summary>
    public class enpkgProgrammerValue : GaltalixNet_Packet
    {
        public enpkgProgrammerValue() : base(13) { }
        /// <summary>
        /// Wraps a received packet, so whether the POM address is present depends on that packet's
        /// length.
        /// </summary>
        public enpkgProgrammerValue(GaltalixNet_Packet packet) : base(packet) { }

        public _DXDCNET_PROGRAMMER_MODE Programmer_Mode { get { return (_DXDCNET_PROGRAMMER_MODE)((Data[5] & 0xE0) >> 5); } set { Data[5] = (byte)((((byte)value) << 5) | (Data[5] & 0x1F)); } }
        public int Programmer_Register
        {
            get
            {
                // Page modes read the register from bits 2 to 4 of byte 5. Other modes take bits 0
                // and 1 of byte 5 as the high part and byte 6 as the low part, which gives 0 to
                // 1023.
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { return (Data[5] & 0x1C) >> 2; }
                else { return (Data[5] & 0x03) * 256 + Data[6]; }
            }
            set
            {
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { Data[5] = (byte)((((byte)value) & 0x07) << 2 | (Data[5] & 0xE3)); }
                else { Data[5] = (byte)(((byte)(value / 256) & 0x03) | (Data[5] & 0xFC)); Data[6] = (byte)(value % 256); }
            }
        }
        /// <summary>
        /// The bit position shares bits 2 to 4 of byte 5 with the page-mode register.
        /// </summary>
        public int Programmer_Bit_Position { get { return (Data[5] & 0x1C) >> 2; } set { Data[5] = (byte)((((byte)value) & 0x07) << 2 | (Data[5] & 0xE3)); } }
        public byte Programmer_Data { get { return Data[7]; } set { Data[7] = value; } }
        public _DXDCNET_PROGRAMMER_BIT_MODE Programmer_Bit_Mode { get { return (_DXDCNET_PROGRAMMER_BIT_MODE)((Data[7] & 0x02) >> 1); } set { Data[7] = (byte)((((byte)value) << 1) | (Data[7] & 0xFD)); } }
        public bool Programmer_Bit_Value { get { return (Data[7] & 0x01) > 0; } set { if (value) { Data[7] |= 0x01; } else { Data[7] &= 0xFE; } } }
        public _DXDCNET_DEVICE_TYPE Programmer_Device { get { return (_DXDCNET_DEVICE_TYPE)Data[8]; } set { Data[8] = (byte)value; } }
        public byte Programmer_Device_ID { get { return Data[9]; } set { Data[9] = value; } }
        public int Programmer_POMAddress
        {
            get
            {
                // Shorter packets report 0 and ignore writes. For bytes 10 and 11 holding 0x10 and
                // 0x02, the address is 2 * 256 + 16 = 528.
                if (Data.Length == 13) { return Data[11] * 256 + Data[10]; }
                else { return 0; }
            }
            set
            {
                if (Data.Length == 13) { Data[11] = (byte)((value >> 8) % 256); Data[10] = (byte)(value % 256); }
            }
        }
    }
}
