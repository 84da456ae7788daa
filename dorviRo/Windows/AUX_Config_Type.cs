/*
 * Groups five internal byte settings for one function into a value type.
 */
namespace dorviRo.Windows
{
    public struct AUX_Config_Type
    {
        internal byte function_mode;
        internal byte function_effect;
        internal byte function_limit;
        internal byte function_and;
        internal byte function_or;
    }
}
