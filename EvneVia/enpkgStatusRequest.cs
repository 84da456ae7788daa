/*
 * Builds a status request from a throttle to the device of the given type and address. Byte 5
 * keeps the target type in its low nibble and byte 6 holds the target address, and VerifyData runs
 * after both are set.
 */
namespace EvneVia
{
//	0x0D, 0x00,   类型及保留  地址  请求指令
// x0x	  b0~b3 设备类型		目标地址      id 0x00

//广播地址0x48
    /// <summary>
    /// 请求状态包
    /// </summary>
    public class enpkgStatusRequest : GaltalixNet_Packet
    {
        public enpkgStatusRequest(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address) : base(8)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_STATUS_REQUEST;
            Target_Device_Type = target_type;
            Target_Address = target_address;
            VerifyData();
        }

        public enpkgStatusRequest() : base(8) { }

        /// <summary>
        /// 目标设备类型，用于固定修改模块使用
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0x0F); }
            // The high nibble of byte 5 is kept as it was.
            set { Data[5] = (byte)(((byte)value) | (Data[5] & 0XF0)); }
        }

        public byte Target_Address
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }
    }
}
