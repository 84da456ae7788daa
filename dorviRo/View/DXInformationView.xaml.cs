/*
 * Code-behind for an information panel with a sound-id box and a sound-name box. Each edit is
 * reported through one of two events, and the id box accepts digits only.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXInformationView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DXInformationView : DXBaseView
    {      
        public event CallBackEvent SoundIdChangedEvent;
        public event CallBackEvent SoundNameChangedEvent;
        public DXInformationView()
        {
            InitializeComponent();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that contains a character other than 0-9, so typing "a" is
            // dropped.
            Regex regex = new Regex(@"[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;

            // TabIndex 0 marks the id box. Its text is checked again here because it can change
            // without going through typed input, and any text with a non-digit, or an empty box,
            // is cleared and not reported.
            if (textBox.TabIndex == 0)
            {

                Regex regex = new Regex(@"[^0-9]+");
                e.Handled = regex.IsMatch(textBox.Text);

                if (!e.Handled && textBox.Text.Length > 0)
                {
                    this.SoundIdChangedEvent?.Invoke(textBox.Text, null);
                }
                else
                {
                    textBox.Text = "";
                }
                    
            }
            else
            {
                this.SoundNameChangedEvent?.Invoke(textBox.Text, null);
            }

        }
    }
}
