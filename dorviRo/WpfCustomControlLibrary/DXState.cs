/*
 * Gives the state node its own default style key and an 80 by 80 default size through metadata, so
 * an unset Width or Height already reads 80.
 */
using System.Windows;

namespace WpfCustomControlLibrary
{
    /// <summary>
    /// 状态节点，默认 80×80，样式见 Themes/Generic.xaml
    /// </summary>
    public class DXState : CustomControl
    {
        static DXState()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DXState), new FrameworkPropertyMetadata(typeof(DXState)));
            // 调用方在加入画布前就读取 Width/Height 计算位置，所以默认大小放在属性元数据里
            WidthProperty.OverrideMetadata(typeof(DXState), new FrameworkPropertyMetadata(80.0));
            HeightProperty.OverrideMetadata(typeof(DXState), new FrameworkPropertyMetadata(80.0));
        }
    }
}
