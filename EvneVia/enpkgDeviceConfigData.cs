/*
 * Builds or reads a 16-byte configuration data frame. Byte 5 holds the data type, byte 6 a start
 * position in its high nibble and a byte count in its low nibble, bytes 7-14 up to eight data
 * bytes, and byte 15 the checksum.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 设备配置数据包
    /// 用于读取设置设备参数(STA AP 密码等)
    ///无遥控端执行
    /// </summary>
    public class enpkgDeviceConfigData : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个设备配置数据
        /// </summary>
        /// <param name="address">设备地址</param>
        /// <param name="configDataType">配置数据类型</param>
        /// <param name="start">开始的位置</param>
        /// <param name="datalength">数据长度</param>
        /// <param name="configdata">数据内容</param>
        public enpkgDeviceConfigData(byte address, _DXDCNET_CONFIG_DATA_TYPE configDataType, byte start, byte datalength, byte[] configdata) : base(16)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG_DATA;
            Device_Address = address;
            ConfigDataType = configDataType;
            StartPosition = start;
            // The count must be set before ConfigData, because that setter stops at
            // ConfigDataLength.
            ConfigDataLength = datalength;
            // Data that is null or longer than 8 bytes is skipped entirely, and the data area
            // stays zero.
            if (configdata != null && configdata.Length <= 8)
                ConfigData = configdata;
            VerifyData();
        }

        /// <summary>
        /// 创建一个空的设备配置数据包
        /// </summary>
        public enpkgDeviceConfigData() : base(16) { }

        /// <summary>
        /// 根据基础的DxdcNet分组生成一个设备配置数据分组
        /// </summary>
        /// <param name="packet">传入的创建设备配置数据分组DxdcNet分组</param>
        public enpkgDeviceConfigData(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 设置和获取设备命令类型
        /// </summary>
        public _DXDCNET_CONFIG_DATA_TYPE ConfigDataType
        {
            get
            {
                return (_DXDCNET_CONFIG_DATA_TYPE)Data[5];
            }
            set
            {
                Data[5] = Convert.ToByte(value);
            }
        }

        /// <summary>
        /// 设置和读取开始位置指示
        /// </summary>
        public byte StartPosition
        {
            get
            {
                return (byte)((Data[6] & 0xf0) >> 4);
            }
            set
            {
                Data[6] &= 0x0f;
                // Only the low 4 bits of the value survive the shift; start 2 with count 3 gives
                // byte 6 = 0x23.
                Data[6] |= (byte)((value << 4) & 0xf0);
            }
        }

        /// <summary>
        /// 设置和读取数据发送的长度
        /// </summary>
        public byte ConfigDataLength
        {
            get
            {
                return (byte)(Data[6] & 0x0f);
            }
            set
            {
                Data[6] &= 0xf0;
                // Values above 15 are cut to their low nibble, so 18 is stored as 2.
                Data[6] |= (byte)(value & 0x0f);
            }
        }

        public byte[] ConfigData
        {
            get
            {
                // Returns exactly ConfigDataLength bytes from byte 7 on, whatever was written
                // there.
                byte[] result = new byte[ConfigDataLength];
                for (int i = 0; i < ConfigDataLength; i++)
                {
                    result[i] = Data[7 + i];
                }
                return result;
            }
            set
            {
                // Copies at most ConfigDataLength bytes; a shorter array leaves the rest of the
                // area unchanged.
                for (int i = 0; i < value.Length; i++)
                {
                    if (i >= ConfigDataLength)
                        break;
                    Data[7+i] = value[i];
                }
            }
        }
    }
}
