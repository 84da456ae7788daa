using System.Windows;
using dorviRo.ViewModels;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXCVManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXCVManagerWindow : Window
    {
        /// <summary>
        /// The CV views on the tabs share one DXReadWriteCVViewModel, which reads and writes CVs
        /// through Device.programmer.Device8100; the ellipse shows while an operation runs. With a
        /// .dxsd project open the window starts in local mode: the views show and edit the
        /// project's random CVs, which the XML import and export also use, and the values shown
        /// stay when the check box turns to the device. Without a project it only reads and writes
        /// the device.
        /// </summary>
        public DXCVManagerWindow()
        {
            InitializeComponent();
            ProjectPanel.IsEnabled = Sound.dataSet != null;
            ((DXReadWriteCVViewModel)DataContext).IsReadWrite = Sound.dataSet == null;
        }
    }
}
