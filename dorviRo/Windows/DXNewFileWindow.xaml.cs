/*
 * A window bound to a DXNewFileViewModel that is passed in through its constructor, the way App's
 * container resolves it.
 */
using dorviRo.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXNewFileWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXNewFileWindow : Window
    {
        public DXNewFileWindow(DXNewFileViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
