/*
 * A WPF user control that drives a DXSoundTestTask and mirrors its decoder register on screen. The
 * constructor creates the task, seeds a fixed set of CVs from Sound.dataSet.RandomCV, and draws
 * the first view. Click, slider and text handlers write straight into the task or its
 * DecoderRegister. When the task raises its testEvent, the control redraws every widget from the
 * register on its own dispatcher thread. It then re-raises the event to its own subscribers.
 * DecoderRegister is the one state shared by all handlers and the view.
 */
using DorteLor._80XX;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXSoundTestControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DXSoundTestControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The task this control owns; it is created once in the constructor and never replaced, so
        /// every handler and do_view work on the same register.
        /// </summary>
        private DXSoundTestTask dtt;

        /// <summary>
        /// Same shape as DXSoundTestTask.soundtestEventHandler, so the task instance can be
        /// forwarded unchanged as sender.
        /// </summary>
        public delegate void soundtestEventHandler(DXSoundTestTask sender, EventArgs e);

        /// <summary>
        /// Raised after each redraw, on the UI thread. Its sender is the inner task, not this
        /// control.
        /// </summary>
        public event soundtestEventHandler testEvent;

        /// <summary>
        /// Registered under the name "Slot_ID" with a default of 0; Slot_ID below reads and writes
        /// through this property.
        /// </summary>
        public static readonly DependencyProperty SlotIDProperty =
        DependencyProperty.Register("Slot_ID", typeof(Int32), typeof(DXSoundTestControl),
            new PropertyMetadata(0));

        public int Slot_ID
        {
            get { return (int)GetValue(SlotIDProperty); }
            set { SetValue(SlotIDProperty, value); }
        }

        /// <summary>
        /// Parses the speed text box on each read. Empty text, non-numeric text or a value past the
        /// Int32 range all fall into the catch and give 0, so callers cannot tell "0" from bad
        /// input.
        /// </summary>
        public int Decoder_Speed
        {
            get
            {
                try
                {

                    return Convert.ToInt32(this.txb_decoder_speed.Text);
                }
                catch
                {
                    return 0;
                }
            }
        }




        public DXSoundTestControl()
        {
            InitializeComponent();

            dtt = new DXSoundTestTask();
            // Subscribed before the register is seeded and before the first do_view, so any event
            // the task raises from here on triggers a redraw.
            dtt.testEvent += new DXSoundTestTask.soundtestEventHandler(Dtt_testEvent);

   
            // Each CV number n is read from RandomCV[n - 1], so CV 2 comes from index 1 and CV 241
            // from index 240. Changing the list means keeping that offset and a RandomCV long
            // enough for index 240. CVs 3, 4, 21–24 and 29 are written here, but do_view has no
            // label for them.
            dtt.DecoderRegister._decoder_cv_2 = Sound.dataSet.RandomCV[1].CV_Value;
            dtt.DecoderRegister._decoder_cv_3 = Sound.dataSet.RandomCV[2].CV_Value;
            dtt.DecoderRegister._decoder_cv_4 = Sound.dataSet.RandomCV[3].CV_Value;
            dtt.DecoderRegister._decoder_cv_5 = Sound.dataSet.RandomCV[4].CV_Value;
            dtt.DecoderRegister._decoder_cv_6 = Sound.dataSet.RandomCV[5].CV_Value;
            dtt.DecoderRegister._decoder_cv_21 = Sound.dataSet.RandomCV[20].CV_Value;
            dtt.DecoderRegister._decoder_cv_22 = Sound.dataSet.RandomCV[21].CV_Value;
            dtt.DecoderRegister._decoder_cv_23 = Sound.dataSet.RandomCV[22].CV_Value;
            dtt.DecoderRegister._decoder_cv_24 = Sound.dataSet.RandomCV[23].CV_Value;
            dtt.DecoderRegister._decoder_cv_29 = Sound.dataSet.RandomCV[28].CV_Value;
            dtt.DecoderRegister._decoder_cv_115 = Sound.dataSet.RandomCV[114].CV_Value;
            dtt.DecoderRegister._decoder_cv_116 = Sound.dataSet.RandomCV[115].CV_Value;
            dtt.DecoderRegister._decoder_cv_117 = Sound.dataSet.RandomCV[116].CV_Value;
            dtt.DecoderRegister._decoder_cv_118 = Sound.dataSet.RandomCV[117].CV_Value;
            dtt.DecoderRegister._decoder_cv_119 = Sound.dataSet.RandomCV[118].CV_Value;
            dtt.DecoderRegister._decoder_cv_120 = Sound.dataSet.RandomCV[119].CV_Value;
            dtt.DecoderRegister._decoder_cv_121 = Sound.dataSet.RandomCV[120].CV_Value;
            dtt.DecoderRegister._decoder_cv_122 = Sound.dataSet.RandomCV[121].CV_Value;
            dtt.DecoderRegister._decoder_cv_234 = Sound.dataSet.RandomCV[233].CV_Value;
            dtt.DecoderRegister._decoder_cv_235 = Sound.dataSet.RandomCV[234].CV_Value;
            dtt.DecoderRegister._decoder_cv_236 = Sound.dataSet.RandomCV[235].CV_Value;
            dtt.DecoderRegister._decoder_cv_237 = Sound.dataSet.RandomCV[236].CV_Value;
            dtt.DecoderRegister._decoder_cv_238 = Sound.dataSet.RandomCV[237].CV_Value;
            dtt.DecoderRegister._decoder_cv_239 = Sound.dataSet.RandomCV[238].CV_Value;
            dtt.DecoderRegister._decoder_cv_240 = Sound.dataSet.RandomCV[239].CV_Value;
            dtt.DecoderRegister._decoder_cv_241 = Sound.dataSet.RandomCV[240].CV_Value;

            // Draws the seeded values at once rather than waiting for the first task event.
            do_view();
        }



        /// <summary>
        /// Copies the register into every label, text box and check box in one pass, then sets the
        /// start button caption from is_Run. It writes WPF controls, so it must run on the
        /// control's dispatcher thread, as the constructor and Dtt_testEvent do.
        /// </summary>
        private void do_view()
        {
            this.lb_cv2.Content = this.dtt.DecoderRegister._decoder_cv_2.ToString();
            this.lb_cv5.Content = this.dtt.DecoderRegister._decoder_cv_5.ToString();
            this.lb_cv6.Content = this.dtt.DecoderRegister._decoder_cv_6.ToString();
            lb_cv115.Content = this.dtt.DecoderRegister._decoder_cv_115.ToString();
            lb_cv116.Content = this.dtt.DecoderRegister._decoder_cv_116.ToString();
            lb_cv117.Content = this.dtt.DecoderRegister._decoder_cv_117.ToString();
            lb_cv118.Content = this.dtt.DecoderRegister._decoder_cv_118.ToString();
            lb_cv119.Content = this.dtt.DecoderRegister._decoder_cv_119.ToString();
            lb_cv120.Content = this.dtt.DecoderRegister._decoder_cv_120.ToString();
            lb_cv121.Content = this.dtt.DecoderRegister._decoder_cv_121.ToString();
            lb_cv122.Content = this.dtt.DecoderRegister._decoder_cv_122.ToString();
            lb_cv234.Content = this.dtt.DecoderRegister._decoder_cv_234.ToString();
            lb_cv235.Content = this.dtt.DecoderRegister._decoder_cv_235.ToString();
            lb_cv236.Content = this.dtt.DecoderRegister._decoder_cv_236.ToString();
            lb_cv237.Content = this.dtt.DecoderRegister._decoder_cv_237.ToString();
            lb_cv238.Content = this.dtt.DecoderRegister._decoder_cv_238.ToString();
            lb_cv239.Content = this.dtt.DecoderRegister._decoder_cv_239.ToString();
            lb_cv240.Content = this.dtt.DecoderRegister._decoder_cv_240.ToString();
            lb_cv241.Content = this.dtt.DecoderRegister._decoder_cv_241.ToString();
            // CVs 300–315 are not seeded by the constructor, so these show whatever the register
            // itself holds.
            this.lb_cv300.Content = this.dtt.DecoderRegister._decoder_cv_300.ToString();
            this.lb_cv301.Content = this.dtt.DecoderRegister._decoder_cv_301.ToString();
            this.lb_cv302.Content = this.dtt.DecoderRegister._decoder_cv_302.ToString();
            this.lb_cv303.Content = this.dtt.DecoderRegister._decoder_cv_303.ToString();
            this.lb_cv304.Content = this.dtt.DecoderRegister._decoder_cv_304.ToString();
            this.lb_cv305.Content = this.dtt.DecoderRegister._decoder_cv_305.ToString();
            this.lb_cv306.Content = this.dtt.DecoderRegister._decoder_cv_306.ToString();
            this.lb_cv307.Content = this.dtt.DecoderRegister._decoder_cv_307.ToString();
            this.lb_cv308.Content = this.dtt.DecoderRegister._decoder_cv_308.ToString();
            this.lb_cv309.Content = this.dtt.DecoderRegister._decoder_cv_309.ToString();
            this.lb_cv310.Content = this.dtt.DecoderRegister._decoder_cv_310.ToString();
            this.lb_cv311.Content = this.dtt.DecoderRegister._decoder_cv_311.ToString();
            this.lb_cv312.Content = this.dtt.DecoderRegister._decoder_cv_312.ToString();
            this.lb_cv313.Content = this.dtt.DecoderRegister._decoder_cv_313.ToString();
            this.lb_cv314.Content = this.dtt.DecoderRegister._decoder_cv_314.ToString();
            this.lb_cv315.Content = this.dtt.DecoderRegister._decoder_cv_315.ToString();

            this.tb_target_dir.Text = this.dtt.DecoderRegister._decoder_moto_target_dir.ToString();
            this.tb_current_dir.Text = this.dtt.DecoderRegister._decoder_moto_current_dir.ToString();
            // Speeds are divided by 256 before display, so a stored 1280 shows as 5.
            this.tb_target_speed.Text = (this.dtt.DecoderRegister._decoder_moto_target_speed / 256).ToString();
            this.tb_actual_speed.Text = (this.dtt.DecoderRegister._decoder_moto_current_speed / 256).ToString();


            // These check boxes and boxes only show register values. Nothing in this control
            // writes edits in them back.
            this.cb_speed_limit.IsChecked = this.dtt.DecoderRegister._decoder_is_speed_limit;
            this.tb_speed_limit.Text = this.dtt.DecoderRegister._decoder_speed_limit_value.ToString();
            this.cb_speed_max_limit.IsChecked = this.dtt.DecoderRegister._decoder_is_speed_max_limit;
            this.tb_speed_max_limit.Text = this.dtt.DecoderRegister._decoder_speed_max_limit_value.ToString();

            this.tb_timer_1.Text = this.dtt.DecoderRegister._decoder_user_timer[0].ToString();
            this.tb_timer_2.Text = this.dtt.DecoderRegister._decoder_user_timer[1].ToString();
            this.tb_timer_3.Text = this.dtt.DecoderRegister._decoder_user_timer[2].ToString();
            this.tb_timer_4.Text = this.dtt.DecoderRegister._decoder_user_timer[3].ToString();

            this.tb_rng.Text = this.dtt.DecoderRegister._decoder_rng_register.ToString();


            this.tb_r1.Text = this.dtt.DecoderRegister._decoder_user_register[0].ToString();
            this.tb_r2.Text = this.dtt.DecoderRegister._decoder_user_register[1].ToString();
            this.tb_r3.Text = this.dtt.DecoderRegister._decoder_user_register[2].ToString();
            this.tb_r4.Text = this.dtt.DecoderRegister._decoder_user_register[3].ToString();
            this.tb_r5.Text = this.dtt.DecoderRegister._decoder_user_register[4].ToString();
            this.tb_r6.Text = this.dtt.DecoderRegister._decoder_user_register[5].ToString();
            this.tb_r7.Text = this.dtt.DecoderRegister._decoder_user_register[6].ToString();
            this.tb_r8.Text = this.dtt.DecoderRegister._decoder_user_register[7].ToString();
            this.tb_r9.Text = this.dtt.DecoderRegister._decoder_user_register[8].ToString();
            this.tb_r10.Text = this.dtt.DecoderRegister._decoder_user_register[9].ToString();
            this.tb_r11.Text = this.dtt.DecoderRegister._decoder_user_register[10].ToString();
            this.tb_r12.Text = this.dtt.DecoderRegister._decoder_user_register[11].ToString();
            this.tb_r13.Text = this.dtt.DecoderRegister._decoder_user_register[12].ToString();
            this.tb_r14.Text = this.dtt.DecoderRegister._decoder_user_register[13].ToString();
            this.tb_r15.Text = this.dtt.DecoderRegister._decoder_user_register[14].ToString();
            this.tb_r16.Text = this.dtt.DecoderRegister._decoder_user_register[15].ToString();

            // Each of the 32 check boxes maps one to one onto _decoder_event[0..31], so the array
            // needs at least 32 entries.
            cb_e1.IsChecked = this.dtt.DecoderRegister._decoder_event[0];
            cb_e2.IsChecked = this.dtt.DecoderRegister._decoder_event[1];
            cb_e3.IsChecked = this.dtt.DecoderRegister._decoder_event[2];
            cb_e4.IsChecked = this.dtt.DecoderRegister._decoder_event[3];
            cb_e5.IsChecked = this.dtt.DecoderRegister._decoder_event[4];
            cb_e6.IsChecked = this.dtt.DecoderRegister._decoder_event[5];
            cb_e7.IsChecked = this.dtt.DecoderRegister._decoder_event[6];
            cb_e8.IsChecked = this.dtt.DecoderRegister._decoder_event[7];
            cb_e9.IsChecked = this.dtt.DecoderRegister._decoder_event[8];
            cb_e10.IsChecked = this.dtt.DecoderRegister._decoder_event[9];
            cb_e11.IsChecked = this.dtt.DecoderRegister._decoder_event[10];
            cb_e12.IsChecked = this.dtt.DecoderRegister._decoder_event[11];
            cb_e13.IsChecked = this.dtt.DecoderRegister._decoder_event[12];
            cb_e14.IsChecked = this.dtt.DecoderRegister._decoder_event[13];
            cb_e15.IsChecked = this.dtt.DecoderRegister._decoder_event[14];
            cb_e16.IsChecked = this.dtt.DecoderRegister._decoder_event[15];
            cb_e17.IsChecked = this.dtt.DecoderRegister._decoder_event[16];
            cb_e18.IsChecked = this.dtt.DecoderRegister._decoder_event[17];
            cb_e19.IsChecked = this.dtt.DecoderRegister._decoder_event[18];
            cb_e20.IsChecked = this.dtt.DecoderRegister._decoder_event[19];
            cb_e21.IsChecked = this.dtt.DecoderRegister._decoder_event[20];
            cb_e22.IsChecked = this.dtt.DecoderRegister._decoder_event[21];
            cb_e23.IsChecked = this.dtt.DecoderRegister._decoder_event[22];
            cb_e24.IsChecked = this.dtt.DecoderRegister._decoder_event[23];
            cb_e25.IsChecked = this.dtt.DecoderRegister._decoder_event[24];
            cb_e26.IsChecked = this.dtt.DecoderRegister._decoder_event[25];
            cb_e27.IsChecked = this.dtt.DecoderRegister._decoder_event[26];
            cb_e28.IsChecked = this.dtt.DecoderRegister._decoder_event[27];
            cb_e29.IsChecked = this.dtt.DecoderRegister._decoder_event[28];
            cb_e30.IsChecked = this.dtt.DecoderRegister._decoder_event[29];
            cb_e31.IsChecked = this.dtt.DecoderRegister._decoder_event[30];
            cb_e32.IsChecked = this.dtt.DecoderRegister._decoder_event[31];

            // The start button caption changes only here, so it follows the task state on the next
            // redraw, not at click time.
            if (this.dtt.is_Run)
            {
                this.test_start.Content = "Stop";
            }
            else
            {
                this.test_start.Content = "Play";
            }
        }





        /// <summary>
        /// Toggles the task using is_Run at the moment of the click.
        /// </summary>
        private void test_start_Click(object sender, RoutedEventArgs e)
        {
            if (this.dtt.is_Run)
            {
                this.dtt.Stop();
            }
            else
            {
                this.dtt.Start();
            }
        }






        /// <summary>
        /// Handler for the task's testEvent.
        /// </summary>
        private void Dtt_testEvent(DXSoundTestTask sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the redraw and forwarding on this control's UI thread
            // whichever thread raised the event. It blocks the raising thread until both finish,
            // so slow subscribers to testEvent delay the task.
            Dispatcher.Invoke(() =>
            {
                do_view();
                //周辺機器へ情報変更を通知する
                this.testEvent?.Invoke(sender, EventArgs.Empty);
            });
        }






















        /// <summary>
        /// Convert.ToInt32 on a double rounds to the nearest integer, with halves going to the even
        /// one, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        private void slider_speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.dtt.Decoder_Speed = Convert.ToInt32(((Slider)sender).Value);
        }

        #region CONTROL LIST

        private void cb_func_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?. Convert.ToBoolean turns a null (indeterminate) state into
            // false, so only a true check sets the flag.
            dtt.DecoderRegister._decoder_function_all = Convert.ToBoolean(((CheckBox)sender).IsChecked);
        }

        private void cb_analog_Click(object sender, RoutedEventArgs e)
        {
            dtt.DecoderRegister._decoder_is_analog = Convert.ToBoolean(((CheckBox)sender).IsChecked);
        }

        /// <summary>
        /// Direction goes through the task's Decoder_Dir property rather than into a register
        /// field.
        /// </summary>
        private void btn_Dir_F_Click(object sender, RoutedEventArgs e)
        {
            dtt.Decoder_Dir = Decoder_Direction.FORWARD;
        }

        private void btn_Dir_R_Click(object sender, RoutedEventArgs e)
        {
            dtt.Decoder_Dir = Decoder_Direction.REVERSE;
        }

        private void cb_i_Click(object sender, RoutedEventArgs e)
        {
            // The clicked box's Uid is parsed as the index into _decoder_aux_input, so each such
            // check box must carry an integer Uid within the array's bounds. Otherwise this line
            // throws and nothing is caught here.
            dtt.DecoderRegister._decoder_aux_input[Convert.ToInt32(((CheckBox)sender).Uid)] = Convert.ToBoolean(((CheckBox)sender).IsChecked);
        }
            

    #endregion



    /// <summary>
    /// Filters typed input for the 3D boxes so only digits get through, which also rules out typing
    /// a minus sign.
    /// </summary>
    private void tb_3D_num_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        try
        {
            // Only the last character of e.Text is checked, so for multi-character input the
            // earlier characters are not tested.
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
            {
                e.Handled = true;
            }
        }
        catch
        {
            // Empty e.Text makes the index -1, which throws ArgumentOutOfRangeException; the catch
            // rejects that input as well.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Parses the box into _decoder_lis_3D_x on each change. The five handlers below follow the
    /// same pattern for y, z and the three change fields.
    /// </summary>
    private void tb_3d_X_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // A valid number updates the register at once.
            dtt.DecoderRegister._decoder_lis_3D_x = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }

    private void tb_3d_Y_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Same parse as the X handler, writing _decoder_lis_3D_y.
            dtt.DecoderRegister._decoder_lis_3D_y = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }

    private void tb_3d_Z_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Same parse as the X handler, writing _decoder_lis_3D_z.
            dtt.DecoderRegister._decoder_lis_3D_z = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }

    private void tb_3d_x_change_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Same pattern, writing _decoder_lis_3D_x_change. A failed parse empties the box and
            // leaves the register as it was.
            dtt.DecoderRegister._decoder_lis_3D_x_change = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }

    private void tb_3d_y_change_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Same pattern, writing _decoder_lis_3D_y_change.
            dtt.DecoderRegister._decoder_lis_3D_y_change = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }

    private void tb_3d_z_change_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Same pattern, writing _decoder_lis_3D_z_change.
            dtt.DecoderRegister._decoder_lis_3D_z_change = Convert.ToInt32(((TextBox)sender).Text);
        }
        catch
        {
            ((TextBox)sender).Text = "";
        }
    }
}
}
