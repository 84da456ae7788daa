/*
 * Converts in both directions by casting to bool and negating. Binding back from the second button
 * therefore writes the opposite value to the source, and a value that is not a bool throws on the
 * cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace dorviRo.Common
{
    /// <summary>
    /// 布尔值取反：一对单选按钮中的“关”绑定与“开”相同的值
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
