namespace DorteLor
{
    /// <summary>
    /// 53xx 内建随机 CV 值表: 下标 i 为 CV i+1, 写入解码器设置的 1280+i.
    /// 只有工程文件中写明的值 (CV1 短地址 3), 其余为 0.
    /// </summary>
    public static class DecoderCV
    {
        private static byte[] Random_53xx_CV()
        {
            byte[] cv = new byte[256];
            cv[0] = 3;
            return cv;
        }

        public static byte[] Random_5303_CV()
        {
            return Random_53xx_CV();
        }

        public static byte[] Random_5313_CV()
        {
            return Random_53xx_CV();
        }

        public static byte[] Random_5315_CV()
        {
            return Random_53xx_CV();
        }

        public static byte[] Random_5323_CV()
        {
            return Random_53xx_CV();
        }
    }
}
