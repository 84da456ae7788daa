/*
 * Builds a parameter change request sent from a throttle: the low nibble of byte 5 holds the
 * target device type, byte 6 the target address, byte 7 the parameter address and byte 8 the new
 * value. The full constructor stamps the sender as a throttle with the given address, fills these
 * fields and calls VerifyData last, while the empty one leaves them for the caller to set.
 */
namespace EvneVia
{
    //参数修改：	发起：节点（控制器）	接收: 全局接收，但是需要接收端做类型和地址匹配
    //	0x37, 0x30, 类型及保留  地址  参数地址    参数值
    // x0x	  b0~b3 设备类型		目标地址      目标地址下的参数地址     参数值
    //											目标地址的参数地址 为0，则清除所有

    //广播地址为0x63（P100/模块专用地址，所有参数修改）
    /// <summary>
    /// 参数配置包，这个针对DTAC1，DTAC2等，发起参数修改
    /// </summary>
    public class enpkgParameterConfig : GaltalixNet_Packet
    {
        public enpkgParameterConfig(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address, byte parameter_address, byte parameter_value) : base(10)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PARAMETER_CONFIG;
            Target_Device_Type = target_type;
            Target_Address = target_address;
            Parameter_Address = parameter_address;
            Parameter_Value = parameter_value;
            VerifyData();
        }

        public enpkgParameterConfig() : base(10) { }

        /// <summary>
        /// 目标设备类型，用于固定修改模块使用
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0x0F); }
            // Keeps the high nibble of byte 5 and ORs the type into the low nibble, and the getter
            // reads back bits 0 to 3 only.
            set { Data[5] = (byte)(((byte)value) | (Data[5] & 0xF0)); }
        }

        public byte Target_Address
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }

        public byte Parameter_Address
        {
            get { return Data[7]; }
            set { Data[7] = value; }
        }

        public byte Parameter_Value
        {
            get { return Data[8]; }
            set { Data[8] = value; }
        }

    }
}
