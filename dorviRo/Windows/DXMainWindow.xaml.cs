/*
 * Main window that takes its view model through the constructor and makes it the DataContext
 * inherited by every binding in the window.
 */
using dorviRo.ViewModels;
using System.Windows;

namespace dorviRo.Windows
{
    /// <summary>
    /// 依赖注入方式的主窗口（App.RunApplicationWithAutoBinding），菜单绑定 DXMainViewModel 的命令
    /// </summary>
    public partial class DXMainWindow : Window
    {
        public DXMainWindow(DXMainViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
