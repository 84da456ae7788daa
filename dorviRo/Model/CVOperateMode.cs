using System;

namespace dorviRo.Model
{
    /// <summary>
    /// CV操作模式
    /// </summary>
    public enum CVOperateMode : byte
    {
        /// <summary>
        /// 按字节操作
        /// </summary>
        Byte = 0,
        /// <summary>
        /// 按字节多位操作
        /// </summary>
        Bits = 1,
        /// <summary>
        /// 按位操作
        /// </summary>
        Bit = 2,
    }
}
