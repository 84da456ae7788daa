using System.Windows;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXCVManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXCVManagerWindow : Window
    {
        /// <summary>
        /// This is a borderless busy window with a fixed size and a spinner ellipse.
        /// </summary>
        public DXCVManagerWindow()
        {
            InitializeComponent();
        }
    }
}
