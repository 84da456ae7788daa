/*
 * Shows a dialog for choosing one auxiliary output effect as a byte code. The constructor fills
 * the wrap panel with a radio button per accepted code, keeping the code as text in each button's
 * Uid. Window_Loaded checks the button matching the incoming aux_effect, and acceptButton_Click
 * writes the checked button's code back before closing with a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dorviRo.Windows
{
    /// <summary>
    /// Interaction logic for DXAUXOutputEffectWindow.xaml
    /// </summary>
    public partial class DXAUXOutputEffectWindow : Window
    {
        /// <summary>
        /// Holds the code passed in and, after accept, the chosen one; it keeps its old value when
        /// no button is checked.
        /// </summary>
        public byte aux_effect;



        public DXAUXOutputEffectWindow(byte effect)
        {
            InitializeComponent();
            aux_effect = effect;

            // The effects DXAUXConfigWindow names: eight flash effects (bits 3 to 5) at frequencies
            // 0 to 7 (bits 0 to 2), then the lamp effects 120 to 125 and 127 for none. Uid carries
            // the value, as the handlers read it.
            string[] effects = { "线性亮灭（A通道）", "线性亮灭（B通道）", "曲线亮灭（A通道）", "曲线亮灭（B通道）", "警灯（A通道）", "警灯（B通道）", "闪烁效果", "爆闪效果" };
            string[] lamps = { "白炽灯效果", "碘钨灯效果", "汞氙灯效果", "卤素灯效果", "金属卤化物灯效果", "日光灯效果" };
            for (int i = 0; i < 128; i++)
            {
                // For example i = 19 gives effects[2] with frequency 3; codes 64 to 119 and 126
                // give null and get no button.
                string name = i < 64 ? effects[i >> 3] + " 频率：" + (i & 0x07) : i >= 120 && i <= 125 ? lamps[i - 120] : i == 127 ? "无效果" : null;
                if (name != null)
                {
                    wp_aux_effect.Children.Add(new RadioButton { GroupName = "aux_effect", Uid = i.ToString(), Content = name, Width = 210, Margin = new Thickness(2) });
                }
            }
        }

        /// <summary>
        /// Walks the visual tree depth first, yielding each match before its own descendants; a
        /// null root yields nothing. It only reaches elements already in the visual tree, which is
        /// why both handlers run it after the window has loaded.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        //Form Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if(control is RadioButton)
                {
                    ((RadioButton)control).IsChecked = ((RadioButton)control).Uid == aux_effect.ToString() ;
                }

            }
           
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if (control is RadioButton)
                {
                    if (Convert.ToBoolean(((RadioButton)control).IsChecked))
                    {
                        aux_effect = Convert.ToByte(((RadioButton)control).Uid);
                        // All buttons share one group, so at most one is checked and the first
                        // checked one ends the search.
                        break;
                    }


                }

            }

            DialogResult = true;


        }
    }
}
