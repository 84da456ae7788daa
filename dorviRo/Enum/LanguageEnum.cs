namespace dorviRo.Enum
{

    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageEnum : short
    {
        /// <summary>
        /// 简体中文
        /// </summary>
        SimplifiedChinese = 0,
        /// <summary>
        /// 繁体中文
        /// </summary>
        TraditionalChinese = 1,
        /// <summary>
        /// 英文
        /// </summary>
        English = 2,
    }
}
