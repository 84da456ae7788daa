namespace dorviRo.Themes
{
    /// <summary>
    /// There are no explicit values, so members are numbered 0 to 5 in order. Reordering changes
    /// each member's number.
    /// </summary>
    public enum ThemeType
    {
        /// <summary>
        /// 透明主题
        /// </summary>
        SoftDark,

        /// <summary>
        /// 红色主题
        /// </summary>
        RedBlackTheme,
        /// <summary>
        /// 深暗色
        /// </summary>
        DeepDark,
        /// <summary>
        /// 灰色主题
        /// </summary>
        GreyTheme,
        /// <summary>
        /// 深灰主题
        /// </summary>
        DarkGreyTheme,
        /// <summary>
        /// 浅色主题
        /// </summary>
        LightTheme

    }
}
