/*
 * Booster output level codes in three schemes. V1 uses small index codes, while V2 and V3 reuse
 * the same bytes, so several names share one value.
 */
namespace EvneVia
{
    public enum _DXDCNET_BOOSTER_OUTPUT_V : byte
    {
        // V1
        V1_NORMAL = 0x00,
        V1_12 = 0x01,
        V1_16 = 0x02,
        V1_18 = 0x03,
        V1_OFF = 0x07,

        // V2
        V2_NORMAL = 0xA0,
        V2_12 = 0x78,
        V2_16 = 0xA0,
        V2_18 = 0xB4,

        // V3
        V3_N = 0x78,
        V3_HO = 0xA0,
        V3_G = 0xB4,
        V3_OFF = 0x00,

        // 测试台DCC输出电平(与DC测试的电压字节同为0.1V单位)
        DXDCNET_BOOSTER_OUTPUT_V_MAX = V2_18,
        DXDCNET_BOOSTER_OUTPUT_V_MID = V2_16,
    }
}
