/*
 * Defines the base node control for the state diagram as dependency properties with CLR wrappers,
 * so templates, styles and bindings can read and set its key, label, selection, assigned-file flag
 * and highlight brush. The static constructor turns AllowDrop on for this type and for every
 * subclass that does not override it, such as DXState and DXTransition.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfCustomControlLibrary
{
    /// <summary>
    /// 状态图中的节点基类：Key 标识节点，Text 为显示文字，IsSelected 时用 HighlightBackground 显示，
    /// IsFull 表示已分配声音文件。默认可拖放文件，鼠标按下不做处理，由画布按 e.Source 判断点击项
    /// </summary>
    public class CustomControl : Control
    {
        /// <summary>
        /// Key and Text default to null until code or a binding sets them.
        /// </summary>
        public static readonly DependencyProperty KeyProperty =
            DependencyProperty.Register("Key", typeof(string), typeof(CustomControl), new PropertyMetadata(null));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(CustomControl), new PropertyMetadata(null));
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CustomControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsFullProperty =
            DependencyProperty.Register("IsFull", typeof(bool), typeof(CustomControl), new PropertyMetadata(false));
        /// <summary>
        /// This default brush is shared by every instance, which works because Brushes.LightSkyBlue
        /// is frozen.
        /// </summary>
        public static readonly DependencyProperty HighlightBackgroundProperty =
            DependencyProperty.Register("HighlightBackground", typeof(SolidColorBrush), typeof(CustomControl), new PropertyMetadata(Brushes.LightSkyBlue));

        static CustomControl()
        {
            AllowDropProperty.OverrideMetadata(typeof(CustomControl), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// The wrappers only forward to GetValue/SetValue, and bindings and styles bypass them, so
        /// logic added here would not run for those paths.
        /// </summary>
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsFull
        {
            get { return (bool)GetValue(IsFullProperty); }
            set { SetValue(IsFullProperty, value); }
        }

        public SolidColorBrush HighlightBackground
        {
            get { return (SolidColorBrush)GetValue(HighlightBackgroundProperty); }
            set { SetValue(HighlightBackgroundProperty, value); }
        }
    }
}
