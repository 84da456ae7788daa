namespace dorviRo.Enum
{
    /// <summary>
    /// 机车类型
    /// </summary>
    public enum EngineTypeEnum : byte
    {
        /// <summary>
        /// 蒸汽机车
        /// </summary>
        Steam = 0,
        /// <summary>
        /// 内燃机车
        /// </summary>
        Diesel = 1,
        /// <summary>
        /// 电力机车
        /// </summary>
        Electric = 1,
        /// <summary>
        /// 其他
        /// </summary>
        Other = 9,
    }
}
