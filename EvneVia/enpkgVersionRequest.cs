namespace EvneVia
{
    // 0x0E, 0x00,   类型及保留  地址  请求指令   该包针对通用设备 
    // x0x	  b0~b3 设备类型 		0x0000==全局	id 0x00

    //如果是数控模块，0x0001 or 0x0070，如果是节点0x0035

    /// <summary>
    /// 版本查询
    /// </summary>
    public class enpkgVersionRequest : GaltalixNet_Packet
    {
        /// <summary>
        /// 针对地址设备发起版本查询请求，0x0000，0x00表示全局广播
        /// </summary>
        /// <param name="address">发送者地址</param>
        /// <param name="target_type">目标设备类型</param>
        /// <param name="target_address">目标地址</param>
        public enpkgVersionRequest(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address) : base(8)
        {
            // An 8-byte query. The type and address are laid out as in enpkgStatusRequest, and
            // only the command type differs.
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_VERSION_REQUEST;
            Target_Device_Type = target_type;
            Target_Address = target_address;
            VerifyData();
        }

        public enpkgVersionRequest() : base(8) { }

        /// <summary>
        /// 目标设备类型，用于固定修改模块使用
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0x0F); }
            set { Data[5] = (byte)(((byte)value) | (Data[5] & 0XF0)); }
        }

        public byte Target_Address
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }
    }
}
