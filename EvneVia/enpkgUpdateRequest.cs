namespace EvneVia
{
    // 升级请求，响应：
    //    更新请求0x0D，0x20 让对方进入更新状态，如果设备处于有车状态，回应忙碌（DTAEVENT 表示）
    //    如果是UPDATE，需要暂停连接（安静词包不接受），回应忙碌
    //    忙碌：0x10,  Update_Busy，07
    //        沙闯：0x10，0x20 0x0D 05代表设备号
    //因此这个模块内部，需要一个非端口的配置模块。

    //	0x, 0x20    工作模式，目标类型及保留    地址 

    // x0x	  b4~b6  工作模式 	  b0~b3	设备类型（10H00不区分） 地址 ，默认0

    /// <summary>
    /// 设备更新请求
    /// </summary>
    public class enpkgUpdateRequest : GaltalixNet_Packet
    {
        /// <summary>
        /// 设备更新请求
        /// </summary>
        /// <param name="address">发送者地址</param>
        /// <param name="update_mode">更新模式</param>
        /// <param name="target_device_type">目标设备类型</param>
        /// <param name="target_address">目标设备地址</param>
        public enpkgUpdateRequest(byte address, _DXDCNET_UPDATE_MODE update_mode, _DXDCNET_DEVICE_TYPE target_device_type, byte target_address) : base(8)
        {
            // Byte 5 packs the mode into bits 4 to 7 and the type into bits 0 to 3. The mode is set before the type so that each setter keeps the other's bits.
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            Device_Address = address;
            Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_UPDATE_REQUEST;
            Update_Mode = update_mode;
            Target_Device_Type = target_device_type;
            Target_Address = target_address;
            VerifyData();
        }

        public enpkgUpdateRequest() : base(8) { }

        /// <summary>
        /// 更新模式
        /// </summary>
        public _DXDCNET_UPDATE_MODE Update_Mode { get { return (_DXDCNET_UPDATE_MODE)((Data[5] & 0xF0) >> 4); } set { Data[5] = (byte)((((byte)value) << 4) | (Data[5] & 0x0F)); } }
        /// <summary>
        /// 目标设备类型
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0x0F); }
            set { Data[5] = (byte)(((byte)value) | (Data[5] & 0XF0)); }
        }
        /// <summary>
        /// 目标设备地址
        /// </summary>
        public byte Target_Address
        {
            get { return Data[6]; }
            set { Data[6] = value; }
        }
    }
}
