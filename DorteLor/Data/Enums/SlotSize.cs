/*
 * Slot sizes, where each member's value equals the size it names.
 */
namespace DorteLor.Data.Enums
{
    public enum SlotSize
    {
        Size16 = 16,
        Size32 = 32,
        Size64 = 64
    }

}
