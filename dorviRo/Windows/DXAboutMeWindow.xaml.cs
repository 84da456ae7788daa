/*
 * An about dialog that fills its version line when loaded, using the executing assembly's version
 * prefixed by a label from resources; the button closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXAboutMeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXAboutMeWindow : Window
    {
        public DXAboutMeWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // If the "版本" resource is missing, TryFindResource gives null, which concatenates as
            // empty text, so only the version number appears.
            VersionTextBlock.Text = (this.TryFindResource("版本") as string) + version.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
