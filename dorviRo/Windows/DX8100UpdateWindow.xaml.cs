/*
 * Updates the 8100 programmer's own firmware. Loading a .dxm file through the file button enables
 * the program button. The program button checks that a file is loaded and the programmer is
 * connected and idle, then runs LoadSelfDXMFile and WriteSelfDXM on a separate thread. Progress
 * and step messages come back through the programmer's EventProgram and EventStatusChange, which
 * may fire on that worker thread, so every UI change they cause goes through
 * Dispatcher.BeginInvoke. The handlers are attached on load and detached on close, and closing is
 * refused while the programmer is busy.
 */
using ObvoTia;
using LanrotixProgrammer;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;

namespace dorviRo.Windows
{
    /// <summary>
    /// 8100 编程器自身固件升级，与 DXDecoderUpdateWindow 同样的流程：打开 .dxm 文件，
    /// 由编程器 LoadSelfDXMFile + WriteSelfDXM 写入，进度和结果来自 EventProgram
    /// </summary>
    public partial class DX8100UpdateWindow : Window
    {
        /// <summary>
        /// Set only by a successful file load. Null means there is nothing to write.
        /// </summary>
        private DxmData dxm_project;
        private Thread update_thread;

        public DX8100UpdateWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Device.programmer.EventStatusChange += new GaltalixNetProgramStatusEventHandler(StatusChange);
            Device.programmer.EventProgram += new GaltalixNetProgramEventHandler(EventProgram);
            display_connection();
            // 加载固件文件后才能升级
            btn_program.IsEnabled = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancels the close while the programmer is busy, which also keeps the handlers
            // attached until the write finishes.
            if (Device.programmer.IsBusy)
            {
                MessageBox.Show("编程器正在工作中，请稍候关闭");
                e.Cancel = true;
                return;
            }
            // Removal works with new delegate instances because .NET matches delegates by target
            // and method.
            Device.programmer.EventStatusChange -= new GaltalixNetProgramStatusEventHandler(StatusChange);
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
                    // Clears the log of any earlier file or run.
                    log_text.Document.Blocks.Clear();
                    AppendString("Open File : " + openFileDialog.FileName + "\n");
                    dxm_project = new DxmData();
                    // If OpenProject throws, the catch resets dxm_project and disables
                    // programming, so Button_Click refuses a file that failed to load.
                    dxm_project.OpenProject(openFileDialog.FileName);
                    AppendString(dxm_project.PrintBaseinfo);
                    btn_program.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                dxm_project = null;
                btn_program.IsEnabled = false;
                MessageBox.Show(ex.Message);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Progress resets to 0 of 100 before the checks, so a refused start also shows an
            // empty bar.
            log_text.Document.Blocks.Clear();
            setProcess(0, 100);
            if (dxm_project == null)
            {
                AppendString("请先加载固件文件");
                return;
            }
            if (!Device.programmer.IsConnected)
            {
                AppendString("请连接8100编程器");
                return;
            }
            if (Device.programmer.IsBusy)
            {
                AppendString("编程器正在使用中");
                return;
            }

            Device.programmer.Check = true;

            // Stays disabled for the run. Only the success or failure message in ShowCheckMessage
            // enables it again.
            btn_program.IsEnabled = false;
            update_thread = new Thread(new ThreadStart(ProgramSelf)) {
                Name = "THREAD_UPDATE_8100"
            };
            // The write runs off the UI thread so the window keeps responding. The thread is not a
            // background thread, so it keeps the process alive until it ends.
            update_thread.Start();
        }

        private void ProgramSelf()
        {
            Device.programmer.LoadSelfDXMFile(dxm_project); // 解析固件文件
            Device.programmer.WriteSelfDXM(); // 更新编程器固件
        }

        private void SetProgramEnable(bool enable)
        {
            // Uses BeginInvoke because the caller, ShowCheckMessage, runs on whatever thread
            // raised EventProgram.
            this.Dispatcher.BeginInvoke(new Action(() => { btn_program.IsEnabled = enable; }));
        }

