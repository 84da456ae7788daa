/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.View
{
    /// <summary>
    /// DXSoundSizeView.xaml 的交互逻辑
    /// </summary>
    public partial class DXSoundSizeView : UserControl
    {
        public DXSoundSizeView()
        {
            InitializeComponent();
        }
    }
}
