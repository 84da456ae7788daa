/*
 * Holds a parameter value reply, where the replying device's type and address go in the packet's
 * own sender fields rather than in separate target bytes. Byte 5 is the parameter address and byte
 * 6 is its value.
 */
namespace EvneVia
{
    //参数读取返回：	发起：节点（控制器）	接收: 全局接收，但是需要接收端做类型和地址匹配
    //    0x3C, 0x40,   类型及保留  地址  参数地址    参数值
    // x0x	  b0~b2 源设备类型		源地址      		源地址下的参数地址   参数值

    //该包由后台节点或者模块上传，表示在对应设备的对应端口的参数值
    /// <summary>
    /// 参数值数据包，从后端模块布置的参数值
    /// </summary>
    public class enpkgParameterValue : GaltalixNet_Packet
    {
        public enpkgParameterValue(byte address, _DXDCNET_DEVICE_TYPE source_type, byte parameter_address, byte parameter_value) : base(8)
        {
            Device_Type = source_type;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PARAMETER_VALUE;
            Parameter_Address = parameter_address;
            Parameter_Value = parameter_value;
            VerifyData();
        }

        public enpkgParameterValue() : base(8) { }

        /// <summary>
        /// Wraps a received packet so that its bytes 5 and 6 can be read through the properties
        /// below.
        /// </summary>
        public enpkgParameterValue(GaltalixNet_Packet packet) : base(packet) { }

        public byte Parameter_Address
        {
            get { return Data[5]; }
            set { Data[5] = value; }
        }

        public byte Parameter_Value
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }
    }
}
