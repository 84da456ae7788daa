/*
 * Builds a throttle's request for another device's MAC address: the target's device type goes in
 * the low four bits of byte 5 and its address in byte 6, and VerifyData runs after both are
 * written.
 */
namespace EvneVia
{
    //设备请求MAC地址报文(8)
    public class enpkgMacRequest : GaltalixNet_Packet
    {
        public enpkgMacRequest(byte address, _DXDCNET_DEVICE_TYPE target_type, byte target_address)
            : base(8)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            this.Device_Address = address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_MAC_REQUEST;
            this.Target_Device_Type = target_type;
            this.Target_Address = target_address;

            this.VerifyData();
        }


        public enpkgMacRequest()
            : base(8)
        { }


        public _DXDCNET_DEVICE_TYPE Target_Device_Type
        {
            // The upper four bits of byte 5 are kept and the type is ORed in; the getter reads
            // back only the low four bits.
            set { Data[5] = (byte)((byte)value | (Data[5] & 0xF0)); }
            get { return (_DXDCNET_DEVICE_TYPE)(Data[5] & 0x0F); }
        }

        public byte Target_Address
        {
            set { Data[6] = value; }
            get { return Data[6]; }
        }
    }
}
