/*
 * Shows a modal message with a confirm button and an optional cancel button; only the confirm path
 * sets DialogResult to true.
 */
using System.Windows;

namespace dorviRo.Windows
{
    /// <summary>
    /// 提示窗口：显示一条消息和确认按钮；cancelText 不为 null 时另有取消按钮。
    /// ShowDialog 返回 true 表示确认
    /// </summary>
    public partial class DXAlertWindow : Window
    {
        public DXAlertWindow(string message, string okText, string cancelText)
        {
            InitializeComponent();
            MessageTextBlock.Text = message;
            // A null okText falls back to "OK"; an empty string is shown as given.
            OkButton.Content = okText ?? "OK";
            if (cancelText != null)
            {
                CancelButton.Content = cancelText;
                CancelButton.Visibility = Visibility.Visible;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
