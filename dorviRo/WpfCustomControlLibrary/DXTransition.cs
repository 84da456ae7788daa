/*
 * Adds a Direction dependency property to the node base class and points the default style lookup
 * at DXTransition, so its theme template can draw the arrow for each direction.
 */
using System.Windows;

namespace WpfCustomControlLibrary
{
    /// <summary>
    /// 两个状态之间的过渡箭头，按 Direction 绘制，样式见 Themes/Generic.xaml
    /// </summary>
    public class DXTransition : CustomControl
    {
        /// <summary>
        /// Direction defaults to LeftToRight when it is never set.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(TransitionDirection), typeof(DXTransition), new PropertyMetadata(TransitionDirection.LeftToRight));

        static DXTransition()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DXTransition), new FrameworkPropertyMetadata(typeof(DXTransition)));
        }

        public TransitionDirection Direction
        {
            get { return (TransitionDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }
    }
}
