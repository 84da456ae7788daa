/*
 * Provides a user control with two bindable command slots, ReadCommand and WriteCommand, so the
 * owner can supply the read and write actions; beyond loading its markup it has no logic of its
 * own.
 */
namespace dorviRo.CV_Views
{
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// DXCustomCVReadWriteControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DXCustomCVReadWriteControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the command is null until something sets or binds it.
        /// </summary>
        public static readonly DependencyProperty ReadCommandProperty =
        DependencyProperty.Register("ReadCommand", typeof(ICommand), typeof(DXCustomCVReadWriteControl));
        public static readonly DependencyProperty WriteCommandProperty =
            DependencyProperty.Register("WriteCommand", typeof(ICommand), typeof(DXCustomCVReadWriteControl));

        /// <summary>
        /// WPF bindings set the dependency property directly and skip this wrapper, so logic placed
        /// in the getter or setter would not always run.
        /// </summary>
        public ICommand ReadCommand
        {
            get
            {
                return (ICommand)GetValue(ReadCommandProperty);
            }
            set
            {
                SetValue(ReadCommandProperty, value);
            }
        }
        public ICommand WriteCommand
        {
            get
            {
                return (ICommand)GetValue(WriteCommandProperty);
            }
            set
            {
                SetValue(WriteCommandProperty, value);
            }
        }

        public DXCustomCVReadWriteControl()
        {
            InitializeComponent();
        }
    }
}
