namespace dorviRo.Utilities
{
    /// <summary>
    /// CV 字节的位操作，位 0 为最低位
    /// </summary>
    public static class ByteExtensions
    {
        /// <summary>
        /// 读取一位
        /// </summary>
        public static bool GetBit(this byte data, byte position)
        {
            return ((data >> position) & 0x01) == 0x01;
        }

        /// <summary>
        /// 设置一位，返回新的字节
        /// </summary>
        public static byte SetBit(this byte data, byte position, bool value)
        {
            return value ? (byte)(data | (1 << position)) : (byte)(data & ~(1 << position));
        }

        /// <summary>
        /// 读取从 start 开始的 length 位，结果右对齐，例如 0b0110_0000.GetBits(5, 2) = 3
        /// </summary>
        public static byte GetBits(this byte data, byte start, byte length)
        {
            return (byte)((data >> start) & ((1 << length) - 1));
        }

        /// <summary>
        /// 把 value 的低 length 位写到从 start 开始的位置，其余位不变
        /// </summary>
        public static byte SetBits(this byte data, byte start, byte length, byte value)
        {
            int mask = ((1 << length) - 1) << start;
            return (byte)((data & ~mask) | ((value << start) & mask));
        }
    }
}
