/*
 * Builds a main track programming command from a throttle, aimed at a loco or accessory by its POM
 * address in bytes 8 and 9. Byte 5 shares the mode in bits 5 to 7 with the op in bits 2 to 4, and
 * byte 7 holds the data byte.
 */
namespace EvneVia
{
    // 编程包： 发起：具备本地编程功能的节点（控制器）
    //	接收：函数选择接收

    //针对主轨编程模式增加函数命令

    //	普通方式（主路编程）： 0x3C,  也具备写入状态，提前询问


    //    CV码主轨读取： 0x3D,  0x63 操作类型 读CV0						0x0000000A 00010000  配合读取超时时间 
    //    CV码主轨写入： 0x3D,  0x63 操作类型 写CV1       	0x0000000A 00000XXXX  操作数据
    //    CV码主轨列车： 0x3D,  0x74 操作类型 写CV1       	0x00000000 00000000   写入贷款，0x75相同处理

    /// <summary>
    /// 针对主轨编程模式增加函数命令
    /// </summary>
    public class enpkgProgrammerMain : GaltalixNet_Packet
    {
        public enpkgProgrammerMain(byte address, _DXDCNET_PROGRAMMER_OP op, _DXDCNET_PROGRAMMER_MODE programmer_mode, int pom_address, int programmer_register, byte programmer_data) : base(11)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            // Mode, op, POM address and data are written only for the main-track loco or accessory
            // ops. For any other op they stay unwritten, while the register is still written.
            if (((op == _DXDCNET_PROGRAMMER_OP.T_MAIN_TRACK_LOCO) || (op == _DXDCNET_PROGRAMMER_OP.T_MAIN_TRACK_ACCESSORY)))
            {
                // Mode goes first because the op setter keeps bits 5 to 7 and the register setter
                // below picks its layout from the mode.
                Programmer_Mode = programmer_mode;
                Programmer_Op = op;
                Programmer_pom_address = pom_address;
                Programmer_Data = programmer_data;
            }
            Programmer_Register = programmer_register;
            VerifyData();
        }

        public enpkgProgrammerMain() : base(11) { }
        public enpkgProgrammerMain(GaltalixNet_Packet packet) : base(packet) { }

        public _DXDCNET_PROGRAMMER_MODE Programmer_Mode { get { return (_DXDCNET_PROGRAMMER_MODE)((Data[5] & 0xE0) >> 5); } set { int a = Data[5] & 0x1F; Data[5] = (byte)(a | (((byte)value) << 5)); } }
        public _DXDCNET_PROGRAMMER_OP Programmer_Op { get { return (_DXDCNET_PROGRAMMER_OP)((Data[5] & 0x1C) >> 2); } set { int a = (byte)(Data[5] & 0xE3); Data[5] = (byte)(a | ((byte)value) << 2); } }
        /// <summary>
        /// The address is little-endian: for 3000, byte 9 gets 3000 &gt;&gt; 8 = 11 and byte 8 gets
        /// 3000 % 256 = 184, which reads back as 11 * 256 + 184.
        /// </summary>
        public int Programmer_pom_address { get { return ((Data[9] * 256) + Data[8]); } set { Data[9] = (byte)((value >> 8) % 256); Data[8] = (byte)(value % 256); } }
        public int Programmer_Register
        {
            get
            {
                // In the page modes the register uses bits 2 to 4 of byte 5, the same bits as
                // Programmer_Op, so writing it there replaces the op.
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { return (Data[5] & 0x1C) >> 2; }
                else { return (Data[5] & 0x03) * 256 + Data[6]; }
            }
            set {
                if ((Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_CHECK_MODE) | (Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_PAGE_WRITE_MODE))
                { Data[5] = (byte)((((byte)value) & 0x07) << 2 | (Data[5] & 0xE3)); }
                else { Data[5] = (byte)(((byte)(value / 256) & 0x03) | (Data[5] & 0xFC)); Data[6] = (byte)(value % 256); }
            }
        }
        /// <summary>
        /// The bit position here sits in bits 2 to 4 of byte 5, shared with Programmer_Op and the
        /// page-mode register.
        /// </summary>
        public int Programmer_Bit_Position { get { return (Data[5] & 0x1C) >> 2; } set { Data[5] = (byte)((((byte)value) & 0x07) << 2 | (Data[5] & 0xE3)); } }
        public byte Programmer_Data { get { return Data[7]; } set { Data[7] = value; } }
        public _DXDCNET_PROGRAMMER_BIT_MODE Programmer_Bit_Mode { get { return (_DXDCNET_PROGRAMMER_BIT_MODE)((Data[7] & 0x02) >> 1); } set { Data[7] = (byte)((((byte)value) << 1) | (Data[7] & 0xFD)); } }
        public bool Programmer_Bit_Value
        {
            get { return (Data[7] & 0x01) > 0; }
            set {
                if (value) { Data[7] |= 0x01; } else { Data[7] &= 0xFE; }
            }
        }
    }
}
