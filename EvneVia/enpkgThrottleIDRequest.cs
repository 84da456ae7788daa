/*
 * Builds a throttle's ID request that carries its 12-byte MAC.
 */
namespace EvneVia
{
    /// <summary>
    /// 手持机ID申请包
    /// </summary>
    public class enpkgThrottleIDRequest : GaltalixNet_Packet
    {
        /// <summary>
        /// 手持机发送ID申请包
        /// </summary>
        /// <param name="mac">MAC地址</param>
        public enpkgThrottleIDRequest(byte[] mac) : base(16)
        {
            Device_Type = _DXDCNET_DEVICE_TYPE.T_THROTTLE;
            // Copies mac[0] to mac[11] into bytes 3 to 14, so mac needs at least 12 bytes.
            for (int i = 0; i < 12; i++) { Data[i + 3] = mac[i]; }
            VerifyData();
        }
    }
}
