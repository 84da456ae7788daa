/*
 * Base content control for the app's views. Its constructor runs an initial animation step, and
 * its Loaded and Unloaded handlers run load and unload animation steps, each a private method of
 * this class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dorviRo.View
{
    public class DXBaseView : ContentControl
    {
        public DXBaseView()
        {
            DoInitAnim();
        }

        private void BaseView_Unloaded(object sender, RoutedEventArgs e)
        {
            DoUnloadAnim();
        }

        private void BaseView_Loaded(object sender, RoutedEventArgs e)
        {
            DoLoadAnim();
        }

        private void DoInitAnim()
        {
        }

        private void DoLoadAnim()
        {
        }

        private void DoUnloadAnim()
        {

        }
    }
}
