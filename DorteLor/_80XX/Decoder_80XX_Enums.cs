/*
 * Declares the numeric codes the decoder code uses for directions, boolean and direction
 * parameters, comparison operators and register identifiers. Two register code sets appear:
 * DECODER_REGISTER_TYPE, which is int-based and adds a block above 0xFF, and RegistType, which is
 * byte-based. Every code RegistType names from 0x01 to 0xAF also names a member of
 * DECODER_REGISTER_TYPE, except 0x37 through 0x3E, so a plain cast converts between them for
 * shared codes. A C# enum accepts any value of its underlying type, so casting a raw number never
 * fails; only a check against the named members shows whether a value is known.
 */
namespace DorteLor._80XX
{
    /// <summary>
    /// Int-based with FORWARD = 1, unlike ParameterDirection, where Forward is 0xffff. Converting
    /// between the two needs an explicit mapping: casting FORWARD gives ParameterDirection value 1,
    /// which matches neither of its members.
    /// </summary>
    public enum Decoder_Direction
    {
        REVERSE = 0,
        FORWARD = 1
    }

    /// <summary>
    /// Stored as a ushort with True holding all sixteen bits set, not 1. Any other nonzero value,
    /// such as 0x0001, casts without error but equals neither member, so comparing against True
    /// treats it as not true and comparing against False treats it as not false.
    /// </summary>
    public enum ParameterBool : ushort
    {
        False = 0x0000,
        True = 0xffff
    }

    /// <summary>
    /// Uses the same 0x0000 and 0xffff pair as ParameterBool, so a raw ushort means the same in
    /// either enum and the two can be cast into each other member for member.
    /// </summary>
    public enum ParameterDirection : ushort
    {
        Reverse = 0x0000,
        Forward = 0xffff
    }

    /// <summary>
    /// The six operator codes run contiguously from 0 to 5 in one byte. A byte of 6 or more still
    /// casts to this type, but no member matches it, so code that switches on the operator reaches
    /// only its default branch for such a byte.
    /// </summary>
    public enum JudgmentOperationType : byte
    {
        Equal = 0,
        NotEqual = 1,
        More = 2,
        MoreOrEqual = 3,
        Less = 4,
        LessOrEqual = 5
    }

