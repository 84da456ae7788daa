/*
 * Holds two reset types. One is a plain class with no fields and no base class. The other is a
 * network packet that names a target device type and address.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// 重启
    /// </summary>
    public class enpkgResetDevice
    {
        /// <summary>
        /// 重启本身终端（手持机）
        /// </summary>
        public enpkgResetDevice() { }
    }

    /// <summary>
    /// 重启网络设备，节点模块继电器
    /// </summary>
    public class enpkgResetNetDevice : GaltalixNet_Packet
    {
        /// <summary>
        /// 重启设备：节点模块继电器
        /// </summary>
        /// <param name="address">发起者地址</param>
        /// <param name="target_type">目标设备类型</param>
        /// <param name="target_address">目标设备地址</param>
        public enpkgResetNetDevice(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_UPDATE_RESET_NET_DEVICE;
            Target_Type = target_type;
            Target_Address = target_address;
            VerifyData();
        }

        /// <summary>
        /// The empty constructor leaves the target type and address for the caller to set.
        /// </summary>
        public enpkgResetNetDevice() : base(8) { }

        /// <summary>
        /// The whole of byte 5 holds the target type here, converted with Convert.ToByte, rather
        /// than a low nibble shared with other bits.
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Type { get { return (_DXDCNET_DEVICE_TYPE)Data[5]; } set { Data[5] = Convert.ToByte(value); } }
        public byte Target_Address { get { return Data[6]; } set { Data[6] = value; } }
    }
}
