/*
 * Byte codes for reported power state: DCC, DC, off or offline.
 */
namespace EvneVia
{
    public enum _DXDCNET_POWER_STATUS : byte
    {
        DCC = 0x00,
        DC = 0x01,
        OFF = 0x02,
        OFFLINE = 0x03,
    }
}
