/*
 * Builds a device update data packet for a device address: byte 5 carries the chunk index and
 * bytes 6 to 9 carry four data bytes, and VerifyData runs after both are written.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 设备升级-数据包(4)
    /// </summary>
    public class enpkgDeviceUpdateData : GaltalixNet_Packet
    {
        public enpkgDeviceUpdateData(byte address, byte index, byte[] data)
            : base(11)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_DEVICE_UPDATE_DATA;
            this.Index = index;
            this.Update_Data = data;
            VerifyData();
        }

        /// <summary>
        /// 数据编号
        /// </summary>
        public byte Index
        {
            set { Data[5] = value; }
            get { return Data[5]; }
        }

        /// <summary>
        /// 数据内容 4bytes
        /// </summary>
        public byte[] Update_Data
        {
            // An array of any length other than 4 is ignored, which leaves bytes 6 to 9 unchanged.
            // The getter builds a new array on each call, so editing the returned array does not
            // change the packet.
            set { if (value.Length == 4) { Data[6] = value[0]; Data[7] = value[1]; Data[8] = value[2]; Data[9] = value[3]; } }
            get { return new byte[4] { Data[6], Data[7], Data[8], Data[9] }; }
        }
    }
}
