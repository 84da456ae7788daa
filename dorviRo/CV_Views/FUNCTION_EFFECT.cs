/*
 * Fixed numeric codes for flash, output-register and effect modes, grouped into separate value
 * ranges.
 */
namespace dorviRo.CV_Views
{
    /// <summary>
    /// 功能输出效果
    /// </summary>
    public enum FUNCTION_EFFECT : int
    {
        /// <summary>
        /// Values are fixed codes, not a running sequence. All fit in one byte (0–127).
        /// </summary>
        LINEAR_FLASH_A = 0,
        /// <summary>
        /// Flash codes step by 8 from 0 to 40, then INTERVAL_FLASH and STRONG_FLASH take 48 and 49.
        /// </summary>
        LINEAR_FLASH_B = 8,
        CURVE_FLASH_A = 16,
        CURVE_FLASH_B = 24,
        POLICE_FLASH_A = 32,
        POLICE_FLASH_B = 40,
        INTERVAL_FLASH = 48,
        STRONG_FLASH = 49,
        /// <summary>
        /// OUTPUT_REG_n is 63 + n, so OUTPUT_REG_5 is 68 and OUTPUT_REG_16 is 79.
        /// </summary>
        OUTPUT_REG_1 = 64,
        OUTPUT_REG_2 = 65,
        OUTPUT_REG_3 = 66,
        OUTPUT_REG_4 = 67,
        OUTPUT_REG_5 = 68,
        OUTPUT_REG_6 = 69,
        OUTPUT_REG_7 = 70,
        OUTPUT_REG_8 = 71,
        OUTPUT_REG_9 = 72,
        OUTPUT_REG_10 = 73,
        OUTPUT_REG_11 = 74,
        OUTPUT_REG_12 = 75,
        OUTPUT_REG_13 = 76,
        OUTPUT_REG_14 = 77,
        OUTPUT_REG_15 = 78,
        OUTPUT_REG_16 = 79,
        /// <summary>
        /// Effects run 120 to 125, then EFFECT_NO at 127; 126 has no member.
        /// </summary>
        EFFECT_INCANDESCENT = 120,
        EFFECT_LODINE_TUNGSTEN = 121,
        EFFECT_MERCURY = 122,
        EFFECT_HALOGEN = 123,
        EFFECT_METAL_HALIDE = 124,
        EFFECT_FLUORESCENT = 125,
        EFFECT_NO = 127,
    }
}
