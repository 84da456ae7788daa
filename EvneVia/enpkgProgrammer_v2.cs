/*
 * Builds programming commands from a throttle where byte 5 packs the mode in bits 5 to 7, the
 * track in bits 2 to 4 and the top two register bits in bits 0 and 1, with byte 6 as the low
 * register byte. Byte 7 is the data byte, or in bit mode holds the position in bits 5 to 7, the
 * bit mode in bit 1 and the value in bit 0. Three constructors write a byte operation, one of them
 * adding a loco address, and one writes a bit operation. Each calls VerifyData after its fields.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 处理器编程模块，通过CV编程轨进行编程
    /// </summary>
    public class enpkgProgrammer_v2 : GaltalixNet_Packet
    {
        /// <summary>
        /// 处理器编程模块，通过CV编程轨进行编程
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="programmer_mode">编程模式</param>
        /// <param name="programmer_register">编程寄存器位置</param>
        /// <param name="programmer_data">编程寄存器数值</param>
        public enpkgProgrammer_v2(byte address, _DXDCNET_PROGRAMMER_MODE programmer_mode, int programmer_register, byte programmer_data) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            // Without a track argument, the function decoder track is used.
            Programmer_Track = _DXDCNET_PROGRAMMER_TRACK.T_PROGRAM_TRACK_FUNCTION_DECODER;
            Programmer_Mode = programmer_mode;
            // The register always uses the 10-bit layout here, whatever the mode, so values 0 to
            // 1023 fit. For 513, 2 goes into bits 0 and 1 of byte 5 and 1 into byte 6.
            Programmer_Register = programmer_register;
            // This overwrites all of byte 7, and it is the only byte 7 write in the byte-mode
            // constructors.
            Programmer_Data = programmer_data;
            VerifyData();
        }

        /// <summary>
        /// 处理器编程模块，通过CV编程轨进行编程
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="track">编程类型</param>
        /// <param name="programmer_mode">编程操作类型</param>
        /// <param name="programmer_register">编程寄存器位置</param>
        /// <param name="programmer_data">编程寄存器数值</param>
        public enpkgProgrammer_v2(byte address, _DXDCNET_PROGRAMMER_TRACK track, _DXDCNET_PROGRAMMER_MODE programmer_mode, int programmer_register, byte programmer_data) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            // The track, mode and register setters each keep the others' bits in byte 5, so their
            // order does not change the result.
            Programmer_Track = track;
            Programmer_Mode = programmer_mode;
            Programmer_Register = programmer_register;
            Programmer_Data = programmer_data;
            VerifyData();
        }

        /// <summary>
        /// 处理器编程模块，通过CV编程轨进行编程
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="track">编程类型</param>
        /// <param name="programmer_mode">编程操作类型</param>
        /// <param name="programmer_register">编程寄存器位置</param>
        /// <param name="programmer_data">编程寄存器数值</param>
        /// <param name="loco_add">车辆地址</param>
        public enpkgProgrammer_v2(byte address, _DXDCNET_PROGRAMMER_TRACK track, _DXDCNET_PROGRAMMER_MODE programmer_mode, int programmer_register,
            byte programmer_data, ushort loco_add) : base(11)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            Programmer_Track = track;
            Programmer_Mode = programmer_mode;
            Programmer_Register = programmer_register;
            Programmer_Data = programmer_data;
            // Only this constructor passes 11 rather than 9 to the base, and only it writes bytes
            // 8 and 9. The address is little-endian: 1234 gives 210 in byte 8 and 4 in byte 9.
            Loco_Address = loco_add;
            VerifyData();
        }

        /// <summary>
        /// 处理器编程模块，CV脚寄存器对话模式
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="programmer_bit_mode">编程比特操作类型</param>
        /// <param name="programmer_register">编程寄存器</param>
        /// <param name="bit_position">比特位置</param>
        /// <param name="bit_value">比特位置值</param>
        public enpkgProgrammer_v2(byte address, _DXDCNET_PROGRAMMER_BIT_MODE programmer_bit_mode, int programmer_register, byte bit_position, bool bit_value) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER;
            // This constructor sets no track, so the track bits of byte 5 keep what they held.
            Programmer_Mode = _DXDCNET_PROGRAMMER_MODE.T_DIRECT_BIT_MODE;
            // Bit mode, bit position and bit value fill separate bits of byte 7 (bit 1, bits 5 to
            // 7, and bit 0), so none of these writes disturbs the others.
            Programmer_Bit_Mode = programmer_bit_mode;
            Programmer_Register = programmer_register;
            // A position above 7 is cut to its low three bits.
            Programmer_Bit_Position = bit_position;
            Programmer_Bit_Value = bit_value;
            VerifyData();
        }

        public enpkgProgrammer_v2() : base(9) { }

        /// <summary>
        /// Wraps a received packet so that its fields can be read through the properties below.
        /// </summary>
        public enpkgProgrammer_v2(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 编程类型
        /// </summary>
        public _DXDCNET_PROGRAMMER_TRACK Programmer_Track { get { return (_DXDCNET_PROGRAMMER_TRACK)((Data[5] & 0x1C) >> 2); } set { Data[5] = (byte)((((byte)value) << 2) | (Data[5] & 0xE3)); } }
        /// <summary>
        /// 编程操作类型
        /// </summary>
        public _DXDCNET_PROGRAMMER_MODE Programmer_Mode { get { return (_DXDCNET_PROGRAMMER_MODE)((Data[5] & 0xE0) >> 5); } set { Data[5] = (byte)((((byte)value) << 5) | (Data[5] & 0x1F)); } }
        /// <summary>
        /// 操作寄存器，分页操作模式：0~15，其余：1~1024(0~1023)
        /// </summary>
        public int Programmer_Register { get { return (Data[5] & 0x03) * 256 + Data[6]; } set { Data[5] = (byte)(((byte)(value / 256) & 0x03) | (Data[5] & 0xFC)); Data[6] = (byte)(value % 256); } }
        /// <summary>
        /// 比特操作位置，针对比特操作模式0~7
        /// </summary>
        public int Programmer_Bit_Position { get { return (Data[7] & 0xE0) >> 5; } set { Data[7] = (byte)((((byte)value) & 0x07) << 5 | (Data[7] & 0x1F)); } }
        /// <summary>
        /// 值，0~255（字节模式）,0~1（比特模式）
        /// </summary>
        public byte Programmer_Data { get { return Data[7]; } set { Data[7] = value; } }
        /// <summary>
        /// 比特操作模式，写入或者读取
        /// </summary>
        public _DXDCNET_PROGRAMMER_BIT_MODE Programmer_Bit_Mode { get { return (_DXDCNET_PROGRAMMER_BIT_MODE)((Data[7] & 0x02) >> 1); } set { Data[7] = (byte)((((byte)value) << 1) | (Data[7] & 0xFD)); } }
        /// <summary>
        /// 写入值
        /// </summary>
        public bool Programmer_Bit_Write { get { return (Data[7] & 0x02) > 0; } set { if (value) { Data[7] |= 0x02; } else { Data[7] &= 0xFD; } } }
        /// <summary>
        /// 写入值选择值
        /// </summary>
        public bool Programmer_Bit_Value { get { return (Data[7] & 0x01) > 0; } set { if (value) { Data[7] |= 0x01; } else { Data[7] &= 0xFE; } } }
        /// <summary>
        /// 车辆地址
        /// </summary>
        public UInt16 Loco_Address { get { return Convert.ToUInt16(Data[8] + Data[9] * 256); } set { Data[8] = Convert.ToByte(value % 256); Data[9] = Convert.ToByte(value / 256); } }
    }
}
