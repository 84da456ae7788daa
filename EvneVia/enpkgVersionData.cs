namespace EvneVia
{
    //	0x0E,   设备类型		地址    硬件版本   软件版本

    /// <summary>
    /// 版本数据包
    /// </summary>
    public class enpkgVersionData : GaltalixNet_Packet
    {
        /// <summary>
        /// Read-only view over a received packet: the hardware version is in byte 5 and the
        /// software version in byte 6.
        /// </summary>
        public enpkgVersionData(GaltalixNet_Packet packet) : base(packet)
        {
            
        }

        /// <summary>
        /// 设备硬件版本 0~255
        /// </summary>
        public byte Hardware_Version { get { return Data[5]; } }
        /// <summary>
        /// 设备软件版本 0~255
        /// </summary>
        public byte SoftWare_Version { get { return Data[6]; } }

    }
}
