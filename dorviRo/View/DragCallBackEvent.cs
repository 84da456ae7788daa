namespace dorviRo.View
{
    /// <summary>
    /// 钩爪移动
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    public delegate void DragCallBackEvent(object data, int index);
}
