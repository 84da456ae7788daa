/*
 * Maps a view type to its view model type by naming convention. One trailing suffix is cut from
 * the view's type name and "ViewModel" is appended. The result is looked up among the types of the
 * assembly that contains this code.
 */
using System;
using System.Linq;
using System.Reflection;

namespace dorviRo.Helpers
{
    public static class ViewModelLocator
    {
        private static readonly string[] ViewSuffixes = { "Window", "View", "Page", "Control" };
        public static Type GetViewModelType(Type viewType)
        {
            if (viewType == null)
                throw new ArgumentNullException(nameof(viewType));

            // 1. 提取View基础名（去除Window/View/Page/Control后缀）
            string viewModelName = GetViewBaseName(viewType.Name) + "ViewModel";

            // 2. 在当前程序集的ViewModels命名空间中查找ViewModel类型
            Type viewModelType = FindViewModelType(viewModelName);

            if (viewModelType == null)
                throw new InvalidOperationException($"未找到View {viewType.Name} 对应的ViewModel：{viewModelName}");

            return viewModelType;
        }

        /// <summary>
        /// 去除View类型名的无效后缀，获取基础名
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        private static string GetViewBaseName(string viewName)
        {
            // Suffixes are tried in array order, ignoring case, and only the first match is cut.
            // "MainWindow" becomes "Main", "ListControlView" becomes "ListControl", and a name
            // with none of the suffixes is kept whole.
            foreach (var suffix in ViewSuffixes)
            {
                if (viewName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    return viewName.Substring(0, viewName.Length - suffix.Length);
            }
            return viewName;
        }

        /// <summary>
        /// 通过类型查找工具查找ViewModel
        /// </summary>
        /// <param name="viewModelName"></param>
        /// <returns></returns>
        private static Type FindViewModelType(string viewModelName)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            // The type name must match exactly, including case, and the namespace only has to end
            // in "ViewModels" in any case. The first such type in GetTypes order wins, and a null
            // result makes GetViewModelType throw.
            return executingAssembly.GetTypes()
                .FirstOrDefault(t => t.Name == viewModelName &&
                                     t.Namespace != null &&
                                     t.Namespace.EndsWith("ViewModels", StringComparison.OrdinalIgnoreCase));
        }
    }
}
