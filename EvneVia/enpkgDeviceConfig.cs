/*
 * Builds an 8-byte device configuration frame: byte 5 names the configuration command, byte 6
 * holds its one argument, and byte 7 is the checksum. Each overloaded constructor pairs a command
 * with the matching argument, chosen by the parameter's enum type. The argument properties all
 * write byte 6, so which one applies depends on the command in byte 5. Wrapping an existing frame
 * shares its array for reading.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 设备配置
    /// </summary>
    public class enpkgDeviceConfig : GaltalixNet_Packet
    {
        /// <summary>
        /// 创建一个简单的设备分组
        /// </summary>
        /// <param name="address">设备地址</param>
        /// <param name="configType">配置命令类型</param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_COMMAND configType):base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            // This overload leaves byte 6 at zero, so only the command is sent.
            ConfigCommandType = configType;

            VerifyData();
        }

        /// <summary>
        /// 创建一个设备升级配置
        /// </summary>
        /// <param name="address">设备地址</param>
        /// <param name="UpdateFile">升级的文件类型</param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_FILE UpdateFile) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            ConfigCommandType = _DXDCNET_CONFIG_COMMAND.DEVICE_UPDATE;
            // Byte 6 is read as an update file type because byte 5 says DEVICE_UPDATE.
            UpdateType = UpdateFile;

            VerifyData();
        }

        /// <summary>
        /// 创建一个设备跳入升级命令
        /// </summary>
        /// <param name="address">设备地址</param>
        /// <param name="Updateskip">设置是否跳过更新</param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_UPDATE_SKIP Updateskip) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            ConfigCommandType = _DXDCNET_CONFIG_COMMAND.DEVICE_UPDATE_SKIP;
            // Byte 6 holds the skip enum value under the DEVICE_UPDATE_SKIP command.
            UpdateSkip = Updateskip;

            VerifyData();
        }

        /// <summary>
        /// 创建一个设置遥控设备的WIFI模式发送数据包
        /// </summary>
        /// <param name="address"></param>
        /// <param name="setSTA"></param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_DATA_STA setSTA) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            ConfigCommandType = _DXDCNET_CONFIG_COMMAND.DEVICE_WIFI_STA;
            // The STA enum is reduced to a flag: ON becomes 1 in byte 6 and every other value
            // becomes 0.
            STAInstall = setSTA == _DXDCNET_CONFIG_DATA_STA.ON ? true : false;

            VerifyData();
        }

        /// <summary>
        /// 创建一个设置遥控设备的防火墙数据包
        /// </summary>
        /// <param name="address"></param>
        /// <param name="setfirewall"></param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_DATA_FIREWALL setfirewall) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            ConfigCommandType = _DXDCNET_CONFIG_COMMAND.DEVICE_FIREWALL;
            // The firewall enum is reduced the same way: ON gives 1, anything else 0.
            FirewallOpen = setfirewall == _DXDCNET_CONFIG_DATA_FIREWALL.ON ? true : false;

            VerifyData();
        }

        /// <summary>
        /// 创建一个设置遥控设备WIFI设置项的数据包
        /// </summary>
        /// <param name="address"></param>
        /// <param name="setwifi"></param>
        public enpkgDeviceConfig(byte address, _DXDCNET_CONFIG_DATA_WIFI setwifi) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_CONFIG;
            Device_Address = address;
            ConfigCommandType = _DXDCNET_CONFIG_COMMAND.DEVICE_WIFI_AP;
            // The Wi-Fi setting is written as its numeric enum value; Convert.ToByte throws
            // OverflowException if that value exceeds 255.
            Data[6] = Convert.ToByte(setwifi);

            VerifyData();
        }

        /// <summary>
        /// 创建一个设备配置分组
        /// </summary>
        public enpkgDeviceConfig() : base(8){ }

        /// <summary>
        /// 根据基础DxdcNet分组创建一个设备配置分组
        /// </summary>
        /// <param name="packet">传入的基础DxdcNet分组</param>
        public enpkgDeviceConfig(GaltalixNet_Packet packet) : base(packet) { }

        /// <summary>
        /// 设置和获取设备配置命令的类型
        /// </summary>
        public _DXDCNET_CONFIG_COMMAND ConfigCommandType
        {
            get
            {
                // Casts byte 5 straight to the enum, so undefined values pass through as numbers.
                return (_DXDCNET_CONFIG_COMMAND)Data[5];
            }
            set
            {
                // Convert.ToByte throws OverflowException for enum values above 255.
                Data[5] = Convert.ToByte(value);
            }
        }

        /// <summary>
        /// 设置和获取要升级的类型
        /// </summary>
        public _DXDCNET_CONFIG_FILE UpdateType
        {
            get
            {
                // UpdateType and UpdateSkip read the same byte 6, so both return a value for any
                // frame, and the caller picks the one that matches ConfigCommandType.
                return (_DXDCNET_CONFIG_FILE)Data[6];
            }
            set
            {
                Data[6] = (byte)value;
            }
        }

        /// <summary>
        /// 设置和获取是否跳过更新
        /// </summary>
        public _DXDCNET_CONFIG_UPDATE_SKIP UpdateSkip
        {
            get
            {
                return (_DXDCNET_CONFIG_UPDATE_SKIP)Data[6];
            }
            set
            {
                // The int cast followed by the byte cast keeps the low 8 bits with no overflow
                // check, unlike the Convert.ToByte setters.
                Data[6] = (byte)((int)value);
            }
        }

        /// <summary>
        /// 设置STA设置项
        /// </summary>
        public bool STAInstall
        {
            set
            {
                // Write-only. STAInstall, FirewallOpen and setWIFI each overwrite the whole of
                // byte 6.
                if (value)
                    Data[6] = 0x01;
                else
                    Data[6] = 0x00;
            }
        }

        /// <summary>
        /// 设置防火墙
        /// </summary>
        public bool FirewallOpen
        {
            set
            {
                if (value)
                    Data[6] = 0x01;
                else
                    Data[6] = 0x00;
            }
        }

        /// <summary>
        /// 设置WIFI设置项目
        /// </summary>
        public _DXDCNET_CONFIG_DATA_WIFI setWIFI
        {
            set
            {
                Data[6] = Convert.ToByte(value);
            }
        }
    }
}
