/*
 * Lets the user pick three auxiliary output sources as byte codes, one each for the mode, AND and
 * OR settings. The constructor puts the same coded radio buttons into three wrap panels, naming
 * each button group after its panel. Window_Loaded checks, per group, the button whose Uid matches
 * that group's field, and acceptButton_Click copies each group's checked code back before closing
 * with a true DialogResult. The caller passes the current codes in and reads output_mode,
 * output_and and output_or afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dorviRo.Windows
{
    /// <summary>
    /// Interaction logic for DXAUXOutputModeWindow.xaml
    /// </summary>
    public partial class DXAUXOutputModeWindow : Window
    {
        /// <summary>
        /// Each field keeps its constructor value if its group has no checked button on accept.
        /// </summary>
        public byte output_mode;
        public byte output_and;
        public byte output_or;



        public DXAUXOutputModeWindow(byte mode, byte and, byte or)
        {
            InitializeComponent();
            output_mode = mode;
            output_and = and;
            output_or = or;

            // The three groups offer the same sources, the ones DXAUXConfigWindow names: Function
            // 1 to 68, F and R lights, power bank, ACK signal and output registers 1 to 16, plus 0
            // for none. Uid carries the value and GroupName the group, as the handlers read them.
            Dictionary<byte, string> sources = new Dictionary<byte, string> { { 0, "无" } };
            // Dictionary.Add throws on a repeated key, so these ranges must stay apart: 1 to 68,
            // 80 to 95 and the four single codes do not overlap.
            for (byte i = 1; i <= 68; i++)
            {
                sources.Add(i, "Function " + i);
            }
            sources.Add(127, "Function F(前向灯)");
            sources.Add(126, "Function R(后向灯)");
            sources.Add(117, "电宝控制");
            sources.Add(119, "ACK信号");
            for (byte i = 80; i <= 95; i++)
            {
                // The label numbers registers from 1: code 80 gives 80 % 16 + 1 = 1 and code 95
                // gives 16.
                sources.Add(i, "输出寄存器（" + (i % 16 + 1) + "）");
            }
            foreach (WrapPanel panel in new[] { wp_aux_mode, wp_aux_and, wp_aux_or })
            {
                foreach (var source in sources)
                {
                    // Substring(3) drops the wp_ prefix, so the groups become aux_mode, aux_and
                    // and aux_or, the exact names both handlers compare against; renaming a panel
                    // breaks that match. A shared GroupName keeps one checked button per group
                    // across the window.
                    panel.Children.Add(new RadioButton { GroupName = panel.Name.Substring(3), Uid = source.Key.ToString(), Content = source.Value, Width = 160, Margin = new Thickness(2) });
                }
            }
        }

        /// <summary>
        /// Same depth-first walk as in the effect window: each match comes before its descendants,
        /// and a null root yields nothing.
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

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // The loop does not stop early, since each of the three groups can hold a checked
            // button.
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if (control is RadioButton)
                {
                    if (Convert.ToBoolean(((RadioButton)control).IsChecked) && ((RadioButton)control).GroupName == "aux_mode")
                    {
                        output_mode = Convert.ToByte(((RadioButton)control).Uid);
                    }

                    if (Convert.ToBoolean(((RadioButton)control).IsChecked) && ((RadioButton)control).GroupName == "aux_and")
                    {
                        output_and = Convert.ToByte(((RadioButton)control).Uid);
                    }

                    if (Convert.ToBoolean(((RadioButton)control).IsChecked) && ((RadioButton)control).GroupName == "aux_or")
                    {
                        output_or = Convert.ToByte(((RadioButton)control).Uid);
                    }
                }

            }

            DialogResult = true;


        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A field whose value has no button, such as 70, leaves its group with nothing
            // checked.
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if (control is RadioButton && ((RadioButton)control).GroupName == "aux_mode")
                {
                    ((RadioButton)control).IsChecked = ((RadioButton)control).Uid == output_mode.ToString();
                }
                if (control is RadioButton && ((RadioButton)control).GroupName == "aux_and")
                {
                    ((RadioButton)control).IsChecked = ((RadioButton)control).Uid == output_and.ToString();
                }
                if (control is RadioButton && ((RadioButton)control).GroupName == "aux_or")
                {
                    ((RadioButton)control).IsChecked = ((RadioButton)control).Uid == output_or.ToString();
                }
            }

        }
    }
}
