/*
 * Edits one AUX channel's settings in a dialog. The constructor wraps the passed AUX_Config_Type
 * in an AUXConfigModel, which becomes the DataContext on load, and the caller reads the result
 * back through Config after a true DialogResult. do_display rebuilds the name, mode and effect
 * labels from the model and switches between the input and output panels. It runs on load and
 * again after each output mode or effect sub-dialog returns, so the labels follow any accepted
 * change. Accepting copies the event register up-down into the model only in input mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using dorviRo.CV_Views;
using dorviRo.Windows;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXAUXConfigWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DXAUXConfigWindow : Window
    {
        /// <summary>
        /// Holds the edited settings; the sub-dialog handlers and accept write into it, and Config
        /// reads from it.
        /// </summary>
        public AUXConfigModel auxConfig;
        /// <summary>
        /// Channel number used only for the title label; 255 and 254 get letter names in
        /// do_display.
        /// </summary>
        int aux_id;
        public DXAUXConfigWindow(int id, AUX_Config_Type config)
        {
            auxConfig = new AUXConfigModel(config);
            aux_id = id;
            InitializeComponent();
        }

        /// <summary>
        /// Reads from the model, so it reflects edits accepted in this window and its sub-dialogs.
        /// </summary>
        public AUX_Config_Type Config
        {
            get { return auxConfig.get_Config; }
        }


        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // In output mode the up-down value is discarded and the stored register stays as it
            // was.
            if (auxConfig.IOIsChecked)
            {
                auxConfig.InputEventReg = dxn_input_event_num.Value;
            }

            // Setting DialogResult closes the dialog and makes ShowDialog return true to the
            // caller.
            DialogResult = true;
        }

 

        
        private void do_display()
        {
            if (aux_id == 255)
            {
                lb_aux_name.Content = "AUX F";
            }
            else if (aux_id == 254)
            {
                lb_aux_name.Content = "AUX R";
            }
            else
            {
                lb_aux_name.Content = "AUX " + aux_id.ToString();
            }
            // Input mode shows only the input panel and output mode only the output panel;
            // cb_io_F_Click does the same when the box is clicked.
            if (auxConfig.IOIsChecked)
            {
                sv_input.Visibility = Visibility.Visible;
                sv_output.Visibility = Visibility.Collapsed;
            }
            else
            {
                sv_input.Visibility = Visibility.Collapsed;
                sv_output.Visibility = Visibility.Visible;
            }

            string modeText = "输出模式：";
            // A value outside every listed case, such as OutMode 0 or 100, leaves just the prefix.
            if (auxConfig.OutMode > 0 & auxConfig.OutMode <= 68)
            {
                modeText += "响应 Function " + auxConfig.OutMode.ToString();
            }
            else if (auxConfig.OutMode == 127)
            {
                modeText += "响应 Function F(前向灯)";
            }
            else if(auxConfig.OutMode == 126)
            {
                modeText += "响应 Function R(后向灯)";
            }
            else if (auxConfig.OutMode == 117)
            {
                modeText += "电宝控制";
            }
            else if(auxConfig.OutMode == 119)
            {
                modeText += "ACK信号";
            }
            else if(auxConfig.OutMode >= 80 & auxConfig.OutMode <= 95)
            {
                // Registers are numbered from one: OutMode 85 gives 85 % 16 = 5, plus 1 = 6, while
                // 80 gives 1 and 95 gives 16.
                modeText += "响应输出寄存器（" + ((auxConfig.OutMode % 16) + 1).ToString() + "）";
              }
            lb_output_mode.Content = modeText;

            string effectText = "输出效果：";
            // Bit 0x40 selects a named light effect; without it, bits 3 to 5 pick the pattern and
            // bits 0 to 2 the frequency.
            if ((auxConfig.OutEffect & 0x40) > 0)
            {
                // Masking with 0x7F keeps bit 0x40, so only FUNCTION_EFFECT values that include
                // that bit can match; any other value leaves only the prefix.
                switch (auxConfig.OutEffect & 0x7F)
                {
                    case (int)FUNCTION_EFFECT.EFFECT_NO:
                        effectText += "无效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_INCANDESCENT:
                        effectText += "白炽灯效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_LODINE_TUNGSTEN:
                        effectText += "碘钨灯效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_MERCURY:
                        effectText += "汞氙灯效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_HALOGEN:
                        effectText += "卤素灯效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_METAL_HALIDE:
                        effectText += "金属卤化物灯效果";
                        break;
                    case (int)FUNCTION_EFFECT.EFFECT_FLUORESCENT:
                        effectText += "日光灯效果";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // For example, 0x1A has bit 0x40 clear, bits 3 to 5 give 3 and bits 0 to 2 give 2;
                // three bits give 0 to 7, and every one has a case.
                switch((auxConfig.OutEffect & 0x38) >> 3)
                {
                    case 0:
                        effectText += "线性亮灭（A通道）";
                        break;
                    case 1:
                        effectText += "线性亮灭（B通道）";
                        break;
                    case 2:
                        effectText += "曲线亮灭（A通道）";
                        break;
                    case 3:
                        effectText += "曲线亮灭（B通道）";
                        break;
                    case 4:
                        effectText += "警灯（A通道）";
                        break;
                    case 5:
                        effectText += "警灯（B通道）";
                        break;
                    case 6:
                        effectText += "闪烁效果 ";
                        break;
                    case 7:
                        effectText += "爆闪效果 ";
                        break;
                }

                string frequencyText = "频率：";
                // The switch has only a default, so the frequency is printed as its raw number
                // from 0 to 7.
                switch (auxConfig.OutEffect & 0x07)
                {
                    default:
                        frequencyText += (auxConfig.OutEffect & 0x07).ToString();
                        break;
                }
                effectText = effectText + frequencyText;
            }
            lb_auxeffect.Content = effectText;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = auxConfig;
            do_display();
            // The up-down starts on the stored event register, which accepting writes back in
            // input mode.
            dxn_input_event_num.Value = auxConfig.InputEventReg;
        }

        private void cb_io_F_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToBoolean turns a null IsChecked into false, so an indeterminate box shows
            // the output panel.
            if (Convert.ToBoolean(((CheckBox)sender).IsChecked))
            {
                sv_input.Visibility = Visibility.Visible;
                sv_output.Visibility = Visibility.Collapsed;
            }
            else
            {
                sv_input.Visibility = Visibility.Collapsed;
                sv_output.Visibility = Visibility.Visible;
            }
        }

        private void btn_output_mode_Click(object sender, RoutedEventArgs e)
        {
            
            // The sub-dialog gets the current mode, AND and OR values; they are copied back only
            // if it returns true, so cancelling leaves the model unchanged.
            DXAUXOutputModeWindow aow = new DXAUXOutputModeWindow(auxConfig.OutMode,auxConfig.OutAnd,auxConfig.OutOr);
            aow.ShowDialog();
            if (aow.DialogResult == true)
            {
                auxConfig.OutMode = aow.output_mode;
                auxConfig.OutAnd = aow.output_and;
                auxConfig.OutOr = aow.output_or;
            }
            // ShowDialog has already returned here; do_display then refreshes the mode label
            // whether or not anything changed.
            aow.Close();
            do_display();
        }

        private void btn_output_effect_Click(object sender, RoutedEventArgs e)
        {
            DXAUXOutputEffectWindow aow = new DXAUXOutputEffectWindow(auxConfig.OutEffect);
            aow.ShowDialog();
            if (aow.DialogResult == true)
            {
                // Only the effect byte changes; do_display decodes it again into the effect label.
                auxConfig.OutEffect = aow.aux_effect;
            }
            aow.Close();
            do_display();
        }
    }
}
