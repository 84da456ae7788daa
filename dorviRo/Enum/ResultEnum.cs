namespace dorviRo.Enum
{
    /// <summary>
    /// 结果枚举类型
    /// </summary>
    public enum ResultEnum : int
    {
        /// <summary>
        /// 空
        /// </summary>
        None = 0,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 2,
    }
}
