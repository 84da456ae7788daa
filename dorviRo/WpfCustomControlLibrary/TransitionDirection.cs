/*
 * Five arrow directions; TopLeftToBottomRight is the only diagonal one.
 */
namespace WpfCustomControlLibrary
{
    /// <summary>
    /// 过渡箭头的方向
    /// </summary>
    public enum TransitionDirection
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop,
        TopLeftToBottomRight
    }
}
