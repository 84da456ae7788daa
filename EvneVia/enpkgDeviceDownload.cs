/*
 * Builds a 16-byte download request. Byte 5 packs an auto-update flag (bit 7) and a 3-bit file
 * type (bits 6-4), bytes 6-8 hold a 24-bit user ID high byte first, bytes 9-14 a six-character
 * ASCII key, and byte 15 the checksum. Both constructors write all fields before VerifyData.
 */
using System;
using System.Text;

namespace EvneVia
{
    /// <summary>
    /// 控制设备改变状态并请求下载命令
    /// </summary>
    public class enpkgDeviceDownload : GaltalixNet_Packet
    {
        /// <summary>
        /// 要求从服务器获取匹配的配置文件，是开启单机自动升级后需要执行的请求
        /// </summary>
        /// <param name="address">设备地址</param>
        /// <param name="download_type">配置文件类型</param>
        /// <param name="userid">用户ID</param>
        /// <param name="key">密码</param>
        public enpkgDeviceDownload(byte address, _DXDCNET_CONFIG_FILE download_type, uint userid, string key):base(16)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_DOWNLOAD;
            Device_Address = address;
            DownloadType = download_type;
            UserID = userid;
            Key = key;
            VerifyData();
        }

        public enpkgDeviceDownload(byte address, _DXDCNET_CONFIG_FILE download_type, uint userid, string key, bool update) : base(16)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_DOWNLOAD;
            Device_Address = address;
            // Order with DownloadType does not matter, since each setter masks out only its own
            // bits of byte 5.
            AutoUpdate = update;
            DownloadType = download_type;
            UserID = userid;
            Key = key;
            VerifyData();
        }

        /// <summary>
        /// 创建一个请求下载分组
        /// </summary>
        public enpkgDeviceDownload() : base(16) { }

        /// <summary>
        /// 设置和获取请求下载的类型
        /// </summary>
        public _DXDCNET_CONFIG_FILE DownloadType
        {
            get
            {
                // Only 3 bits are kept, so file types above 7 lose their high bits on write.
                return (_DXDCNET_CONFIG_FILE)((Data[5] & 0x70)>>4);
            }
            set
            {
                Data[5] &= 0x8f;
                Data[5] |= (byte)(((byte)value << 4) & 0x70);
            }
        }

        /// <summary>
        /// 设置和获取命令是否包含自动升级指示
        /// </summary>
        public bool AutoUpdate
        {
            get
            {
                return (Data[5] & 0x80) == 0x80;
            }
            set
            {
                if (value)
                    Data[5] |= 0x80;
                else
                    Data[5] &= 0x7f;
            }
        }

        /// <summary>
        /// 设置和获取用户ID
        /// </summary>
        public uint  UserID
        {
            get
            {
                return Data[6] * 65536u + Data[7] * 256u + Data[8];
            }
            set
            {
                // Stored big-endian in three bytes with the top byte of the uint dropped, so
                // 0x01020304 is sent as 02 03 04 and reads back as 0x020304.
                Data[6] = Convert.ToByte((value % 16777216) / 65536);
                Data[7] = Convert.ToByte((value % 65536) / 256);
                Data[8] = Convert.ToByte(value % 256);
            }
        }

        /// <summary>
        /// 设置和读取密码
        /// </summary>
        public string Key
        {
            get
            {
                byte[] bytes = new byte[6];
                bytes[0] = Data[9];
                bytes[1] = Data[10];
                bytes[2] = Data[11];
                bytes[3] = Data[12];
                bytes[4] = Data[13];
                bytes[5] = Data[14];
                // ASCII decoding maps bytes above 127 to '?'.
                return System.Text.Encoding.ASCII.GetString(bytes);
            }
            set
            {
                // GetBytes gives one byte per character and turns non-ASCII characters into '?'; a
                // null string throws ArgumentNullException.
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(value);
                // Only a key of exactly six characters is written. Any other length leaves bytes
                // 9-14 as they were, which is zero on a new packet.
                if (bytes.Length == 6)
                {
                    Data[9] = bytes[0];
                    Data[10] = bytes[1];
                    Data[11] = bytes[2];
                    Data[12] = bytes[3];
                    Data[13] = bytes[4];
                    Data[14] = bytes[5];
                }
            }
        }
    }
}
