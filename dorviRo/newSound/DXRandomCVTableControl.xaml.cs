/*
 * Shows the random CV table by pointing RandomList's DataContext at the shared
 * Sound.dataSet.RandomCV, so its bindings read from that object.
 */
using DorteLor;
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXRandomCVTableControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXRandomCVTableControl : System.Windows.Controls.UserControl
    {
        public DXRandomCVTableControl()
        {
            InitializeComponent();
            this.RandomList.DataContext = Sound.dataSet.RandomCV;
        }
    }
}
