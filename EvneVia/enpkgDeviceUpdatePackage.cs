/*
 * Builds a device update control packet for a device address: byte 5 holds a command, byte 6 a
 * data length and bytes 7 to 10 a 32-bit programme address. Each field owns separate bytes, so the
 * order of the constructor's setters does not matter, and VerifyData is called after all three.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 设备升级-数据包
    /// </summary>
    public class enpkgDeviceUpdatePackage : GaltalixNet_Packet
    {
        /// <summary>
        /// The command argument is stored in Command (byte 5).
        /// </summary>
        public enpkgDeviceUpdatePackage(byte address, uint pro_address, byte length, byte command)
            : base(12)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_UPDATE_PACKAGE;
            this.Length = length;
            this.Programme_Address = pro_address;
            this.Command = command;

            VerifyData();
        }

        /// <summary>
        /// 命令
        /// </summary>
        public byte Command
        {
            set { Data[5] = value; }
            get { return Data[5]; }
        }

        /// <summary>
        /// 数据量
        /// </summary>
        public byte Length
        {
            set { Data[6] = value; }
            get { return Data[6]; }
        }

        /// <summary>
        /// 升级地址
        /// </summary>
        public UInt32 Programme_Address
        {
            // The lowest byte of the address goes into byte 7. Example: 0x08001000 stores 0x00,
            // 0x10, 0x00, 0x08 in bytes 7 to 10, and the getter shifts them back into the same
            // value.
            set { Data[7] = Convert.ToByte(value & 0x000000FF); Data[8] = Convert.ToByte((value >> 8) & 0x000000FF); Data[9] = Convert.ToByte((value >> 16) & 0x000000FF); Data[10] = Convert.ToByte((value >> 24) & 0x000000FF); }
            get { return Convert.ToUInt32(((uint)Data[10] << 24) + ((uint)Data[9] << 16) + ((uint)Data[8] << 8) + Data[7]); }
        }
    }
}
