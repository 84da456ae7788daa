/*
 * Gives view models a resource text lookup on top of DXBaseModel. A missing key, or a resource
 * that is not a string, yields the key itself.
 */
using DorteLor.Model;
using System.Windows;

namespace dorviRo.Utilities
{
    /// <summary>
    /// 视图模型基类：属性通知来自 DXBaseModel，另加语言资源查找
    /// </summary>
    public class BaseViewModel : DXBaseModel
    {
        /// <summary>
        /// 按键查找当前语言的文字，找不到时返回键本身
        /// </summary>
        public string FindTextResources(string key)
        {
            return Application.Current.TryFindResource(key) as string ?? key;
        }
    }
}
