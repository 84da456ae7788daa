/*
 * Names eight instruction kinds, numbered 0 to 7 in declaration order and stored as a byte.
 */
namespace TelvoRa
{
    public enum DCC_INSTRUCTION : byte
    {
        I_DECODER_CONSIST_CONTROL,
        I_ADVANCE_OPERATION,
        I_SPEED_REVERSE,
        I_SPEED_FORWARD,
        I_FUNCTION_GROUP1,
        I_FUNCTION_GROUP2,
        I_FUTURE_EXPANSION,
        I_CONFIGURATION_VARIABLE
    }
}
