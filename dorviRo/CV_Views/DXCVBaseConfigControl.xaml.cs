/*
 * Declares a base-settings view whose reading, writing and reaction to edits all go through
 * ICommand dependency properties supplied by the host. The only logic of its own passes the
 * changed element's Tag to ValueChangedCommand.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dorviRo.CV_Views
{
    /// <summary>
    /// DXCVBaseConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXCVBaseConfigControl : UserControl
    {
        public DXCVBaseConfigControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Defaults to false. The code-behind never reads it, so any effect comes from what the
        /// XAML binds to it.
        /// </summary>
        public static readonly DependencyProperty IsReadWriteProperty = DependencyProperty.Register(
    "IsReadWrite", typeof(bool), typeof(DXCVBaseConfigControl),
    new PropertyMetadata(false));

        public bool IsReadWrite
        {
            get { return (bool)GetValue(IsReadWriteProperty); }
            set { SetValue(IsReadWriteProperty, value); }
        }

        /// <summary>
        /// The three commands default to null, so their behaviour comes from whatever the host
        /// binds. The buttons invoke the read and write commands, Value_Changed the other.
        /// </summary>
        public static readonly DependencyProperty ValueChangedCommandProperty = DependencyProperty.Register(
    "ValueChangedCommand", typeof(ICommand), typeof(DXCVBaseConfigControl),
    new PropertyMetadata(null));

        /// <summary>
        /// WPF bindings and styles set the dependency property directly, bypassing these CLR
        /// wrappers, so any logic added to the accessors would not run for them.
        /// </summary>
        public ICommand ValueChangedCommand
        {
            get { return (ICommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty ReadCommandProperty = DependencyProperty.Register(
"ReadCommand", typeof(ICommand), typeof(DXCVBaseConfigControl),
new PropertyMetadata(null));

        public ICommand ReadCommand
        {
            get { return (ICommand)GetValue(ReadCommandProperty); }
            set { SetValue(ReadCommandProperty, value); }
        }

        public static readonly DependencyProperty WriteCommandProperty = DependencyProperty.Register(
  "WriteCommand", typeof(ICommand), typeof(DXCVBaseConfigControl),
  new PropertyMetadata(null));

        public ICommand WriteCommand
        {
            get { return (ICommand)GetValue(WriteCommandProperty); }
            set { SetValue(WriteCommandProperty, value); }
        }

        /// <summary>
        /// 滑块或单选按钮改变时，把它 Tag 中的 CV 项交给 ValueChangedCommand
        /// </summary>
        private void Value_Changed(object sender, RoutedEventArgs e)
        {
            // Nothing happens while the command is unbound, and CanExecute is not consulted. The
            // sender must be a FrameworkElement or the cast throws.
            ValueChangedCommand?.Execute(((FrameworkElement)sender).Tag);
        }
    }
}
