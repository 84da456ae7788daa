using System.Collections.Generic;

namespace dorviRo.View
{
    /// <summary>
    /// 音效操作回调事件
    /// </summary>
    /// <param name="nameList"></param>
    /// <param name="countList"></param>
    public delegate void PlayCallBackEvent(IList<string> nameList, IList<int> countList);
}
