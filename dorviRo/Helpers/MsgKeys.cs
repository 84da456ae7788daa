namespace dorviRo.Helpers
{
    /// <summary>
    /// 自定义Message键值
    /// </summary>
    public static class MsgKeys
    {

        #region  通讯层模块

        /// <summary>
        /// NewFile窗口返回（Messenger专用）
        /// </summary>
        public const string NewFile_Return = "NewFile_Return";



        #endregion

    }
}
