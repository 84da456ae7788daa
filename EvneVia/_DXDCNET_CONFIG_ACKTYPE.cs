/*
 * Integer kinds of configuration acknowledgement: progress, result, network check and heartbeat.
 */
namespace EvneVia
{
    public enum _DXDCNET_CONFIG_ACKTYPE
    {
        PROCESS = 0,
        RESULT = 1,
        NETCHECK = 14,
        HBEAT = 15,
    }
}