    /// <summary>
    /// The underlying type is the default int, which lets the block from 0x100 onward exist; those
    /// codes have no byte form. In an unchecked context, narrowing one of them to byte keeps only
    /// the low eight bits, so 0x100 becomes 0, equal to REGISTER_TYPE_FALSE, and 0x105 becomes 5,
    /// equal to REGISTER_TYPE_DIRECTION_VALUE_R. Compare such codes as int instead. Codes 11 to 15,
    /// 20 to 25, 55 to 63 and 84 to 95 are unnamed.
    /// </summary>
    public enum DECODER_REGISTER_TYPE
    {
        REGISTER_TYPE_FALSE = 0,
        /// <summary>
        /// 255 is the highest byte value, and RegistType.Jump uses the same code, so casting Jump
        /// to this enum yields REGISTER_TYPE_TRUE.
        /// </summary>
        REGISTER_TYPE_TRUE = 255,
        /// <summary>
        /// Codes 1 to 10 line up one for one with RegistType under other names: for example, 2 is
        /// ControllerCommandSpeed_R there and 7 is ElectricalLoad_R.
        /// </summary>
        REGISTER_TYPE_FUNCTION_R = 1,
        REGISTER_TYPE_SPEED_TARGET_R = 2,
        REGISTER_TYPE_SPEED_VALUE_R = 3,
        REGISTER_TYPE_DIRECTION_TARGET_R = 4,
        REGISTER_TYPE_DIRECTION_VALUE_R = 5,
        REGISTER_TYPE_DRIVE_ACCELERATION_VALUE_R = 6,
        REGISTER_TYPE_EMF_LOAD_R = 7,
        REGISTER_TYPE_ANALOG_R = 8,
        REGISTER_TYPE_DECODER_ADDRESS_R = 9,
        REGISTER_TYPE_SLOT_VOLUME_R = 10,
        /// <summary>
        /// Timer n has code 15 + n, so timer 1 is 16 (0x10) and timer 4 is 19 (0x13), the same as
        /// RegistType Timer1_RW to Timer4_RW.
        /// </summary>
        REGISTER_TYPE_TIMER1_VALUE_RW = 16,
        REGISTER_TYPE_TIMER2_VALUE_RW = 17,
        REGISTER_TYPE_TIMER3_VALUE_RW = 18,
        REGISTER_TYPE_TIMER4_VALUE_RW = 19,
        /// <summary>
        /// Each hold register at an even code is followed by its value register at the next odd
        /// code: 26/27, 28/29 and 30/31.
        /// </summary>
        REGISTER_TYPE_DIRECTION_HOLD_RW = 26,
        REGISTER_TYPE_DIRECTION_HOLD_VALUE_RW = 27,
        REGISTER_TYPE_SPEED_MAX_RW = 28,
        REGISTER_TYPE_SPEED_MAX_VALUE_RW = 29,
        REGISTER_TYPE_SPEED_HOLD_RW = 30,
        REGISTER_TYPE_SPEED_HOLD_VALUE_RW = 31,
        /// <summary>
        /// User parameter n has code 31 + n, so parameter 1 is 32 (0x20) and parameter 16 is 47
        /// (0x2f); RegistType calls the same codes ExchangeParameter1_RW to ExchangeParameter16_RW.
        /// </summary>
        REGISTER_TYPE_USER_PARAMETERS_1_RW = 32,
        REGISTER_TYPE_USER_PARAMETERS_2_RW = 33,
        REGISTER_TYPE_USER_PARAMETERS_3_RW = 34,
        REGISTER_TYPE_USER_PARAMETERS_4_RW = 35,
        REGISTER_TYPE_USER_PARAMETERS_5_RW = 36,
        REGISTER_TYPE_USER_PARAMETERS_6_RW = 37,
        REGISTER_TYPE_USER_PARAMETERS_7_RW = 38,
        REGISTER_TYPE_USER_PARAMETERS_8_RW = 39,
        REGISTER_TYPE_USER_PARAMETERS_9_RW = 40,
        REGISTER_TYPE_USER_PARAMETERS_10_RW = 41,
        REGISTER_TYPE_USER_PARAMETERS_11_RW = 42,
        REGISTER_TYPE_USER_PARAMETERS_12_RW = 43,
        REGISTER_TYPE_USER_PARAMETERS_13_RW = 44,
        REGISTER_TYPE_USER_PARAMETERS_14_RW = 45,
        REGISTER_TYPE_USER_PARAMETERS_15_RW = 46,
        REGISTER_TYPE_USER_PARAMETERS_16_RW = 47,
        /// <summary>
        /// Change codes 48 to 50 precede absolute-value codes 51 to 53 in X, Y, Z order. They equal
        /// RegistType XAxleVariation_R (0x30) through ZAxleAbsolute_R (0x35).
        /// </summary>
        REGISTER_TYPE_3D_X_ACCELERATION_CHANGE_R = 48,
        REGISTER_TYPE_3D_Y_ACCELERATION_CHANGE_R = 49,
        REGISTER_TYPE_3D_Z_ACCELERATION_CHANGE_R = 50,
        REGISTER_TYPE_3D_X_ACCELERATION_VALUE_R = 51,
        REGISTER_TYPE_3D_Y_ACCELERATION_VALUE_R = 52,
        REGISTER_TYPE_3D_Z_ACCELERATION_VALUE_R = 53,
        /// <summary>
        /// Code 54 (0x36) equals RegistType.Random_R. The RegistType codes 0x37 to 0x3E that follow
        /// fall in an unnamed gap here.
        /// </summary>
        REGISTER_TYPE_USER_RNG_R = 54,
        /// <summary>
        /// F is 64 and R is 65, then user aux n is 65 + n, so aux 1 is 66 and aux 18 is 83 (0x53),
        /// matching RegistType AUXF_RW through AUX18_RW.
        /// </summary>
        REGISTER_TYPE_USER_AUX_F_RW = 64,
        REGISTER_TYPE_USER_AUX_R_RW = 65,
        REGISTER_TYPE_USER_AUX_1_RW = 66,
        REGISTER_TYPE_USER_AUX_2_RW = 67,
        REGISTER_TYPE_USER_AUX_3_RW = 68,
        REGISTER_TYPE_USER_AUX_4_RW = 69,
        REGISTER_TYPE_USER_AUX_5_RW = 70,
        REGISTER_TYPE_USER_AUX_6_RW = 71,
        REGISTER_TYPE_USER_AUX_7_RW = 72,
        REGISTER_TYPE_USER_AUX_8_RW = 73,
        REGISTER_TYPE_USER_AUX_9_RW = 74,
        REGISTER_TYPE_USER_AUX_10_RW = 75,
        REGISTER_TYPE_USER_AUX_11_RW = 76,
        REGISTER_TYPE_USER_AUX_12_RW = 77,
        REGISTER_TYPE_USER_AUX_13_RW = 78,
        REGISTER_TYPE_USER_AUX_14_RW = 79,
        REGISTER_TYPE_USER_AUX_15_RW = 80,
        REGISTER_TYPE_USER_AUX_16_RW = 81,
        REGISTER_TYPE_USER_AUX_17_RW = 82,
        REGISTER_TYPE_USER_AUX_18_RW = 83,
        /// <summary>
        /// Event n has code 95 + n, so event 1 is 96 (0x60) and event 32 is 127 (0x7f).
        /// </summary>
        REGISTER_TYPE_EVENT_1_RW = 96,
        REGISTER_TYPE_EVENT_2_RW = 97,
        REGISTER_TYPE_EVENT_3_RW = 98,
        REGISTER_TYPE_EVENT_4_RW = 99,
        REGISTER_TYPE_EVENT_5_RW = 100,
        REGISTER_TYPE_EVENT_6_RW = 101,
        REGISTER_TYPE_EVENT_7_RW = 102,
        REGISTER_TYPE_EVENT_8_RW = 103,
        REGISTER_TYPE_EVENT_9_RW = 104,
        REGISTER_TYPE_EVENT_10_RW = 105,
        REGISTER_TYPE_EVENT_11_RW = 106,
        REGISTER_TYPE_EVENT_12_RW = 107,
        REGISTER_TYPE_EVENT_13_RW = 108,
        REGISTER_TYPE_EVENT_14_RW = 109,
        REGISTER_TYPE_EVENT_15_RW = 110,
        REGISTER_TYPE_EVENT_16_RW = 111,
        REGISTER_TYPE_EVENT_17_RW = 112,
        REGISTER_TYPE_EVENT_18_RW = 113,
        REGISTER_TYPE_EVENT_19_RW = 114,
        REGISTER_TYPE_EVENT_20_RW = 115,
        REGISTER_TYPE_EVENT_21_RW = 116,
        REGISTER_TYPE_EVENT_22_RW = 117,
        REGISTER_TYPE_EVENT_23_RW = 118,
        REGISTER_TYPE_EVENT_24_RW = 119,
        REGISTER_TYPE_EVENT_25_RW = 120,
        REGISTER_TYPE_EVENT_26_RW = 121,
        REGISTER_TYPE_EVENT_27_RW = 122,
        REGISTER_TYPE_EVENT_28_RW = 123,
        REGISTER_TYPE_EVENT_29_RW = 124,
        REGISTER_TYPE_EVENT_30_RW = 125,
        REGISTER_TYPE_EVENT_31_RW = 126,
        REGISTER_TYPE_EVENT_32_RW = 127,
        /// <summary>
        /// CV n has code 127 + n, so CV 1 is 128 (0x80) and CV 32 is 159 (0x9f); these and the aux
        /// inputs fill the upper half of the byte range apart from 176 to 254.
        /// </summary>
        REGISTER_TYPE_CV_1_R = 128,
        REGISTER_TYPE_CV_2_R = 129,
        REGISTER_TYPE_CV_3_R = 130,
        REGISTER_TYPE_CV_4_R = 131,
        REGISTER_TYPE_CV_5_R = 132,
        REGISTER_TYPE_CV_6_R = 133,
        REGISTER_TYPE_CV_7_R = 134,
        REGISTER_TYPE_CV_8_R = 135,
        REGISTER_TYPE_CV_9_R = 136,
        REGISTER_TYPE_CV_10_R = 137,
        REGISTER_TYPE_CV_11_R = 138,
        REGISTER_TYPE_CV_12_R = 139,
        REGISTER_TYPE_CV_13_R = 140,
        REGISTER_TYPE_CV_14_R = 141,
        REGISTER_TYPE_CV_15_R = 142,
        REGISTER_TYPE_CV_16_R = 143,
        REGISTER_TYPE_CV_17_R = 144,
        REGISTER_TYPE_CV_18_R = 145,
        REGISTER_TYPE_CV_19_R = 146,
        REGISTER_TYPE_CV_20_R = 147,
        REGISTER_TYPE_CV_21_R = 148,
        REGISTER_TYPE_CV_22_R = 149,
        REGISTER_TYPE_CV_23_R = 150,
        REGISTER_TYPE_CV_24_R = 151,
        REGISTER_TYPE_CV_25_R = 152,
        REGISTER_TYPE_CV_26_R = 153,
        REGISTER_TYPE_CV_27_R = 154,
        REGISTER_TYPE_CV_28_R = 155,
        REGISTER_TYPE_CV_29_R = 156,
        REGISTER_TYPE_CV_30_R = 157,
        REGISTER_TYPE_CV_31_R = 158,
        REGISTER_TYPE_CV_32_R = 159,
        /// <summary>
        /// Aux input n has code 159 + n, so input 1 is 160 (0xa0) and input 16 is 175 (0xaf).
        /// </summary>
        REGISTER_TYPE_AUX_INPUT_1_R = 160,
        REGISTER_TYPE_AUX_INPUT_2_R = 161,
        REGISTER_TYPE_AUX_INPUT_3_R = 162,
        REGISTER_TYPE_AUX_INPUT_4_R = 163,
        REGISTER_TYPE_AUX_INPUT_5_R = 164,
        REGISTER_TYPE_AUX_INPUT_6_R = 165,
        REGISTER_TYPE_AUX_INPUT_7_R = 166,
        REGISTER_TYPE_AUX_INPUT_8_R = 167,
        REGISTER_TYPE_AUX_INPUT_9_R = 168,
        REGISTER_TYPE_AUX_INPUT_10_R = 169,
        REGISTER_TYPE_AUX_INPUT_11_R = 170,
        REGISTER_TYPE_AUX_INPUT_12_R = 171,
        REGISTER_TYPE_AUX_INPUT_13_R = 172,
        REGISTER_TYPE_AUX_INPUT_14_R = 173,
        REGISTER_TYPE_AUX_INPUT_15_R = 174,
        REGISTER_TYPE_AUX_INPUT_16_R = 175,
        /// <summary>
        /// Named by the retained cases of Sound_Judgment.get_Judgment, which answer false for them
        /// as for an unknown code. No byte code for them is known, so they sit above the byte that
        /// Register_Type stores: they never match a stored register and take no code from the
        /// others.
        /// </summary>
        REGISTER_TYPE_AUX_1_R = 0x100,
        REGISTER_TYPE_AUX_2_R = 0x101,
        REGISTER_TYPE_AUX_3_R = 0x102,
        REGISTER_TYPE_AUX_4_R = 0x103,
        REGISTER_TYPE_AUX_5_R = 0x104,
        /// <summary>
        /// From here the codes run contiguously through 0x12F, all above one byte.
        /// </summary>
        REGISTER_TYPE_MIXER_VARIABLE_1_RW = 0x105,
        REGISTER_TYPE_MIXER_VARIABLE_2_RW = 0x106,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_1_RW = 0x107,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_2_RW = 0x108,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_3_RW = 0x109,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_4_RW = 0x10A,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_5_RW = 0x10B,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER1_RW = 0x10C,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER2_RW = 0x10D,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER3_RW = 0x10E,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER4_RW = 0x10F,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_1_RW = 0x110,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_2_RW = 0x111,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_3_RW = 0x112,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_4_RW = 0x113,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_5_RW = 0x114,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_6_RW = 0x115,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_7_RW = 0x116,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_8_RW = 0x117,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_ACCEL_1_RW = 0x118,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_ACCEL_2_RW = 0x119,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DRIVE_1_RW = 0x11A,
        REGISTER_TYPE_MIXER_VARIABLE_AUX_DRIVE_2_RW = 0x11B,
        /// <summary>
        /// These twenty codes keep the order of USER_AUX_F_RW through USER_AUX_18_RW, shifted up by
        /// 220 (0xDC): for example, 64 + 220 = 284 = 0x11C and 83 + 220 = 303 = 0x12F.
        /// </summary>
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_F_RW = 0x11C,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_R_RW = 0x11D,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_1_RW = 0x11E,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_2_RW = 0x11F,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_3_RW = 0x120,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_4_RW = 0x121,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_5_RW = 0x122,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_6_RW = 0x123,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_7_RW = 0x124,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_8_RW = 0x125,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_9_RW = 0x126,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_10_RW = 0x127,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_11_RW = 0x128,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_12_RW = 0x129,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_13_RW = 0x12A,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_14_RW = 0x12B,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_15_RW = 0x12C,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_16_RW = 0x12D,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_17_RW = 0x12E,
        REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_18_RW = 0x12F
    }

