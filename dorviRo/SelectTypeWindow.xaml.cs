/*
 * Lets the user pick a decoder chip with toggle buttons, plus a sound type and a hardware value,
 * and passes all three to saveClick subscribers when the button with TabIndex 0 is pressed.
 * ChipButton_Click keeps only one chip checked through LastButton, records it in ChipModel and
 * shows or hides the choice boxes. NextButton is enabled only while a chip is checked.
 */
using DorteLor;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace dorviRo
{
    /// <summary>
    /// SelectTypeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTypeWindow : Window
    {
        /// <summary>
        /// Set only when a chip toggle becomes checked, and keeps its last value after that toggle
        /// is unchecked.
        /// </summary>
        private Decoder_Module ChipModel;

        public delegate void SelectTypeWindowSaveHandler(Decoder_Module module,Engine_Type type, byte hardware);
        public event SelectTypeWindowSaveHandler saveClick;

        //上一个按钮类型
        private ToggleButton LastButton;

        public SelectTypeWindow()
        {
            InitializeComponent();
            // Steam is preselected, so the sound type box always has a selection.
            soundTypeBox.ItemsSource = new ObservableCollection<object>
            {
                new {Key="蒸汽",Value=Engine_Type.Steam},
                new {Key="内燃/电力",Value=Engine_Type.Diesel_Electric}
            };
            soundTypeBox.SelectedIndex = 0;

           hardwareBox.ItemsSource =new object[] {
               new {Key="1",Value=1},
               new {Key="2",Value=2},
            };

        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only the button with TabIndex 0 raises saveClick; any other button just closes the
            // window.
            if ((sender as Button).TabIndex == 0)
                saveClick?.Invoke(ChipModel, (Engine_Type)soundTypeBox.SelectedValue, Convert.ToByte(hardwareBox.SelectedValue));

            this.Close();
        }
        private void ChipButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton ch = sender as ToggleButton;
            if (ch.IsChecked.Value)
            {
                // The toggle's TabIndex doubles as its Decoder_Module value, so each button's
                // TabIndex must match its chip.
                ChipModel = (Decoder_Module)ch.TabIndex;
                // Chips valued 5323 or less show the sound type; higher chips hide it and preset
                // hardware to 1 for G8005A, or 2 for any other.
                if ((int)ChipModel <= 5323)
                {
                    soundTypeTextBlock.Visibility = Visibility.Visible;
                    soundTypeBox.Visibility = Visibility.Visible;
                }
                else
                {
                    soundTypeTextBlock.Visibility = Visibility.Hidden;
                    soundTypeBox.Visibility = Visibility.Hidden;

                    if (ChipModel == Decoder_Module.G8005A)
                    {
                        hardwareBox.SelectedValue = 1;
                    }
                    else
                    {
                        hardwareBox.SelectedValue = 2;
                    }
                }

                // Unchecking the previous toggle keeps only one chip checked at a time.
                if (LastButton == null)
                {
                    LastButton = ch;
                }
                else
                {
                    LastButton.IsChecked = false;
                    LastButton = ch;
                }
            }
            else
            {
                // With no chip checked, both choice rows are hidden.
                LastButton = null;
                soundTypeTextBlock.Visibility = Visibility.Hidden;
                soundTypeBox.Visibility = Visibility.Hidden;
                hardWareTextBlock.Visibility = Visibility.Hidden;
                hardwareBox.Visibility = Visibility.Hidden;
            }

            NextButton.IsEnabled = ch.IsChecked.Value;
        }
    }
}
