namespace dorviRo.View
{
    /// <summary>
    /// 选中列表项序号回调
    /// </summary>
    /// <param name="index"></param>
    public delegate void ItemIndexCallBackEvent(int index);
}
