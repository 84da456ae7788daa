using System;

namespace EvneVia
{
    // 编程包： 发起：具备本地编程功能的节点（控制器）
    //	接收：函数选择接收

    //    解码器MAC写入： 0x3D,  0x60      第二个字节固定为设备ID        		0x00000000 00000001  MAC    

    //    解码器短地址编程： 0x3D,  0x61        				操作类型 写 CV1       	0x0000000000000XXXX  短地址

    //---------------------------------手持-----------------------------------
    //在编程轨等针对色带编程:嵌入到具体的编程命令cv等内部

    //	嵌入式读取： 0x3F,编程地址      10x90,数据,CV地址，CV值   请求读取数据，必须是CV值    此时如果READBUSY给出确认

    //	嵌入式写入：  0x3F,编程地址 10xA0,数据,CV地址，CV值

    //	嵌入式位操作：O0xF0，BIT地址，编程地址 ，CV地址，写入值	VALUE+WRITE[1][1] 目前仅S88使用，考虑写入状态给值

    //INFORMATION[0][1][0][0] 0x0010   BIT0-BIT3 数据，BIT3为方向，BIT 0/BIT 1 取决于速度模式，BIT4：0为读取，1为写入

    //广播占用与广播释放VALUE+WRITE[0][1]（编程轨掉度电情况）
    /// <summary>
    /// 处理器编程模块，针对特殊MAC设备进行编程
    /// </summary>
    public class enpkgProgrammerMac : GaltalixNet_Packet
    {
        /// <summary>
        /// 处理器编程模块，针对特殊MAC设备进行编程
        /// </summary>
        /// <param name="address">编程地址</param>
        /// <param name="MAC">MAC修改值</param>
        public enpkgProgrammerMac(byte address, uint MAC) : base(11)
        {
            // Builds an 11-byte packet that writes a 32-bit MAC big-endian into bytes 6 to 9.
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            Programmer_Type = _DXDCNET_PROGRAMMER_OP.T_DECODER_MAC;
            this.MAC = MAC;
            VerifyData();
        }

        /// <summary>
        /// 编程类型
        /// </summary>
        public _DXDCNET_PROGRAMMER_OP Programmer_Type { set { Data[5] = (byte)((Data[5] & 0x1C) | (((byte)value & 0x07) << 2)); } }
        /// <summary>
        /// MAC地址
        /// </summary>
        public uint MAC
        {
            // The value is read big-endian. For example, the bytes 12 34 56 78 give 0x12345678.
            get { return Data[6] * 16777216u + Data[7] * 65536u + Data[8] * 256u + Data[9]; }
            set
            {
                // Each quotient is below 256, so Convert.ToByte cannot overflow here.
                Data[6] = Convert.ToByte((value / 16777216));
                Data[7] = Convert.ToByte((value % 16777216) / 65536);
                Data[8] = Convert.ToByte((value % 65536) / 256);
                Data[9] = Convert.ToByte((value % 256));
            }
        }

    }
}
