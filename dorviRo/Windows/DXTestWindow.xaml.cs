/*
 * A window with no behavior beyond loading its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXTestWindow : Window
    {
        public DXTestWindow()
        {
            InitializeComponent();
        }
    }
}
