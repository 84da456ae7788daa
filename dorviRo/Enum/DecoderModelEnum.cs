namespace dorviRo.Enum
{
    /// <summary>
    /// 解码器型号
    /// </summary>
    public enum DecoderModelEnum : ushort
    {
        /// <summary>
        /// DCC5303
        /// </summary>
        DCC5303 = 5303,
        /// <summary>
        /// DCC5315
        /// </summary>
        DCC5315 = 5315,
        /// <summary>
        /// DCC5313
        /// </summary>
        DCC5313 = 5313,
        /// <summary>
        /// DCC5323
        /// </summary>
        DCC5323 = 5323,
        /// <summary>
        /// DCC6003
        /// </summary>
        DCC6003 = 6003,
        /// <summary>
        /// DCC6005
        /// </summary>
        DCC6005 = 6005,
        /// <summary>
        /// DCC6006
        /// </summary>
        DCC6006 = 6006,
        /// <summary>
        /// DCC6008
        /// </summary>
        DCC6008 = 6008,
        /// <summary>
        /// DCC6201
        /// </summary>
        DCC6201 = 6201,
        /// <summary>
        /// DCC8003
        /// </summary>
        DCC8003 = 8003,
        /// <summary>
        /// DCC8004
        /// </summary>
        DCC8004 = 8004,
        /// <summary>
        /// DCC8005
        /// </summary>
        DCC8005 = 8005,
        /// <summary>
        /// DCC8006
        /// </summary>
        DCC8006 = 8006,
        /// <summary>
        /// DCC8008
        /// </summary>
        DCC8008 = 8008
    }
}
