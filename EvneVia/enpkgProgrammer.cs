/*
 * Builds a programming track command from a throttle for a byte write or a single-bit operation on
 * a CV. Byte 5 packs the mode in bits 5 to 7, the op in bits 2 to 4 and the top two register bits
 * in bits 0 and 1. Byte 6 holds the low register byte, and byte 7 holds the data byte or the bit
 * fields. The slow variant swaps in an 11-byte array and uses its own command type.
 */
namespace EvneVia
{
    // 编程包： 发起：具备本地编程功能的节点（控制器）
    //	接收：函数选择接收



    //S88模式：精简指令集模式，针对S88编程轨编程:

    //	0x3D,S88端口0x00，与0x0F,TIME，自动延时20MS,BUSY，1表示编程轨占用，0表示可以编程应答
    //	对话模式： 0x3D,S88端口 选择编程对话端口，根据对方ID号，区分主机信息【这块需要确认状态优先级】

    //	读取： 0x3E,10x90,数据,CV地址，CV值   请求读取数据，必须是CV值    此时如果READBUSY给出确认

    //	写入：  0x3F,10xA0,数据,CV地址，CV值

    //	位操作：O0xF0，BIT地址，CV地址，写入值	VALUE+WRITE[1][1] 目前仅S88使用，考虑写入状态给值

    //广播占用与广播释放VALUE+WRITE[0][1]（编程轨掉度电情况）

    /// <summary>
    /// 处理器编程模块，通过CV编程轨进行编程
    /// </summary>
    public class enpkgProgrammer : GaltalixNet_Packet
    {
        public enpkgProgrammer(bool is_slow, byte address, _DXDCNET_PROGRAMMER_MODE programmer_mode, int programmer_register, byte programmer_data) : base(9)
        {
            // The array is replaced before any field is written, because writes made to the old
            // array would be lost.
            if (is_slow) { Data = new byte[0x0B]; }
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = is_slow ? _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_SLOW : _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            // Mode must be set before the register, because the register setter picks its layout
            // from the mode.
            Programmer_Mode = programmer_mode;
            Programmer_Register = programmer_register;
            Programmer_Data = programmer_data;
            VerifyData();
        }

        public enpkgProgrammer(bool is_slow, byte address, _DXDCNET_PROGRAMMER_BIT_MODE programmer_bit_mode, int programmer_register, byte bit_position, bool write, bool bit_value) : base(9)
        {
            if (is_slow) { Data = new byte[0x0B]; }
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = is_slow ? _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_SLOW : _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            Programmer_Mode = _DXDCNET_PROGRAMMER_MODE.T_DIRECT_BIT_MODE;
            Programmer_Bit_Mode = programmer_bit_mode;
            Programmer_Register = programmer_register;
            Programmer_Bit_Position = bit_position;
            // Programmer_Bit_Write and Programmer_Bit_Mode both use bit 1 of byte 7, so the write
            // flag, set here after the bit mode, decides that bit.
            Programmer_Bit_Write = write;
            Programmer_Bit_Value = bit_value;
            VerifyData();
        }

        public enpkgProgrammer() : base(9) { }

        public enpkgProgrammer(GaltalixNet_Packet packet) : base(packet) { }

        public _DXDCNET_PROGRAMMER_OP Programmer_Op { get { return (_DXDCNET_PROGRAMMER_OP)((Data[5] & 0x1C) >> 2); } set { Data[5] = (byte)(Data[5] & 0xE3 | (((byte)value) << 2)); } }
        public _DXDCNET_PROGRAMMER_MODE Programmer_Mode { get { return (_DXDCNET_PROGRAMMER_MODE)((Data[5] & 0xE0) >> 5); } set { Data[5] = (byte)((((byte)value) << 5) | (Data[5] & 0x1F)); } }
        public int Programmer_Register
        {
            get
            {
                // In the page modes the register is the 3-bit field in bits 2 to 4 of byte 5, the
                // same bits as Programmer_Op. In other modes it is 10 bits, from 0 to 1023.
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { return (Data[5] & 0x1C) >> 2; }
                else { return (Data[5] & 0x03) * 256 + Data[6]; }
            }
            // For 300 in a non-page mode, 1 goes into bits 0 and 1 of byte 5 and 44 into byte 6. A
            // value of 1024 keeps only 0 in the high bits and reads back as 0.
            set
            {
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { Data[5] = (byte)((((byte)value) & 0x07) << 2 | (Data[5] & 0xE3)); }
                else { Data[5] = (byte)(((byte)(value / 256) & 0x03) | (Data[5] & 0xFC)); Data[6] = (byte)(value % 256); }
            }
        }
        public int Programmer_Bit_Position { get { return (Data[7] & 0xE0) >> 5; } set { Data[7] = (byte)((((byte)value) & 0x07) << 5 | (Data[7] & 0x1F)); } }
        public byte Programmer_Data { get { return Data[7]; } set { Data[7] = value; } }
        public _DXDCNET_PROGRAMMER_BIT_MODE Programmer_Bit_Mode { get { return (_DXDCNET_PROGRAMMER_BIT_MODE)((Data[7] & 0x02) >> 1); } set { Data[7] = (byte)((((byte)value) << 1) | (Data[7] & 0xFD)); } }
        public bool Programmer_Bit_Write { get { return (Data[7] & 0x02) > 0; } set { if (value) { Data[7] |= 0x02; } else { Data[7] &= 0xFD; } } }
        public bool Programmer_Bit_Value { get { return (Data[7] & 0x01) > 0; } set { if (value) { Data[7] |= 0x01; } else { Data[7] &= 0xFE; } } }
    }
}
