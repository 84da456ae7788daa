/*
 * Lets the user pick a .dxm firmware file, shows its summary in the log, and flashes it to a
 * decoder through the shared Device.programmer on a worker thread. The window attaches its
 * handlers to the programmer's status, packet and program events when it loads, and detaches them
 * when it closes. It refuses to close while the programmer is busy. Programmer events are turned
 * into UI changes through Dispatcher.BeginInvoke: step messages are looked up as resource keys and
 * appended to a colored, timestamped log, and flash-write progress drives the progress bar. A
 * final success or error message re-enables the program button that ProgramDecoder disabled.
 */
using ObvoTia;
using LanrotixProgrammer;
using EvneVia;
using System.Windows;
using System.Windows.Media;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXDecoderUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXDecoderUpdateWindow : Window
    {
        /// <summary>
        /// Gates Button_Click. It becomes true only after LoadDxmProject returns without throwing;
        /// a cancelled dialog or an exception sets it back to false.
        /// </summary>
        private bool open_file = false;
        private bool write_boot = false;
        private string file_name = "";
        /// <summary>
        /// Created on the first load and reused afterwards, so each later file is opened into the
        /// same instance. The update thread reads this object while it runs.
        /// </summary>
        private DxmData dxm_project;
        private Thread update_thread;

        public DXDecoderUpdateWindow()
        {
            InitializeComponent();
            ProductCheck.Visibility = Visibility.Hidden;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These subscriptions are on the shared programmer object and must be matched by the
            // removals in Window_Closing; otherwise the programmer keeps calling into this window
            // after it is gone.
            Device.programmer.EventStatusChange += new GaltalixNetProgramStatusEventHandler(StatusChange);
            Device.programmer.EventRecievePacket += new GaltalixNetProgramPacketEventHandler(PacketRecieve);
            Device.programmer.EventSendedPacket += new GaltalixNetProgramPacketEventHandler(PacketSend);
            Device.programmer.EventProgram += new GaltalixNetProgramEventHandler(EventProgram);
            // Shows the current connection text at once instead of waiting for the next status
            // event.
            display_connection();
            // Stays disabled until a file has loaded successfully in Button_File_Click.
            btn_program.IsEnabled = false;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close while busy keeps the handlers attached, so the window still
            // receives the end-of-programming messages.
            if (Device.programmer.IsBusy)
            {
                MessageBox.Show("编程器正在工作中，请稍候关闭");
                AppendString("编程器正在工作中，请稍候关闭");
                e.Cancel = true;
                return;
            }
            // Removing with new delegate instances works because C# delegates compare equal when
            // their target and method match.
            Device.programmer.EventStatusChange -= new GaltalixNetProgramStatusEventHandler(StatusChange);
            Device.programmer.EventRecievePacket -= new GaltalixNetProgramPacketEventHandler(PacketRecieve);
            Device.programmer.EventSendedPacket -= new GaltalixNetProgramPacketEventHandler(PacketSend);
            Device.programmer.EventProgram -= new GaltalixNetProgramEventHandler(EventProgram);
        }
        private void Button_File_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "升级文件|*.dxm";
                if (openFileDialog.ShowDialog() == true)
                {
                    file_name = openFileDialog.FileName;

                    // The clear runs immediately, but AppendString only queues its text through
                    // BeginInvoke, so the "Open File" line lands after the clear.
                    log_text.Document.Blocks.Clear();
                    AppendString("Open File : " + file_name + "\n");

                    // If OpenProject throws, the next two lines are skipped and the catch sets
                    // open_file to false. file_name still keeps the new path, and btn_program
                    // keeps whatever state it had before.
                    LoadDxmProject(file_name);
                    open_file = true;
                    btn_program.IsEnabled = true;
                }
                else
                {
                    open_file = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                open_file = false;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The log and progress are reset before any check. A rejected click therefore leaves
            // only its own reason in the log.
            log_text.Document.Blocks.Clear();

            setProcess(0, 100);
            write_boot = true;
            if (!open_file)
            {
                AppendString("请先加载固件文件");
                return;
            }

            if (!Device.programmer.IsConnected)
            {
                AppendString("请连接8100编程器");
                return;
            }
            // Busy is tested here and again on the worker thread, because the state can change
            // between the click and the moment the thread starts.
            if (Device.programmer.IsBusy)
            {
                AppendString("编程器正在使用中");
                return;
            }

            // Set before the thread starts, so the programmer sees it before LoadDecoderDXMFile is
            // called.
            Device.programmer.Check = true;

            // The load and write calls run on this thread so the UI stays responsive; their
            // results come back only through the programmer's events.
            update_thread = new Thread(new ThreadStart(ProgramDecoder)) {
                Name = "THREAD_UPDATE_DECODER"
            };
            update_thread.Start();
        }
        private void LoadDxmProject(string file)
        {
            if (dxm_project == null)
            {
                dxm_project = new DxmData();
            }
            // Any exception from OpenProject propagates to Button_File_Click's catch, which shows
            // it in a message box.
            dxm_project.OpenProject(file);
            Show_DxmInfo();
        }
        private void Show_DxmInfo()
        {
            AppendString(dxm_project.PrintBaseinfo);
        }
        private void ProgramDecoder()
        {
            // Runs on the worker thread, so the log message is queued to the UI through
            // AppendString rather than written directly.
            if (Device.programmer.IsBusy)
            {
                AppendString("Programmer is busy now!");
                return;
            }
            // Disabled through the dispatcher because this runs off the UI thread. Only
            // DECODER_PROGRAM_SUCCESS or DECODER_PROGRAM_ERROR in ShowCheckMessage turns it back
            // on.
            SetProgramEnable(false);
            // The file must be loaded into the programmer before WriteDecoderDXM, which writes the
            // loaded data.
            Device.programmer.LoadDecoderDXMFile(dxm_project); // 解析文件数据 生成数据表格
            Device.programmer.WriteDecoderDXM(); // 更新解码器固件
        }
        
        #region 表格操作
        private delegate void SetEnabled(bool enabled);
        private void SetProgramEnable(bool enable)
        {
            // BeginInvoke queues the change and returns, so the worker thread is not held up by
            // the UI thread.
            this.Dispatcher.BeginInvoke(new SetEnabled(SetProgramButton), new object[] { enable });
        }
        private void SetProgramButton(bool enable)
        {
            btn_program.IsEnabled = enable;
        }

        private void AppendStringBox(string log, Brush color)
        {
            // Each entry is prefixed with hours, minutes, seconds and milliseconds, e.g. "14:03:07
            // 125 - Open File : ...".
            Run run = new Run(DateTime.Now.ToString("HH:mm:ss fff") + " - " + log);
            Paragraph para = new Paragraph();
            para.Foreground = color;
            para.Inlines.Add(run);
            log_text.Document.Blocks.Add(para);
            log_text.ScrollToEnd();
        }
        private delegate void SetLogText(string text, Brush color);
        private void AppendString(string s)
        {
            this.Dispatcher.BeginInvoke(new SetLogText(AppendStringBox), new object[] { s, Brushes.Black });
        }
        private void AppendFailed(string s)
        {
            this.Dispatcher.BeginInvoke(new SetLogText(AppendStringBox), new object[] { s, Brushes.DarkRed });
        }
        private void AppendSuccess(string s)
        {
            this.Dispatcher.BeginInvoke(new SetLogText(AppendStringBox), new object[] { s, Brushes.DarkGreen });
        }
        private delegate void SetProcessStatus(int current, int size);
        /// <summary>
        /// Touches controls directly, so it must run on the UI thread; the WRITE_FLASH handler
        /// reaches it through BeginInvoke. For example, current 250 and size 1000 set the value to
        /// 250 and the tooltip to 25.00% in percent format. A current above Maximum leaves the bar
        /// unchanged.
        /// </summary>
        private void setProcess(int current, int size)
        {
            if (this.processWrite.Maximum != size)
            {
                this.processWrite.Maximum = size;
            }
            if (current <= this.processWrite.Maximum)
            {
                this.processWrite.Value = current;
                this.processWrite.ToolTip = string.Format("{0:P2}",current * 1.0 / (size * 1.0));
            }
        }
        #endregion

        //编程器状态改变事件
        private void StatusChange(object sender)
        {
            display_connection();
        }
        /// <summary>
        /// Reads IsBusy each time it runs, so the READY/BUSY tag is refreshed only when a status
        /// event arrives.
        /// </summary>
        private void display_connection()
        {
            if (Device.programmer == null || !Device.programmer.IsConnected)
            {
                SetConnectStatusText("Disconnect");
            }
            else
            {
                // Produces text such as "COM3 is Connect [mac] [READY]" from the port name, device
                // MAC and busy flag.
                SetConnectStatusText(Device.programmer.PortName + " is Connect [" + Device.programmer.DeviceMac + "] [" + (Device.programmer.IsBusy ? "BUSY" : "READY") + "]");
            }
        }
        private delegate void SetStatusText(string text);
        private void SetConnectStatusText(string status)
        {
            this.Dispatcher.BeginInvoke(new SetStatusText(ConnectStatus), new object[] { status });
        }
        private void ConnectStatus(string status)
        {
            Connect_status.Text = status;
        }

        private void PacketRecieve(object sender, GaltalixNetProgramPacketEventArgs e)
        {
            if (e == null || e.Packet == null)
            {
                return;
            }
            switch (e.Packet.Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.GALTALIX_CMD_READ_PROGRAMMER_INFO:
                    // The software version splits into its high and low 16 bits; for example,
                    // 0x00010002 shows as "1.2".
                    AppendString("Programmer hardware : " + Device.programmer.HardwareVersion.ToString() + "/software : "
                        + ((Device.programmer.SoftwareVersion / 0x10000).ToString() + "." + (Device.programmer.SoftwareVersion % 0x10000).ToString()));
                    break;
                default:
                    break;
            }
        }
        private void PacketSend(object sender, GaltalixNetProgramPacketEventArgs e)
        {
            return;
        }
        private void EventProgram(object sender, GaltalixNetProgramEventArgs e)
        {
            // Only these event types are handled, and any other type is ignored. The four step
            // events share one message path, while WRITE_FLASH only carries progress numbers.
            switch (e.eventType)
            {
                case ProgramEvent.TRANSFORAMT_HEADER_DATA:
                case ProgramEvent.WRITE_PRODUCT_CONFIRM:
                case ProgramEvent.ERASE_CHIP:
                case ProgramEvent.WRITE_BOOT:
                    ShowCheckMessage(e);
                    break;
                case ProgramEvent.WRITE_FLASH:
                    this.Dispatcher.BeginInvoke(new SetProcessStatus(setProcess), new object[] { e.processCurrent, e.processSize });
                    break;
            }
        }
        private void ShowCheckMessage(GaltalixNetProgramEventArgs e)
        {
            // Stays null for any message not listed below, which sends it down the catchMessage
            // path after the switch.
            string message = null;
            switch (e.message)
            {
                case ProgramMessage.MESSAGE_CONNECTED:
                    message = "检测硬件型号";
                    break;

                case ProgramMessage.MESSAGE_WARNING_UPGREED_HARDWARE_VERSION_ERROR:
                    message = "适用硬件版本错误";
                    break;
                case ProgramMessage.MESSAGE_ERROR_ADDRESS:
                    message = "错误 地址不正确";
                    break;
                case ProgramMessage.MESSAGE_ERROR_CV_READ_FAILED:
                    message = "错误 无电";
                    break;
                case ProgramMessage.MESSAGE_ERROR_READ_CV_FAILED:
                    message = "读取CV失败";
                    break;

                case ProgramMessage.LOAD_SOUND_FILE: //解析音效文件
                    message = "加载音效文件";
                    break;
                case ProgramMessage.LOAD_FIRMWARE_FILE: // 解析固件文件
                    message = "加载解码器固件";
                    break;
                case ProgramMessage.CHECK_PRODUCT: //校验产品型号
                    message = "检测产品信息";
                    break;
                case ProgramMessage.CHECK_HARDWARE: // 校验硬件型号
                    message = "检测硬件版本";
                    break;
                case ProgramMessage.CHECK_DEALER_ID: // 校验经销商ID
                    message = "检测经销商ID";
                    break;
                case ProgramMessage.CHECK_FIRMWARE: // 校验
                    message = "检测软件版本";
                    break;
                case ProgramMessage.CHECK_FLASH_SPACE:
                    message = "检测存储器空间";
                    break;
                case ProgramMessage.CHECK_ING:
                    message = "检测中";
                    break;
                case ProgramMessage.MESSAGE_ERROR_CHECK_DEALER_ID:
                    message = "错误 经销商ID不匹配";
                    break;

                case ProgramMessage.IDLE_WAIT_RESET://等待复位
                    message = "重启解码器";
                    break;
                case ProgramMessage.WRITE_DECODER_BOOT:
                    message = "写入引导程序";
                    break;
                case ProgramMessage.WRITE_DECODER_FIRMWARE:
                    message= "写入主程序";
                    break;
                case ProgramMessage.WRITE_CV:
                    message = "写入CV";
                    break;
                case ProgramMessage.DECODER_PROGRAM_SUCCESS:
                    message = "解码器升级操作成功";
                    // Success and error are the only messages that re-enable the program button,
                    // so a run that ends without either leaves it disabled.
                    SetProgramEnable(true);
                    break;
                case ProgramMessage.DECODER_PROGRAM_ERROR:
                    message = "解码器升级操作失败";
                    SetProgramEnable(true);
                    break;
                case ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA:
                    message = "错误 文件无数据";
                    break;

                case ProgramMessage.MESSAGE_WARNING_IS_NOT_DX_PRODUCT:
                    message = "错误 非动芯领域产品";
                    break;
                case ProgramMessage.MESSAGE_WARNING_UPGREED_FIRMWARE_TYPE_ERROR:
                    message = "适用硬件型号错误";
                    break;
                case ProgramMessage.MESSAGE_WARNING_UPGREED_FIRMWARE_ERROR:
                    message = "适用软件版本错误";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE:
                    message = "编程器应答超时";
                    break;
                case ProgramMessage.MESSAGE_ERROR_WRITE_SOUND_CONFIG_FAILED:
                    message = "写入音效配置失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_WRITE_SOUND_TABLE_FAILED:
                    message = "写入音效表格失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_WRITE_SOUND_FILE_FAILED:
                    message = "写入音效文件失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_ERASE_FAILED:
                    message = "擦除失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_WRITE_CV_FAILED:
                    message = "写入CV失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_WRITE_EXCEPTION_PROGRAM_FAILED:
                    message = "写入触发异常失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DETECT_TRACK_NO_CAR:
                    message = "错误 轨上无车";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DETECT_TRACK_BUSY:
                    message = "错误 编程轨被占用";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DETECT_TRACK_SHORT:
                    message = "错误 编程轨短路";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DETECT_TRACK_NO_RESPONSE:
                    message = "错误 编程轨无应答";
                    break;
                case ProgramMessage.WRITE_SOUND_CONFIG: // 写入数据
                    message = "写入音效配置数据";
                    break;
                case ProgramMessage.WRITE_SOUND_TABLE:
                    message = "写入音效表格数据";
                    break;
                case ProgramMessage.IDLE_FREE:
                    message = "等待重置";
                    break;
                case ProgramMessage.WRITE_FLASH:
                    message = "写入音效文件";
                    break;
                case ProgramMessage.ERASE:
                    message = "正在擦除";
                    break;
            }
            // An unlisted message is shown only if the programmer supplied catchMessage; otherwise
            // nothing is logged. The text looks like "<catchMessage> (<timeSpan><seconds
            // resource>)".
            if (message == null)
            {
                if (e.catchMessage == null)
                {
                    return;
                }
                message = e.catchMessage + " (" + e.timeSpan.ToString() + this.TryFindResource("秒")?.ToString() + ")";
            }
            else
            {
                // The Chinese text is a resource key. If the key is missing, `as string` yields
                // null and concatenation treats it as empty, so only the detail and the time
                // remain.
                message = (this.TryFindResource(message) as string) + " " + e.detailMessage + " (" + e.timeSpan.ToString() + this.TryFindResource("秒")?.ToString() + ")";
            }
            // Success is logged in dark green, error in dark red, and every other step in black.
            if (e.message == ProgramMessage.DECODER_PROGRAM_SUCCESS)
            {
                AppendSuccess(message);
            }
            else if (e.message == ProgramMessage.DECODER_PROGRAM_ERROR)
            {
                AppendFailed(message);
            }
            else
            {
                AppendString(message);
            }
        }
    }
}
