/*
 * Operator codes where 0 to 5 are comparisons and 16 to 24 are arithmetic and bitwise operations;
 * no member uses 6 to 15.
 */
namespace DorteLor._80XX
{
    public enum DECODER_OPERATOR_TYPE
    {
        OPERATOR_TYPE_EQUAL = 0,
        OPERATOR_TYPE_NOTEQUAL = 1,
        OPERATOR_TYPE_GREATER_THAN = 2,
        OPERATOR_TYPE_GREATER_OR_EQUAL_THAN = 3,
        OPERATOR_TYPE_LESS_THAN = 4,
        OPERATOR_TYPE_LESS_OR_EQUAL_THAN = 5,
        OPERATOR_TYPE_ADD = 16,
        OPERATOR_TYPE_LESS = 17,
        OPERATOR_TYPE_AND = 18,
        OPERATOR_TYPE_OR = 19,
        OPERATOR_TYPE_XOR = 20,
        OPERATOR_TYPE_NOR = 21,
        OPERATOR_TYPE_MULT = 22,
        OPERATOR_TYPE_DIV = 23,
        OPERATOR_TYPE_MOD = 24
    }
}
