using System;
using System.Windows;
using System.Windows.Controls;

using dorviRo.Windows;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXAUXConfigWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DXAUXConfigWindow : Window
    {
        public AUXConfigModel aUX_Config_Type;
        int aux_id;
        /// <summary>
        /// id 255 and 254 are shown as AUX F and AUX R; any other id is shown as its number.
        /// </summary>
        public DXAUXConfigWindow(int id, AUX_Config_Type auxct)
        {
            aUX_Config_Type = new AUXConfigModel(auxct);
            aux_id = id;
            InitializeComponent();
        }

        public AUX_Config_Type Config
        {
            get { return aUX_Config_Type.get_Config; }
        }


        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            if (aUX_Config_Type.IOIsChecked)
            {
                // The event number is copied back only in input mode. In output mode, the up-down
                // value is dropped.
                aUX_Config_Type.InputEventReg = dxn_input_event_num.Value;
            }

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
            if (aUX_Config_Type.IOIsChecked)
            {
                sv_input.Visibility = Visibility.Visible;
                sv_output.Visibility = Visibility.Collapsed;
            }
            else
            {
                sv_input.Visibility = Visibility.Collapsed;
                sv_output.Visibility = Visibility.Visible;
            }

            string strmode = "输出模式：";
            // OutMode values outside the ranges listed below leave only the prefix, with no
            // description.
            if (aUX_Config_Type.OutMode > 0 & aUX_Config_Type.OutMode <= 68)
            {
                strmode += "响应 Function " + aUX_Config_Type.OutMode.ToString();
            }
            else if (aUX_Config_Type.OutMode == 127)
            {
                strmode += "响应 Function F(前向灯)";
            }
            else if(aUX_Config_Type.OutMode == 126)
            {
                strmode += "响应 Function R(后向灯)";
            }
            else if (aUX_Config_Type.OutMode == 117)
            {
                strmode += "电宝控制";
            }
            else if(aUX_Config_Type.OutMode == 119)
            {
                strmode += "ACK信号";
            }
            else if(aUX_Config_Type.OutMode >= 80 & aUX_Config_Type.OutMode <= 95)
            {
                // This covers registers 1 to 16, because 80 is a multiple of 16: 80 % 16 + 1 = 1
                // and 95 % 16 + 1 = 16.
                strmode += "响应输出寄存器（" + ((aUX_Config_Type.OutMode % 16) + 1).ToString() + "）";
              }
            lb_output_mode.Content = strmode;

            string stref = "输出效果：";
            // When bit 0x40 is set, the value is a lamp type. Only 120 to 127 are named; other
            // values show just the prefix.
            if ((aUX_Config_Type.OutEffect & 0x40) > 0)
            {
                switch (aUX_Config_Type.OutEffect & 0x7F)
                {
                    case 127:
                        stref += "无效果";
                        break;
                    case 120:
                        stref += "白炽灯效果";
                        break;
                    case 121:
                        stref += "碘钨灯效果";
                        break;
                    case 122:
                        stref += "汞氙灯效果";
                        break;
                    case 123:
                        stref += "卤素灯效果";
                        break;
                    case 124:
                        stref += "金属卤化物灯效果";
                        break;
                    case 125:
                        stref += "日光灯效果";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Bits 3 to 5 choose one of eight effects, and bits 0 to 2 give the frequency. For
                // example, 0x1A gives (0x18 >> 3) = 3, curve B channel, and frequency 2.
                switch((aUX_Config_Type.OutEffect & 0x38) >> 3)
                {
                    case 0:
                        stref += "线性亮灭（A通道）";
                        break;
                    case 1:
                        stref += "线性亮灭（B通道）";
                        break;
                    case 2:
                        stref += "曲线亮灭（A通道）";
                        break;
                    case 3:
                        stref += "曲线亮灭（B通道）";
                        break;
                    case 4:
                        stref += "警灯（A通道）";
                        break;
                    case 5:
                        stref += "警灯（B通道）";
                        break;
                    case 6:
                        stref += "闪烁效果 ";
                        break;
                    case 7:
                        stref += "爆闪效果 ";
                        break;
                }

                string stredf = "频率：";
                switch (aUX_Config_Type.OutEffect & 0x07)
                {
                    default:
                        stredf += (aUX_Config_Type.OutEffect & 0x07).ToString();
                        break;
                }
                stref = stref + stredf;
            }
            lb_auxeffect.Content = stref;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Bindings such as IOIsChecked only take effect once the DataContext is set.
            // do_display reads the model directly.
            this.DataContext = aUX_Config_Type;
            do_display();
            // The up-down starts on the stored event register, which accepting writes back in
            // input mode.
            dxn_input_event_num.Value = aUX_Config_Type.InputEventReg;
        }

        private void cb_io_F_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked converts to false, so it is treated as output mode.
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
            
            // The child dialog edits copies of the values. The model changes only on accept, but
            // the summary is redrawn either way.
            DXAUXOutputModeWindow aow = new DXAUXOutputModeWindow(aUX_Config_Type.OutMode,aUX_Config_Type.OutAnd,aUX_Config_Type.OutOr);
            aow.ShowDialog();
            if (aow.DialogResult == true)
            {
                aUX_Config_Type.OutMode = aow.output_mode;
                aUX_Config_Type.OutAnd = aow.output_and;
                aUX_Config_Type.OutOr = aow.output_or;
            }
            aow.Close();
            do_display();
        }

        private void btn_output_effect_Click(object sender, RoutedEventArgs e)
        {
            DXAUXOutputEffectWindow aow = new DXAUXOutputEffectWindow(aUX_Config_Type.OutEffect);
            aow.ShowDialog();
            if (aow.DialogResult == true)
            {
                aUX_Config_Type.OutEffect = aow.aux_effect;
            }
            aow.Close();
            do_display();
        }
    }
}
