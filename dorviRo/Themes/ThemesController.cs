/*
 * Swaps the application's theme by replacing merged dictionary 0 with a pack URI built from the
 * enum name. For example, a value named Dark loads /Themes/ColourDictionaries/Dark.xaml. Index 0
 * must already exist, or the assignment throws.
 */
using System;
using System.Windows;

namespace dorviRo.Themes
{
    /// <summary>
    /// 切换主题：主题字典固定在 App.xaml 合并字典的第 0 项，语言字典在第 3 项
    /// </summary>
    public static class ThemesController
    {
        private const int ThemeDictionaryIndex = 0;

        /// <summary>
        /// 用 Themes/ColourDictionaries/ 下与枚举同名的字典替换当前主题
        /// </summary>
        public static void SetTheme(ThemeType theme)
        {
            ResourceDictionary themeDictionary = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Themes/ColourDictionaries/" + theme.ToString() + ".xaml", UriKind.Absolute)
            };
            Application.Current.Resources.MergedDictionaries[ThemeDictionaryIndex] = themeDictionary;
        }
    }
}
