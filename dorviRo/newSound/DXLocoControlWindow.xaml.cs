/*
 * Lets the user drive one locomotive and switch the track boosters through the shared
 * Device.programmer.Device8100 connection, and shows the locomotive's state from the packets the
 * device sends back. Loading the window builds the function table and subscribes to the device's
 * status and packet events, and closing the window unsubscribes. The address button claims or
 * releases a locomotive, which enables or disables the grid of speed, direction and function
 * controls. Slider moves, direction clicks, the emergency button and function check boxes each
 * build a packet from the window's fields and send it. Speed and function acknowledgements for the
 * held address are passed to the UI thread and written back into those same fields and controls,
 * so the next command starts from the reported state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvneVia;
using IxdaFen;
using System.ComponentModel;

namespace dorviRo.newSound
{
    public partial class DXLocoControlWindow : Window
    {
        /// <summary>
        /// Last power state this window commanded. It is flipped after sending rather than read
        /// from the device, so each click sends the opposite of the previous click.
        /// </summary>
        private bool power = false;
        /// <summary>
        /// Set from the menu: a value from 1 to 5 sends power packets to that booster alone, while
        /// 0 makes a power click send to boosters 1 through 4 in turn.
        /// </summary>
        private byte boosterID = 0;

        /// <summary>
        /// Toggled by the menu item with parameter "90" and copied into each power packet's
        /// auto-report setting, so a change only reaches the device with the next power click.
        /// </summary>
        private bool autoreport = false;
        /// <summary>
        /// Address of the held locomotive, set only when control is requested. Speed and function
        /// acknowledgements for any other address are ignored.
        /// </summary>
        private ushort locoAddress = 0;
        /// <summary>
        /// Value the next SendSpeed transmits. Slider moves, acknowledgements and the emergency
        /// button all write it.
        /// </summary>
        private byte speed = 0;
        private _DXDCNET_LOCO_DIRECTION loco_direction = _DXDCNET_LOCO_DIRECTION.DXDCNET_LOCO_DIRECTION_FORWARD;
        private _DXDCNET_SPEED_MODE speed_mode = _DXDCNET_SPEED_MODE.DXDCNET_SPEED_MODE_128;
        /// <summary>
        /// Indexed by function number, so slot 0 is F0 and slot 68 is F68. It stays null until the
        /// window has loaded.
        /// </summary>
        private bool[] loco_function = null;

        /// <summary>
        /// True between a control request and its release. Together with the connection state it
        /// decides whether the control grid is enabled.
        /// </summary>
        private bool inControl = false;
        /// <summary>
        /// Last speed sent from the slider or acknowledged by the device. It lets the slider
        /// handler skip values that would send the same speed again.
        /// </summary>
        private byte lastSpeed = 0;

        private ushort functionCount = 69; //显示功能个数



        /// <summary>
        /// Passed unchanged into every booster power packet.
        /// </summary>
        private byte boosterVoltage = 150;


        public DXLocoControlWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Detaches both handlers from the shared device object, so packets arriving after the
        /// window closes no longer reach this window's controls.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Device.programmer.Device8100.StatusChanged -= Device8100_StatusChanged;
            Device.programmer.Device8100.PacketRecieved -= Device8100_PacketRecieved;
        }
        /// <summary>
        /// Hands the change to the window's dispatcher, so the controls are only touched on the UI
        /// thread. The connection flag is read when the event fires and passed along as the
        /// argument.
        /// </summary>
        private void Device8100_StatusChanged(object sender)
        {
            this.Dispatcher.BeginInvoke(new StatusChangeDelegate(Status_Change), new object[] { Device.programmer.Device8100.IsConnected });
        }
        /// <summary>
        /// Only speed and function packets are handled, and any other command type is dropped. Each
        /// packet is queued to the dispatcher, so its handler runs later on the UI thread.
        /// </summary>
        private void Device8100_PacketRecieved(object sender, GaltalixNetPacketEventArgs e)
        {
            switch (e.Packet.Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.DXDCNET_COMMAND_TYPE_LOCO_SPEED:
                    {
                        this.Dispatcher.BeginInvoke(new SpeedAckDelegate(SpeedAck), new object[] { e.Packet });
                        break;
                    }
                case _DXDCNET_COMMAND_TYPE.DXDCNET_COMMAND_TYPE_LOCO_FUNCTION:
                    {
                        this.Dispatcher.BeginInvoke(new FunctionAckDelegate(FunctionAck), new object[] { e.Packet });
                        break;
                    }
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // One slot per function number, all starting off. It is built before the events are
            // subscribed, because FunctionAck writes into it as soon as an acknowledgement
            // arrives.
            loco_function = new bool[functionCount];

            for (int i = 0; i < functionCount; i++)
            {
                loco_function[i] = false;
            }

            Device.programmer.Device8100.StatusChanged += Device8100_StatusChanged;
            Device.programmer.Device8100.PacketRecieved += Device8100_PacketRecieved;
            // Mirrors Status_Change: the grid needs both a connection and a held locomotive, while
            // the address box and its button need only the connection.
            grid.IsEnabled = inControl && Device.programmer.Device8100.IsConnected;
            this.textBox_locoaddress.IsEnabled = Device.programmer.Device8100.IsConnected;
            this.button.IsEnabled = Device.programmer.Device8100.IsConnected;
        }
        /// <summary>
        /// When the connection drops, every control is disabled. inControl is left as it is, so on
        /// reconnect the grid comes back for the same locomotive without a new request.
        /// </summary>
        private void Status_Change(bool value)
        {
            textBox_locoaddress.IsEnabled = value;
            button.IsEnabled = value;
            grid.IsEnabled = value && inControl;
        }
        /// <summary>
        /// Decodes a function acknowledgement and, if it is for the held address, copies that
        /// group's flags into loco_function. Afterwards it redraws every check box from the whole
        /// array.
        /// </summary>
        private void FunctionAck(GaltalixNet_Packet function)
        {
            enpkgLocoFunctionAck pkg = new enpkgLocoFunctionAck(function);
            if (pkg.Loco_Address == locoAddress && pkg.Loco_Address == locoAddress)
            {
                // Group 0 carries 13 flags in a fixed order: slots 0–7 are F5–F12, slots 8–11 are
                // F1–F4, and slot 12 is F0. Function_Packet_Send builds the same layout in reverse.
                if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_0)
                {
                    loco_function[0] = pkg.Function[12];
                    loco_function[1] = pkg.Function[8];
                    loco_function[2] = pkg.Function[9];
                    loco_function[3] = pkg.Function[10];
                    loco_function[4] = pkg.Function[11];
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 5] = pkg.Function[i];
                    }
                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_9)
                {
                    // Slot i becomes F(13 + i), so group 9 covers F13 to F20. Each later group
                    // shifts by 8, up to group 57, whose slots 0 to 7 fill F61 to F68.
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 13] = pkg.Function[i];
                    }
                }

                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_17)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 21] = pkg.Function[i];
                    }
                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_25)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 29] = pkg.Function[i];
                    }
                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_33)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 37] = pkg.Function[i];
                    }
                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_41)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 45] = pkg.Function[i];
                    }
                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_49)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 53] = pkg.Function[i];
                    }

                }
                else if (pkg.Function_Group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_57)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        loco_function[i + 61] = pkg.Function[i];
                    }

                }
                // Redraws the boxes named checkBox_F0 to checkBox_F68. If a name is missing,
                // FindName gives null and setting IsChecked throws. The catch then ends the loop
                // and leaves the later boxes unchanged.
                try
                {
                    for (int i = 0; i < functionCount; i++)
                    {
                        ((CheckBox)this.FindName("checkBox_F" + i.ToString())).IsChecked = loco_function[i];
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Decodes a speed acknowledgement and, if it is for the held address, moves the slider,
        /// the speed fields, the direction and the direction buttons to the reported values.
        /// </summary>
        private void SpeedAck(GaltalixNet_Packet speed)
        {
            enpkgLocoSpeedAck pkg = new enpkgLocoSpeedAck(speed);
            if (pkg.Loco_Address == locoAddress)
            {
                try
                {
                    // Looks up a text block named BValueText in the slider's name scope and shows
                    // the speed as three digits, so 7 appears as "007". If no such block exists,
                    // this step is skipped.
                    TextBlock textBlock1 = (TextBlock)slider_speed.FindName("BValueText");
                    if (textBlock1 != null)
                    {
                        textBlock1.Text = pkg.Loco_Speed.ToString("000");
                    }
                }
                catch { }
                // The handler is detached while the slider is moved to the acknowledged speed.
                // Otherwise setting Value would run slider_speed_ValueChanged and send the same
                // speed straight back to the device.
                slider_speed.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(slider_speed_ValueChanged);
                slider_speed.Value = pkg.Loco_Speed;
                // The acknowledged speed and direction become the window's own, so the next slider
                // move or direction click starts from what the locomotive is doing. The direction
                // buttons follow it, so the button for the current direction stays disabled.
                this.speed = lastSpeed = pkg.Loco_Speed;
                loco_direction = pkg.Loco_Direction;
                if (pkg.Loco_Direction == _DXDCNET_LOCO_DIRECTION.DXDCNET_LOCO_DIRECTION_FORWARD)
                {
                    button_left.IsEnabled = false;
                    button_right.IsEnabled = true;
                }
                else
                {
                    button_left.IsEnabled = true;
                    button_right.IsEnabled = false;
                }
                slider_speed.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slider_speed_ValueChanged);
            }
        }
        private void ButtonText(string text)
        {
            button.Content = text;
        }
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Empty text and "0" are ignored without a message. Anything that is not a whole
            // number from 1 to 65535, such as "abc" or "70000", makes Convert.ToUInt16 throw and
            // shows the message box.
            if (textBox_locoaddress.Text != "" && textBox_locoaddress.Text != "0")
            {
                try
                {
                    // The address is read from the box only on request. Release uses the stored
                    // locoAddress, even if the box has been edited since.
                    if (!inControl)
                    {
                        locoAddress = Convert.ToUInt16(textBox_locoaddress.Text);
                        inControl = true;
                        // Addresses of 128 and above are flagged as long addresses, since short
                        // addresses end at 127. The same test is repeated in every packet built
                        // for this locomotive.
                        enpkgLocoControlRequest pkg = new enpkgLocoControlRequest(1, (locoAddress >= 128 ? true : false), locoAddress);
                        Device.programmer.Device8100.Send(pkg);
                        grid.IsEnabled = true;
                        button.Content = "释放";
                    }
                    else
                    {
                        // Clearing inControl and disabling the grid stops further speed and
                        // function packets for this address until a new request is made.
                        inControl = false;
                        enpkgLocoControlRelease pkg = new enpkgLocoControlRelease(1, (locoAddress >= 128 ? true : false), locoAddress);
                        Device.programmer.Device8100.Send(pkg);
                        grid.IsEnabled = false;
                        button.Content = "申请";
                    }
                }
                catch
                {
                    MessageBox.Show("车号请输入大于零的数字");
                }
            }
        }
        private void slider_speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is reduced modulo 128 and converted to a byte. A result of 1 is
            // raised to 2, because 1 is kept for emergency stop. For example, moving the slider
            // from 2 to 1 yields 2 again, which equals lastSpeed, so nothing is sent.
            speed = Convert.ToByte(slider_speed.Value % 128);
            if (speed == 1)
            {
                speed = 2;
            }
            // Sends only real changes, so small slider moves that give the same byte produce no
            // packet.
            if (speed != lastSpeed)
            {
                lastSpeed = speed;
                SendSpeed();
            }

        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // A parameter from "0" to "5" picks the booster, and "90" toggles auto-report. Any
                // other value does nothing, and a null parameter throws into the empty catch.
                switch (((MenuItem)sender).CommandParameter.ToString())
                {
                    case "0":
                        boosterID = 0;
                        break;
                    case "1":
                        boosterID = 1;
                        break;
                    case "2":
                        boosterID = 2;
                        break;
                    case "3":
                        boosterID = 3;
                        break;
                    case "4":
                        boosterID = 4;
                        break;
                    case "5":
                        boosterID = 5;
                        break;
                    case "90": // 自动回报
                        {
                            MenuItem item = (MenuItem)sender;
                            if (autoreport)
                            {
                                autoreport = false;
                                item.Header = "打开自动回报";
                            }
                            else
                            {
                                autoreport = true;
                                item.Header = "关闭自动回报";
                            }
                            break;
                        }
                }
            }
            catch { }
        }
        private void Button_Power_Click(object sender, RoutedEventArgs e)
        {
            if (Device.programmer.Device8100.IsConnected == false)
            {
                MessageBox.Show("服务器没有连接");
                return;
            }
            // Does nothing to the device when it is not connected. Otherwise each click sends the
            // opposite of power: off packets when power is true and on packets when it is false,
            // with the button colour showing the new state.
            if (power)
            {
                if (boosterID == 0)
                {
                    // Booster 0 stands for all boosters: one packet each goes to boosters 1, 2, 3
                    // and 4, and the state flips once after the loop.
                    for (int i = 1; i <= 4; i++)
                    {
                        enpkgBoosterPowerDCC pkg1 = new enpkgBoosterPowerDCC(0, (byte)i, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_OFF, autoreport ? _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_ON : _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, boosterVoltage);
                        Device.programmer.Device8100.Send(pkg1);
                        Button_Power.Background = Brushes.DarkRed;
                    }
                    power = false;
                }
                else
                {
                    enpkgBoosterPowerDCC pkg = new enpkgBoosterPowerDCC(0, boosterID, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_OFF, autoreport ? _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_ON : _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, boosterVoltage);
                    Device.programmer.Device8100.Send(pkg);
                    Button_Power.Background = Brushes.DarkRed;
                    power = false;
                }
            }
            else
            {
                if (boosterID == 0)
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        enpkgBoosterPowerDCC pkg1 = new enpkgBoosterPowerDCC(0, (byte)i, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, autoreport ? _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_ON : _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, boosterVoltage);
                        Device.programmer.Device8100.Send(pkg1);
                        Button_Power.Background = Brushes.LightGreen;
                    }
                    power = true;
                }
                else
                {
                    enpkgBoosterPowerDCC pkg = new enpkgBoosterPowerDCC(0, boosterID, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, autoreport ? _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_ON : _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, boosterVoltage);
                    Device.programmer.Device8100.Send(pkg);
                    Button_Power.Background = Brushes.LightGreen;
                    power = true;
                }
            }
        }
        /// <summary>
        /// Left means forward and right means reverse. Each click resends the current speed with
        /// the new direction and disables its own button until the other one is used.
        /// </summary>
        private void button_left_Click(object sender, RoutedEventArgs e)
        {
            loco_direction = _DXDCNET_LOCO_DIRECTION.DXDCNET_LOCO_DIRECTION_FORWARD;
            button_left.IsEnabled = false;
            button_right.IsEnabled = true;
            SendSpeed();
        }
        private void button_right_Click(object sender, RoutedEventArgs e)
        {
            loco_direction = _DXDCNET_LOCO_DIRECTION.DXDCNET_LOCO_DIRECTION_REVERSE;
            button_left.IsEnabled = true;
            button_right.IsEnabled = false;
            SendSpeed();
        }
        /// <summary>
        /// Builds the speed packet entirely from fields: the held address, the long-address flag
        /// from the 128 test, direction, speed and the 128-step speed mode.
        /// </summary>
        private void SendSpeed()
        {
            enpkgLocoSpeed pkg = new enpkgLocoSpeed(1, (locoAddress >= 128 ? true : false), locoAddress, loco_direction, speed, speed_mode);
            Device.programmer.Device8100.Send(pkg);
        }
        /// <summary>
        /// Takes the function number from the box's name, so checkBox_F30 gives 30. It updates that
        /// slot and then sends the whole group containing it. A name without a number throws into
        /// the empty catch, and nothing is sent.
        /// </summary>
        private void checkBox_Func_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox cBox = (CheckBox)sender;


                int v = Convert.ToInt32(cBox.Name.Replace("checkBox_F", ""));
                if (loco_function.Length > v)
                {
                    loco_function[v] = ((cBox.IsChecked == true) ? true : false);

                }
                // Numbers 0 to 12 go to group 0, 13 to 20 to group 9, and each further 8 numbers
                // to the next group, ending with 61 to 68 in group 57. For example, v = 30 is
                // above 28, so group 25 is sent carrying F29 to F36.
                if (v > 60)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_57);
                }
                else if (v > 52)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_49);
                }
                else if (v > 44)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_41);
                }
                else if (v > 36)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_33);
                }
                else if (v > 28)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_25);
                }
                else if (v > 20)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_17);
                }
                else if (v > 12)
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_9);
                }
                else
                {
                    Function_Packet_Send(_DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_0);
                }
            }
            catch
            {
            }
        }
        
        private void button_Emergency_Click(object sender, RoutedEventArgs e)
        {
            // Speed 1 means emergency stop and the slider never produces it. Its acknowledgement
            // puts the slider on 1 and makes 1 the last speed, so the next slider move resumes
            // running. A direction click before that resends the stop.
            speed = 1;
            SendSpeed();
        }
        /// <summary>
        /// Packs the current state of one function group into a flag array and sends it for the
        /// held locomotive. Group 0 uses the 13-slot layout that FunctionAck reads back, and every
        /// other group uses 8 slots.
        /// </summary>
        private void Function_Packet_Send(_DXDCNET_FUNCTION_GROUP group)
        {
            bool[] loco_function1;
            if (group == _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_0)
            {
                loco_function1 = new bool[13];
                loco_function1[0] = this.loco_function[5];
                loco_function1[1] = this.loco_function[6];
                loco_function1[2] = this.loco_function[7];
                loco_function1[3] = this.loco_function[8];
                loco_function1[4] = this.loco_function[9];
                loco_function1[5] = this.loco_function[10];
                loco_function1[6] = this.loco_function[11];
                loco_function1[7] = this.loco_function[12];
                loco_function1[8] = this.loco_function[1];
                loco_function1[9] = this.loco_function[2];
                loco_function1[10] = this.loco_function[3];
                loco_function1[11] = this.loco_function[4];
                loco_function1[12] = this.loco_function[0];
            }
            else
            {
                loco_function1 = new bool[8];
            }
            // For the 8-slot groups, the loop fills the array starting at the group's first
            // function number, so group 17 takes F21 to F28. In the group 0 case, slots 0 to 7 end
            // up holding F5 to F12.
            switch (group)
            {
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_0:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[5 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_9:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[13 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_17:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[21 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_25:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[29 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_33:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[37 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_41:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[45 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_49:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[53 + i];
                        }
                        break;
                    }
                case _DXDCNET_FUNCTION_GROUP.DXDCNET_FUNCTION_GROUP_NUMBER_57:
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            loco_function1[i] = this.loco_function[61 + i];
                        }
                        break;
                    }
            }

            // Uses the same 128 test as the other packets for the long-address flag.
            enpkgLocoFunction pkg = new enpkgLocoFunction(0, (locoAddress >= 128 ? true : false), locoAddress, group, loco_function1);
            Device.programmer.Device8100.Send(pkg);
        }


        private delegate void SetSpeedDelegate(byte value);
        private delegate void SetFunctionDelegate(ushort value);
        private delegate void SetTextDelegate(String value);
        /// <summary>
        /// Matches Status_Change, which Device8100_StatusChanged queues on the dispatcher with the
        /// connection flag.
        /// </summary>
        private delegate void StatusChangeDelegate(bool value);
        /// <summary>
        /// These two delegates match SpeedAck and FunctionAck, so Device8100_PacketRecieved can
        /// queue them on the dispatcher with the received packet.
        /// </summary>
        private delegate void SpeedAckDelegate(GaltalixNet_Packet packet);
        private delegate void FunctionAckDelegate(GaltalixNet_Packet packet);
    }
}
