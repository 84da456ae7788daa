namespace EvneVia
{
    // 编程包： 发起：中央处理单元（命令站）
    //	接收：函数选择接收

    //针对编程需要设计该包

    //后台编程模块，监控编程轨状态，接收指令有变化了则通知手持发起解码器编程模式包

    //根据监控的情况，提供应答包

    //S88模式：精简指令集模式，针对S88编程轨编程:

    //	0x3D,S88端口0x00，与0x0F,TIME，自动延时20MS,BUSY，1表示编程轨占用，0表示可以编程应答

    //	对话模式： 0x3D,S88端口 选择编程对话端口，根据对方ID号，区分主机信息【这块需要确认状态优先级】

    // 针对编程包应答，分为普通VALUE+WRITE[0][0]，功放模式关闭VALUE+WRITE[0][1]
    // 对话端口选择VALUE+WRITE[0][2]，提示占用VALUE+WRITE[0][3]
    // 继续询问VALUE+WRITE[0][4]（本次是否有效，也作为超时0.75S内的心跳）
    // N0有效（对方询问你状态，超时，放弃）VALUE+WRITE[0][5]
    // 确认主机（有效确认）VALUE+WRITE[0][6]
    // 结束询问VALUE+WRITE[0][7]

    //其中，规定在IDLE模式下，处理结果以VALUE+WRITE循环处理，优先级按照数据大小排序

    //还增加主从软件编程模式操作状态，主机地址
    /// <summary>
    /// 处理器编程模块，通过CV编程轨进行编程
    /// </summary>
    public class enpkgProgrammerAck : GaltalixNet_Packet
    {
        /// <summary>
        /// 类型T_SPECIAL设备类型.命令C_COMMAND_PROGRAMMER_ACK模块发起编程状态指示
        /// </summary>
        /// <param name="mode">模式</param>
        public enpkgProgrammerAck(_DXDCNET_PROGRAMMER_ACK_MODE mode) : base(7)
        {
            // The ack is sent as T_SPECIAL, and no device address is set here.
            Device_Type = _DXDCNET_DEVICE_TYPE.T_SPECIAL;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_ACK;
            Programmer_Ack_Mode = mode;
            VerifyData();
        }

        public enpkgProgrammerAck() : base(7) { }

        public enpkgProgrammerAck(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// The setter writes the whole of byte 5, while the getter reads only the low 3 bits, which
        /// gives modes 0 to 7.
        /// </summary>
        public _DXDCNET_PROGRAMMER_ACK_MODE Programmer_Ack_Mode { get { return (_DXDCNET_PROGRAMMER_ACK_MODE)(Data[5] & 0x07); } set { Data[5] = (byte)value; } }
        /// <summary>
        /// The 7-byte ack has no byte of its own for the device ID: it is the sender's device
        /// address in byte 3.
        /// </summary>
        public byte Programmer_Device_ID { get { return Data[3]; } set { Data[3] = value; } }
    }
}
