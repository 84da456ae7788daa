/*
 * Byte codes for booster DC polarity; FORWARD and REVERSE alias POSITIVE and NEGATIVE.
 */
namespace EvneVia
{
    public enum _DXDCNET_BOOSTER_DC_DIRECTION : byte
    {
        POSITIVE = 0x01,
        NEGATIVE = 0x00,
        DXDCNET_BOOSTER_DC_DIRECTION_FORWARD = POSITIVE,
        DXDCNET_BOOSTER_DC_DIRECTION_REVERSE = NEGATIVE,
    }
}
