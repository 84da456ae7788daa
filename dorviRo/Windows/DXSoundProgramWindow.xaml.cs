/*
 * Writes the sound data already loaded in Sound to a decoder through the shared Device.programmer.
 * When both sources are set, Sound.sound_project takes precedence over Sound.dataSet. On load the
 * window attaches to the programmer's status, packet, program and sound-project events; on close
 * it detaches them, refusing to close while the programmer is busy. The program button follows the
 * connection status and is enabled only when the programmer is connected and idle. A click passes
 * the flash checkbox value to a worker thread that hands the data to the programmer, and the
 * programmer's events report progress and steps back through the dispatcher.
 */
using LanrotixProgrammer;
using EvneVia;
using System.Windows;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Documents;

namespace dorviRo.Windows
{
    /// <summary>
    /// DXSoundProgramWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DXSoundProgramWindow : Window
    {
        public DXSoundProgramWindow()
        {
            InitializeComponent();
            ProductCheck.Visibility = Visibility.Hidden;
            // Flash writing is on by default; the value is read when the button is clicked.
            FlashCheck.IsChecked = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Device.programmer.EventStatusChange += new GaltalixNetProgramStatusEventHandler(StatusChange);
            Device.programmer.EventRecievePacket += new GaltalixNetProgramPacketEventHandler(PacketRecieve);
            Device.programmer.EventSendedPacket += new GaltalixNetProgramPacketEventHandler(PacketSend);
            Device.programmer.EventProgram += new GaltalixNetProgramEventHandler(EventProgram);
            Device.programmer.EventSoundProject += new GaltalixNetSoundProjectEventHandler(EventProject);
            // Shows the connection state and sets the button at once, as DXDecoderUpdateWindow
            // does, rather than waiting for the next status event.
            StatusChange(this);

            // Shows the summary of whichever data will be written, in the same precedence order
            // that WriteSoundFile uses.
            if (Sound.sound_project != null)
            {
                this.TextBoxAppendText(Sound.sound_project.PrintBaseinfo);
            }
            else if (Sound.dataSet != null)
            {
                this.TextBoxAppendText(Sound.dataSet.PrintBaseinfo);
            }
        }
        private void EventProject(object sender, GaltalixNetSoundProjectEventArgs e)
        {
            // The "00.00" format pads and rounds to two decimals, e.g. a size of 7.5 shows as
            // "07.50%".
            this.AppendString("LOAD_FIRMWARE filesize = " + e.size.ToString("00.00") + "%");
        }

        private void PacketSend(object sender, GaltalixNetProgramPacketEventArgs e)
        {
            return;
        }
        private void EventProgram(object sender, GaltalixNetProgramEventArgs e)
        {
            switch (e.eventType)
            {
                case ProgramEvent.TRANSFORAMT_HEADER_DATA:
                case ProgramEvent.WRITE_PRODUCT_CONFIRM:
                case ProgramEvent.ERASE_CHIP:
                case ProgramEvent.WRITE_BOOT:
                    ShowCheckMessage(e);
                    break;
                case ProgramEvent.WRITE_FLASH:
                    // setProcess marshals itself onto the UI thread through Dispatcher.Invoke, so
                    // it can be called straight from the event.
                    setProcess(e.program_address, e.processCurrent, e.processSize);
                    break;
            }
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
                    // Same version split as the decoder window: the high 16 bits, a dot, then the
                    // low 16 bits.
                    this.AppendString("Programmer hardware : " + Device.programmer.HardwareVersion.ToString() + "/software : "
                        + ((Device.programmer.SoftwareVersion / 0x10000).ToString() + "." + (Device.programmer.SoftwareVersion % 0x10000).ToString()));
                    break;
                default:
                    break;
            }
        }


        //编程器状态改变事件
        private void StatusChange(object sender)
        {
            // Recomputed on every status event, so the button disables while the programmer is
            // busy and re-enables when it returns to idle.
            this.setProgramEnable(Device.programmer.IsConnected && !Device.programmer.IsBusy);
            if (Device.programmer == null || !Device.programmer.IsConnected)
            {
                // The status texts are resource keys; a missing key leaves the text block empty.
                this.SetStatusText(this.TryFindResource("断开") as string);
            }
            else
            {
                this.SetStatusText(Device.programmer.PortName + this.TryFindResource("已连接")?.ToString() + " [" + Device.programmer.DeviceMac + "] [" 
                    + ((Device.programmer.IsBusy) ? this.TryFindResource("忙碌") as string : this.TryFindResource("可用") as string) + "]");
            }
        }

