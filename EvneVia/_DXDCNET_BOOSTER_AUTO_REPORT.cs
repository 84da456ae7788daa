/*
 * Byte codes that switch booster automatic reporting on or off, plus long-named aliases.
 */
namespace EvneVia
{
    public enum _DXDCNET_BOOSTER_AUTO_REPORT : byte
    {
        ON = 0x01,
        OFF = 0x00,
        DXDCNET_BOOSTER_AUTO_REPORT_ON = ON,
        DXDCNET_BOOSTER_AUTO_REPORT_OFF = OFF,
    }
}