    /// <summary>
    /// Byte-based, and members are listed out of numeric order, so position in the declaration says
    /// nothing about code order. Enum.GetValues returns members sorted by their unsigned value, not
    /// in the order written here.
    /// </summary>
    public enum RegistType : byte
    {
        /// <summary>
        /// 0xff is the largest code and the same number as
        /// DECODER_REGISTER_TYPE.REGISTER_TYPE_TRUE.
        /// </summary>
        Jump = 0xff,
        UserF_R = 0x01,
        AnalogType_R = 0x08,
        AUXInput1_R = 0xa0,
        AUXInput2_R = 0xa1,
        AUXInput3_R = 0xa2,
        AUXInput4_R = 0xa3,
        AUXInput5_R = 0xa4,
        AUXInput6_R = 0xa5,
        AUXInput7_R = 0xa6,
        AUXInput8_R = 0xa7,
        AUXInput9_R = 0xa8,
        AUXInput10_R = 0xa9,
        AUXInput11_R = 0xaa,
        AUXInput12_R = 0xab,
        AUXInput13_R = 0xac,
        AUXInput14_R = 0xad,
        AUXInput15_R = 0xae,
        AUXInput16_R = 0xaf,
        /// <summary>
        /// Codes 0x02 to 0x07 are listed here in the order 4, 5, 2, 3, 6, 7; their numbers, not
        /// their order, match DECODER_REGISTER_TYPE codes 2 to 7.
        /// </summary>
        CommandDirection_R = 0x04,
        CurrentDirection_R = 0x05,
        ControllerCommandSpeed_R = 0x02,
        CurrentSpeed_R = 0x03,
        AccelerationDeceleration_R = 0x06,
        ElectricalLoad_R = 0x07,
        Decoder_Address = 0x09,
        Slot_Volume = 0x0a,
        XAxleVariation_R = 0x30,
        YAxleVariation_R = 0x31,
        ZAxleVariation_R = 0x32,
        XAxleAbsolute_R = 0x33,
        YAxleAbsolute_R = 0x34,
        ZAxleAbsolute_R = 0x35,
        Random_R = 0x36,
        /// <summary>
        /// The eight codes 0x37 to 0x3E (55 to 62) are named only in this enum; cast to
        /// DECODER_REGISTER_TYPE, they match no member.
        /// </summary>
        AutoBrake_Slow_Right_R = 0x37,
        AutoBrake_Slow_Left_R = 0x38,
        AutoBrake_Stop_Right_R = 0x39,
        AutoBrake_Stop_Left_R = 0x3A,
        AutoBrake_Stopped_Right_R = 0x3B,
        AutoBrake_Stopped_Left_R = 0x3C,
        AutoReverse_Right_R = 0x3D,
        AutoReverse_Left_R = 0x3E,
        /// <summary>
        /// CV n is 0x7f + n here, giving the same numbers as the CV codes of DECODER_REGISTER_TYPE.
        /// </summary>
        CV1_R = 0x80,
        CV2_R = 0x81,
        CV3_R = 0x82,
        CV4_R = 0x83,
        CV5_R = 0x84,
        CV6_R = 0x85,
        CV7_R = 0x86,
        CV8_R = 0x87,
        CV9_R = 0x88,
        CV10_R = 0x89,
        CV11_R = 0x8a,
        CV12_R = 0x8b,
        CV13_R = 0x8c,
        CV14_R = 0x8d,
        CV15_R = 0x8e,
        CV16_R = 0x8f,
        CV17_R = 0x90,
        CV18_R = 0x91,
        CV19_R = 0x92,
        CV20_R = 0x93,
        CV21_R = 0x94,
        CV22_R = 0x95,
        CV23_R = 0x96,
        CV24_R = 0x97,
        CV25_R = 0x98,
        CV26_R = 0x99,
        CV27_R = 0x9a,
        CV28_R = 0x9b,
        CV29_R = 0x9c,
        CV30_R = 0x9d,
        CV31_R = 0x9e,
        CV32_R = 0x9f,
        /// <summary>
        /// Event n is 0x5f + n, matching the event codes 96 to 127 of DECODER_REGISTER_TYPE.
        /// </summary>
        EVENT1_RW = 0x60,
        EVENT2_RW = 0x61,
        EVENT3_RW = 0x62,
        EVENT4_RW = 0x63,
        EVENT5_RW = 0x64,
        EVENT6_RW = 0x65,
        EVENT7_RW = 0x66,
        EVENT8_RW = 0x67,
        EVENT9_RW = 0x68,
        EVENT10_RW = 0x69,
        EVENT11_RW = 0x6a,
        EVENT12_RW = 0x6b,
        EVENT13_RW = 0x6c,
        EVENT14_RW = 0x6d,
        EVENT15_RW = 0x6e,
        EVENT16_RW = 0x6f,
        EVENT17_RW = 0x70,
        EVENT18_RW = 0x71,
        EVENT19_RW = 0x72,
        EVENT20_RW = 0x73,
        EVENT21_RW = 0x74,
        EVENT22_RW = 0x75,
        EVENT23_RW = 0x76,
        EVENT24_RW = 0x77,
        EVENT25_RW = 0x78,
        EVENT26_RW = 0x79,
        EVENT27_RW = 0x7a,
        EVENT28_RW = 0x7b,
        EVENT29_RW = 0x7c,
        EVENT30_RW = 0x7d,
        EVENT31_RW = 0x7e,
        EVENT32_RW = 0x7f,
        /// <summary>
        /// The hold codes 0x1a, 0x1c and 0x1e are listed before the timers, and their value codes
        /// 0x1b, 0x1d and 0x1f after them; each value code is its hold code plus one.
        /// </summary>
        DirectionHold_RW = 0x1a,
        SpeedMaxHold_RW = 0x1c,
        SpeedHold_RW = 0x1e,
        Timer1_RW = 0x10,
        Timer2_RW = 0x11,
        Timer3_RW = 0x12,
        Timer4_RW = 0x13,
        DirectionHoldValue_RW = 0x1b,
        SpeedMaxHoldValue_RW = 0x1d,
        SpeedHoldValue_RW = 0x1f,
        /// <summary>
        /// Exchange parameter n is 0x1f + n, the same codes as DECODER_REGISTER_TYPE user
        /// parameters 1 to 16.
        /// </summary>
        ExchangeParameter1_RW = 0x20,
        ExchangeParameter2_RW = 0x21,
        ExchangeParameter3_RW = 0x22,
        ExchangeParameter4_RW = 0x23,
        ExchangeParameter5_RW = 0x24,
        ExchangeParameter6_RW = 0x25,
        ExchangeParameter7_RW = 0x26,
        ExchangeParameter8_RW = 0x27,
        ExchangeParameter9_RW = 0x28,
        ExchangeParameter10_RW = 0x29,
        ExchangeParameter11_RW = 0x2a,
        ExchangeParameter12_RW = 0x2b,
        ExchangeParameter13_RW = 0x2c,
        ExchangeParameter14_RW = 0x2d,
        ExchangeParameter15_RW = 0x2e,
        ExchangeParameter16_RW = 0x2f,
        /// <summary>
        /// AUXF and AUXR take 0x40 and 0x41, then AUX n is 0x41 + n, so AUX18 is 0x53; none of
        /// these reach the 0x100-and-above mixer codes of DECODER_REGISTER_TYPE.
        /// </summary>
        AUXF_RW = 0x40,
        AUXR_RW = 0x41,
        AUX1_RW = 0x42,
        AUX2_RW = 0x43,
        AUX3_RW = 0x44,
        AUX4_RW = 0x45,
        AUX5_RW = 0x46,
        AUX6_RW = 0x47,
        AUX7_RW = 0x48,
        AUX8_RW = 0x49,
        AUX9_RW = 0x4a,
        AUX10_RW = 0x4b,
        AUX11_RW = 0x4c,
        AUX12_RW = 0x4d,
        AUX13_RW = 0x4e,
        AUX14_RW = 0x4f,
        AUX15_RW = 0x50,
        AUX16_RW = 0x51,
        AUX17_RW = 0x52,
        AUX18_RW = 0x53
    }
}
