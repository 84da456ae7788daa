/*
 * Byte codes for loco direction, where 0 is reverse and 1 is forward, with long-named aliases.
 */
namespace EvneVia
{
    public enum _DXDCNET_LOCO_DIRECTION : byte
    {
        T_LOCO_DIRECTION_R = 0x00,
        T_LOCO_DIRECTION_F = 0x01,
        DXDCNET_LOCO_DIRECTION_REVERSE = T_LOCO_DIRECTION_R,
        DXDCNET_LOCO_DIRECTION_FORWARD = T_LOCO_DIRECTION_F,
    }
}
