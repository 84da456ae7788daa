namespace dorviRo.View
{
    /// <summary>
    /// 回调事件
    /// </summary>
    /// <param name="data"></param>
    public delegate void CallBackEvent(object data,string msg);
    /// <summary>
    /// 回调事件
    /// </summary>
    /// <param name="result"></param>
    public delegate void CallBackEventHandler(object sender, bool result, object data,string msg);
    /// <summary>
    /// 回调事件
    /// </summary>
    /// <param name="boolValue">TRUE:更改了文件；FALSE：无文件改变</param>
    public delegate void BoolCallBackEvent(bool boolValue);
}
