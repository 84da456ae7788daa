/*
 * Builds or reads a device's MAC address reply: byte 5 holds the address type and bytes 6 to 11
 * hold the six MAC bytes in reverse order.
 */
namespace EvneVia
{
    //设备回复MAC地址报文(10)
    public class enpkgMacAddress : GaltalixNet_Packet
    {
        public enpkgMacAddress(byte address, _DXDCNET_MAC_ADDRESS_TYPE address_type)
            : base(13)
        {
            this.Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            this.Device_Address = address;
            this.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_MAC_ADDRESS;
            this.Address_Type = address_type;

            this.VerifyData();
        }

        public enpkgMacAddress()
            : base(13)
        { }

        public enpkgMacAddress(GaltalixNet_Packet packet)
            : base(packet)
        { }


        public _DXDCNET_MAC_ADDRESS_TYPE Address_Type
        {
            set { Data[5] = (byte)value; }
            get { return (_DXDCNET_MAC_ADDRESS_TYPE)Data[5]; }
        }

        public byte[] MAC
        {
            get
            { 
                // Byte 6 ends up last and byte 11 first. Example: bytes 6 to 11 holding 0x01 to
                // 0x06 give the array 06 05 04 03 02 01, and a new array is built on each read.
                byte[] address = new byte[6] { 0, 0, 0, 0, 0, Data[6] };
                address[4] = Data[7];
                address[3] = Data[8];
                address[2] = Data[9];
                address[1] = Data[10];
                address[0] = Data[11];

                return address;
            }
        }

    }
}
