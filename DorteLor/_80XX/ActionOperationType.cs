/*
 * Operations an action can apply, each stored as the byte code of the matching
 * DECODER_OPERATOR_TYPE member so the two enums convert by casting; Cut takes the LESS code 17 and
 * Bit takes the AND code 18.
 */
namespace DorteLor._80XX
{
    public enum ActionOperationType : byte
    {
        Equal = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_EQUAL,
        Add = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_ADD,
        Cut = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_LESS,
        Bit = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_AND,
        Or = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_OR,
        Xor = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_XOR,
        Nor = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_NOR,
        Mult = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_MULT,
        Div = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_DIV,
        Mod = (byte)DECODER_OPERATOR_TYPE.OPERATOR_TYPE_MOD,
    }
}
