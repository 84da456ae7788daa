/*
 * Byte codes that select whether the booster outputs DCC or DC.
 */
namespace EvneVia
{
    public enum _DXDCNET_BOOSTER_OUTPUT_MODE : byte
    {
        V_DCC = 0x00,
        V_DC = 0x01,
    }
}
