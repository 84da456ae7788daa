/*
 * Declares a user control's bindable settings: a read/write flag and three command slots that a
 * hosting view can supply through data binding. Each property wraps a registered dependency
 * property, so its value lives in the property system through GetValue and SetValue rather than in
 * a backing field. The flag defaults to false and each command to null until something assigns it.
 */
using System.Windows;
using System.Windows.Input;

namespace dorviRo.newSound
{
    /// <summary>
    /// Interaction logic for DXCVAddressControl.xaml
    /// </summary>
    public partial class DXCVAddressControl
    {

        /// <summary>
        /// Each registration name must match its wrapper property's name, because bindings and
        /// markup resolve the property by that string.
        /// </summary>
        public static readonly DependencyProperty IsReadWriteProperty = DependencyProperty.Register("IsReadWrite", typeof(bool), typeof(DXCVAddressControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ReadCommandProperty = DependencyProperty.Register("ReadCommand", typeof(ICommand), typeof(DXCVAddressControl), new PropertyMetadata(null));
        public static readonly DependencyProperty WriteCommandProperty = DependencyProperty.Register("WriteCommand", typeof(ICommand), typeof(DXCVAddressControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueChangedCommandProperty = DependencyProperty.Register("ValueChangedCommand", typeof(ICommand), typeof(DXCVAddressControl), new PropertyMetadata(null));


        public bool IsReadWrite
        {
            get => (bool)GetValue(IsReadWriteProperty);
            set => SetValue(IsReadWriteProperty, value);
        }

        public ICommand ReadCommand
        {
            get => (ICommand)GetValue(ReadCommandProperty);
            set => SetValue(ReadCommandProperty, value);
        }

        public ICommand WriteCommand
        {
            get => (ICommand)GetValue(WriteCommandProperty);
            set => SetValue(WriteCommandProperty, value);
        }


        public ICommand ValueChangedCommand
        {
            get => (ICommand)GetValue(ValueChangedCommandProperty);
            set => SetValue(ValueChangedCommandProperty, value);
        }


        public DXCVAddressControl()
        {
            // Builds the visual tree declared in the paired markup, so named elements are usable
            // only after this call.
            InitializeComponent();
        }



    }
}