        private void AppendString(string log, Brush color)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Each entry is its own paragraph, prefixed with the time to the millisecond, e.g.
                // 14:03:07 042 - text.
                Paragraph para = new Paragraph(new Run(DateTime.Now.ToString("HH:mm:ss fff") + " - " + log)) { Foreground = color };
                log_text.Document.Blocks.Add(para);
                log_text.ScrollToEnd();
            }));
        }

        private void AppendString(string log)
        {
            AppendString(log, Brushes.Black);
        }

        /// <summary>
        /// Runs on the UI thread only: directly from Button_Click and through the dispatcher from
        /// EventProgram. A current value above size is ignored, so 120 of 100 leaves the bar where
        /// it was.
        /// </summary>
        private void setProcess(int current, int size)
        {
            this.processWrite.Maximum = size;
            if (current <= size)
            {
                this.processWrite.Value = current;
            }
        }

        //编程器状态改变事件
        private void StatusChange(object sender)
        {
            display_connection();
        }

        private void display_connection()
        {
            // The text is built on the calling thread, and only the assignment is marshalled to
            // the UI.
            string status = (Device.programmer == null || !Device.programmer.IsConnected) ? "Disconnect"
                : Device.programmer.PortName + " is Connect [" + Device.programmer.DeviceMac + "] [software " + Device.programmer.SoftwareVersion + "] [" + (Device.programmer.IsBusy ? "BUSY" : "READY") + "]";
            this.Dispatcher.BeginInvoke(new Action(() => { Connect_status.Text = status; }));
        }

        private void EventProgram(object sender, GaltalixNetProgramEventArgs e)
        {
            switch (e.eventType)
            {
                // These step events produce a log line. Apart from WRITE_FLASH progress, other
                // event types are ignored.
                case ProgramEvent.TRANSFORAMT_HEADER_DATA:
                case ProgramEvent.WRITE_PRODUCT_CONFIRM:
                case ProgramEvent.ERASE_CHIP:
                case ProgramEvent.WRITE_BOOT:
                    ShowCheckMessage(e);
                    break;
                case ProgramEvent.WRITE_FLASH:
                    // setProcess changes the progress bar directly, so the call is marshalled
                    // here.
                    this.Dispatcher.BeginInvoke(new Action(() => setProcess(e.processCurrent, e.processSize)));
                    break;
            }
        }

        /// <summary>
        /// 消息文字作为资源键查找，与 DXDecoderUpdateWindow 相同
        /// </summary>
        private void ShowCheckMessage(GaltalixNetProgramEventArgs e)
        {
            // Each known message maps to a Chinese resource key, not to display text. An unmapped
            // message falls back to the event's catchMessage, and when there is neither, nothing
            // is logged.
            string message = null;
            switch (e.message)
            {
                case ProgramMessage.LOAD_FIRMWARE_FILE:
                    message = "加载编程器固件";
                    break;
                case ProgramMessage.CHECK_HARDWARE:
                    message = "检测硬件版本";
                    break;
                case ProgramMessage.CHECK_FIRMWARE:
                    message = "检测软件版本";
                    break;
                case ProgramMessage.ERASE:
                    message = "正在擦除";
                    break;
                case ProgramMessage.WRITE_DECODER_BOOT:
                    message = "写入引导程序";
                    break;
                case ProgramMessage.WRITE_DECODER_FIRMWARE:
                    message = "写入主程序";
                    break;
                case ProgramMessage.MESSAGE_WARNING_UPGREED_HARDWARE_VERSION_ERROR:
                    message = "适用硬件版本错误";
                    break;
                case ProgramMessage.MESSAGE_WARNING_UPGREED_FIRMWARE_TYPE_ERROR:
                    message = "适用硬件型号错误";
                    break;
                case ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA:
                    message = "错误 文件无数据";
                    break;
                case ProgramMessage.MESSAGE_ERROR_ERASE_FAILED:
                    message = "擦除失败";
                    break;
                case ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE:
                    message = "编程器应答超时";
                    break;
                case ProgramMessage.DECODER_PROGRAM_SUCCESS:
                    message = "编程操作成功";
                    SetProgramEnable(true);
                    break;
                case ProgramMessage.DECODER_PROGRAM_ERROR:
                    message = "编程操作失败";
                    SetProgramEnable(true);
                    break;
            }
            if (message == null)
            {
                if (e.catchMessage == null)
                {
                    return;
                }
                message = e.catchMessage;
            }
            else
            {
                // The key is looked up in the window's resources so the text follows the current
                // language, then detailMessage is appended. A missing key concatenates as empty
                // text.
                message = (this.TryFindResource(message) as string) + " " + e.detailMessage;
            }
            // Appends the elapsed time with the localized unit for seconds. For example, a
            // timeSpan printing 12.5 with a unit text of s gives (12.5s).
            message += " (" + e.timeSpan.ToString() + this.TryFindResource("秒")?.ToString() + ")";
            // Success is shown in dark green, failure in dark red, and every other message in
            // black.
            AppendString(message, e.message == ProgramMessage.DECODER_PROGRAM_SUCCESS ? Brushes.DarkGreen
                : e.message == ProgramMessage.DECODER_PROGRAM_ERROR ? Brushes.DarkRed : Brushes.Black);
        }
    }
}
