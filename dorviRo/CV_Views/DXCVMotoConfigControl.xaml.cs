/*
 * Declares a motor-settings view with no logic of its own: reading, writing and reacting to slider
 * changes all run through ICommand dependency properties the host binds, and IsReadWrite is
 * available for the XAML.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace dorviRo.CV_Views
{
    /// <summary>
    /// DXCVMotoConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXCVMotoConfigControl : UserControl
    {
        public DXCVMotoConfigControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Defaults to false. Nothing in the code-behind reads it, so whatever it changes is
        /// decided by the XAML bindings.
        /// </summary>
        public static readonly DependencyProperty IsReadWriteProperty = DependencyProperty.Register(
        "IsReadWrite", typeof(bool), typeof(DXCVMotoConfigControl),
        new PropertyMetadata(false));

        public bool IsReadWrite
        {
            get { return (bool)GetValue(IsReadWriteProperty); }
            set { SetValue(IsReadWriteProperty, value); }
        }

        /// <summary>
        /// Read, write and value-changed commands all default to null, so their behaviour comes
        /// from the host's bindings. The buttons invoke the read and write commands and the
        /// sliders the value-changed one.
        /// </summary>
        public static readonly DependencyProperty ReadCommandProperty = DependencyProperty.Register(
        "ReadCommand", typeof(ICommand), typeof(DXCVMotoConfigControl),
        new PropertyMetadata(null));

        /// <summary>
        /// Bindings and styles go straight to the dependency property, not through this wrapper, so
        /// the accessors must stay limited to GetValue and SetValue.
        /// </summary>
        public ICommand ReadCommand
        {
            get { return (ICommand)GetValue(ReadCommandProperty); }
            set { SetValue(ReadCommandProperty, value); }
        }

        public static readonly DependencyProperty WriteCommandProperty = DependencyProperty.Register(
      "WriteCommand", typeof(ICommand), typeof(DXCVMotoConfigControl),
      new PropertyMetadata(null));

        public ICommand WriteCommand
        {
            get { return (ICommand)GetValue(WriteCommandProperty); }
            set { SetValue(WriteCommandProperty, value); }
        }

        public static readonly DependencyProperty ValueChangedCommandProperty = DependencyProperty.Register(
"ValueChangedCommand", typeof(ICommand), typeof(DXCVMotoConfigControl),
new PropertyMetadata(null));

        public ICommand ValueChangedCommand
        {
            get { return (ICommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }
    }
}