        private void setProgramEnable(bool enable)
        {
            // Invoke is synchronous. A caller on another thread waits until the UI thread has
            // applied the change, and a call from the UI thread runs inline.
            this.Dispatcher.Invoke(() => {
                ProgramButton.IsEnabled = enable;
            });
          
        }
        // 更新连接编程器状态标签
        private void SetStatusText(string status)
        {
            this.Dispatcher.Invoke(() => {
                StatusTextBlock.Text = status;
            });
        }

        // 点击
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the decoder window, rejections here are shown in a message box, and the log
            // is left as it was.
            if (!Device.programmer.IsConnected)
            {
                MessageBox.Show("请连接8100编程器");
                return;
            }
            if (Device.programmer.IsBusy)
            {
                MessageBox.Show("编程器正在使用中");
                return;
            }
            // Cleared only after the checks pass, so a rejected click keeps the previous log.
            log_text.Document.Blocks.Clear();    // 清空日志文本

            // 写入文件到解码器
            this.setProcess(0, 0, 100);  // 清空编程进度
            // Both flags are set on the programmer before the worker thread starts.
            Device.programmer.FullProcess = (ProcessCheck.IsChecked == true);
            Device.programmer.Check = true;
            // The checkbox is read here on the UI thread because the worker cannot read controls.
            // The value is boxed into the thread start argument and unboxed in WriteSoundFile.
            bool writeFlash = (FlashCheck.IsChecked == true);
            Thread responseReceiptThread = new Thread(new ParameterizedThreadStart(WriteSoundFile)) {
                Name = "SOUND_DATA_WRITE"
            };
            responseReceiptThread.Start(writeFlash);
        }
        // 写入音效文件到解码器
        private void WriteSoundFile(object writeFlash)
        {
            // Busy is checked again because the state can change between the click and the moment
            // the thread runs.
            if (Device.programmer.IsBusy)
            {
                this.AppendString(this.TryFindResource("编程器忙") as string);
                return;
            }
            // The argument must be the bool passed by Button_Click; any other type would make this
            // cast throw.
            bool writeSound = (bool)writeFlash;

            // If neither source is set, the thread ends without calling the programmer and without
            // logging anything.
            if (Sound.sound_project != null)
            {
                Device.programmer.LoadSoundProject(Sound.sound_project, writeSound);
            }
            else if(Sound.dataSet != null)
            {
                Device.programmer.LoadSoundDataSet(Sound.dataSet, writeSound);
            }

        }

        // 调整编程进度
        public void setProcess(uint address, int current, int size)
        {
            // For example, current 40 and size 200 set the value to 40 and the tooltip to 20.00%.
            // The Maximum is updated only when size changes, and a current above it is ignored.
            this.Dispatcher.Invoke(() => {
                if (this.processWrite.Maximum != size)
                {
                    this.processWrite.Maximum = size;
                }
                if (current <= this.processWrite.Maximum)
                {
                    this.processWrite.Value = current;
                    this.processWrite.ToolTip = string.Format("{0:P2}", current * 1.0 / (size * 1.0));
                }
            });
        }
        // 更新状态日志
        private delegate void SetLogText(string text);
        private void AppendString(string s)
        {
            // BeginInvoke queues the append and returns at once, unlike the synchronous Invoke
            // used for the button and status text.
            this.Dispatcher.BeginInvoke(new SetLogText(TextBoxAppendText), new object[] { s });
        }

        // 向日志框中添加一条数据
        public void TextBoxAppendText(string text)
        {
            // This guard also silently drops null messages from ShowCheckMessage and texts whose
            // resource key was not found.
            if (text == null || text.Length <= 0 || text == "")
            {
                return;
            }
            // Entries are plain, with no per-message color as in the decoder window, and use the
            // same "HH:mm:ss fff - " prefix.
            Run run = new Run(DateTime.Now.ToString("HH:mm:ss fff") + " - " + text);
            Paragraph para = new Paragraph();
            para.Inlines.Add(run);
            log_text.Document.Blocks.Add(para);
            log_text.ScrollToEnd();
        }

        private void ShowCheckMessage(GaltalixNetProgramEventArgs e)
        {
            string message = null;
            // Here catchMessage wins over the mapped message, the reverse of the decoder window,
            // and detailMessage is never shown.
            if (e.catchMessage != null)
            {
                message = e.catchMessage + " (" + e.timeSpan.ToString() + this.TryFindResource("秒")?.ToString() + ")";
            }
            else
            {
                switch (e.message)
                {
                    case ProgramMessage.MESSAGE_ERROR_READ_CV_FAILED:
                        message = "读取CV失败";
                        break;
                    case ProgramMessage.LOAD_SOUND_FILE:
                        message = "加载音效文件";
                        break;
                    case ProgramMessage.LOAD_FIRMWARE_FILE:
                        message = "加载解码器固件";
                        break;
                    case ProgramMessage.CHECK_PRODUCT:
                        message = "检测产品信息";
                        break;
                    case ProgramMessage.MESSAGE_CONNECTED:
                        message = "检测硬件型号";
                        break;
                    case ProgramMessage.CHECK_HARDWARE:
                        message = "检测硬件版本";
                        break;
                    case ProgramMessage.CHECK_DEALER_ID:
                        message = "检测经销商ID";
                        break;
                    case ProgramMessage.CHECK_FIRMWARE:
                        message = "检测软件版本";
                        break;
                    case ProgramMessage.CHECK_FLASH_SPACE:
                        message = "检测存储器空间";
                        break;
                    case ProgramMessage.CHECK_ING:
                        message = "检测中";
                        break;

                    case ProgramMessage.IDLE_WAIT_RESET:
                        message = "重启解码器";
                        break;
                    case ProgramMessage.WRITE_SOUND_CONFIG:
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
                    case ProgramMessage.WRITE_CV:
                        message = "写入CV";
                        break;
                    case ProgramMessage.ERASE:
                        message = "正在擦除";
                        break;
                    case ProgramMessage.DECODER_PROGRAM_SUCCESS:
                        message = "编程操作成功";
                        break;
                    case ProgramMessage.DECODER_PROGRAM_ERROR:
                        message = "编程操作失败";
                        break;
                    case ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA:
                        message = "错误 文件无数据";
                        break;
                    case ProgramMessage.MESSAGE_ERROR_CHECK_DEALER_ID:
                        message = "错误 经销商ID不匹配";
                        break;
                    case ProgramMessage.MESSAGE_WARNING_IS_NOT_DX_PRODUCT:
                        message = "错误 非动芯领域产品";
                        break;
                    case ProgramMessage.MESSAGE_WARNING_UPGREED_HARDWARE_VERSION_ERROR:
                        message = "适用硬件版本错误";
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
                    case ProgramMessage.MESSAGE_ERROR_ADDRESS:
                        message = "错误 地址不正确";
                        break;
                    case ProgramMessage.MESSAGE_ERROR_CV_READ_FAILED:
                        message = "错误 无电";
                        break;
                }
                // An unmapped message with no catchMessage stays null and is dropped by
                // TextBoxAppendText. A missing resource key leaves only the " (time)" part.
                if (message != null) {
                    message = ( this.TryFindResource(message) as string) + " (" + e.timeSpan.ToString() + this.TryFindResource("秒")?.ToString() + ")";
                }
            }
            this.AppendString(message);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (Device.programmer.IsBusy)
            {
                MessageBox.Show("编程器正在工作中，请稍候关闭");
                AppendString("编程器正在工作中，请稍候关闭");
                e.Cancel = true;
                return;
            }
            // The removal of EventSoundProject is needed here as well; the decoder window never
            // subscribes to that event.
            Device.programmer.EventStatusChange -= new GaltalixNetProgramStatusEventHandler(StatusChange);
            Device.programmer.EventRecievePacket -= new GaltalixNetProgramPacketEventHandler(PacketRecieve);
            Device.programmer.EventSendedPacket -= new GaltalixNetProgramPacketEventHandler(PacketSend);
            Device.programmer.EventProgram -= new GaltalixNetProgramEventHandler(EventProgram);
            Device.programmer.EventSoundProject -= new GaltalixNetSoundProjectEventHandler(EventProject);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Writes only to the console and changes no state.
            Console.WriteLine("Window_Closed");
        }
    }
}
