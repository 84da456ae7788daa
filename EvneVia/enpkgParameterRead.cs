/*
 * Builds a parameter read request from a throttle, asking the device of the given type and address
 * for one parameter. Byte 5 keeps the target type in its low nibble, byte 6 holds the target
 * address and byte 7 the parameter address, and the constructor fills them before calling
 * VerifyData.
 */
namespace EvneVia
{
    //参数读取：	发起：节点（控制器）	接收: 全局接收，但是需要接收端做类型和地址匹配
    //    0x3B, 0x40,   类型及保留  地址  参数地址
    // x0x	  b0~b2 设备类型		目标地址      目标地址下的参数地址 

    //该包由PC或者手持发起，后端设备上传对应地址对应参数
    /// <summary>
    /// 参数读取，后端模块或者节点回应参数数据
    /// </summary>
    public class enpkgParameterRead : GaltalixNet_Packet
    {
        public enpkgParameterRead(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address, byte parameter_address) : base(9)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PARAMETER_READ;
            Target_Device_Type = target_type;
            Target_Address = target_address;
            Parameter_Address = parameter_address;
            VerifyData();
        }

        public enpkgParameterRead() : base(9) { }

        /// <summary>
        /// 目标设备类型，用于固定修改模块使用
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0X0F); }
            // Only the low nibble of byte 5 is replaced; the high nibble is carried over from
            // whatever byte 5 held.
            set { Data[5] = (byte)(((byte)value) | (Data[5] & 0XF0)); }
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
    }
}
