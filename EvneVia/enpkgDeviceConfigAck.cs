/*
 * Builds or reads a 9-byte device configuration acknowledgement: byte 5 the ack type, byte 6 the
 * source, byte 7 a status byte and byte 8 the checksum. Result, reason, code and Process are
 * overlapping views of byte 7.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 设备配置确认包
    /// </summary>
    public class enpkgDeviceConfigAck : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个新的设备配置确认包
        /// </summary>
        /// <param name="address">请求地址</param>
        /// <param name="processType">应答来源类型</param>
        /// <param name="process">处理进度</param>
        public enpkgDeviceConfigAck(byte address, _DXDCNET_CONFIG_ACKSOURCE processType, byte process):base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG_ACK;
            Device_Address = address;
            SourceType = processType;
            // AckType is never set here and stays 0 on the new array.
            Process = process;

            VerifyData();
        }

        /// <summary>
        /// 创建一个新的设备配置确认包
        /// </summary>
        public enpkgDeviceConfigAck() : base(9) { }

        /// <summary>
        /// 根据基础DxdcNet分组创建一个设备配置确认分组
        /// </summary>
        /// <param name="packet">通过传入的基础DxdcNet分组创建的设备配置确认分组</param>
        public enpkgDeviceConfigAck(GaltalixNet_Packet packet) : base(packet){ }
        
        /// <summary>
        /// 设置和获取设备配置应答类型
        /// </summary>
        public _DXDCNET_CONFIG_ACKTYPE AckType
        {
            get
            {
                return (_DXDCNET_CONFIG_ACKTYPE)Data[5];
            }
            set
            {
                Data[5] = Convert.ToByte(value);
            }
        }

        /// <summary>
        /// 设置和获取设备配置应答来源的类型
        /// </summary>
        public _DXDCNET_CONFIG_ACKSOURCE SourceType
        {
            get
            {
                // Casts byte 6 straight to the enum without a range check.
                return (_DXDCNET_CONFIG_ACKSOURCE)Data[6];
            }
            set
            {
                Data[6] = Convert.ToByte(value);
            }
        }

        /// <summary>
        /// 读取设备配置应答成功与否
        /// </summary>
        public bool Result
        {
            get
            {
                // Bit 7 of byte 7. A status of 0x95 gives Result true, reason 1 and code 5.
                return (Data[7] & 0x80) == 0x80;
            }
        }

        /// <summary>
        /// 设备配置应答出错回应，保留
        /// </summary>
        public byte reason
        {
            get
            {
                // Bits 6-4 shifted down, range 0-7.
                return (byte)((Data[7] & 0x70) >> 4);
            }
        }

        /// <summary>
        /// 设备配置应答错误回应，保留
        /// </summary>
        public byte code
        {
            get
            {
                // Low nibble, range 0-15.
                return (byte)(Data[7] & 0x0f);
            }
        }

        public int Process
        {
            get
            {
                // The whole of byte 7, including the Result bit, so 0x95 reads as 149.
                return Data[7];
            }
            set
            {
                // The cast keeps only the low 8 bits, so 300 is stored as 44.
                Data[7] = (byte)value;
            }
        }
    }
}
