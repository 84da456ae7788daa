/*
 * Main window that watches a shared programmer device, loads or creates sound projects and hosts
 * the matching editor page. The constructor subscribes to Device.programmer status changes and
 * starts auto-connect. On each status change the status text is updated through the dispatcher,
 * and once per connection the device's software version is compared with CurrentVersion to offer
 * an update. Projects live in the static Sound holder: loading or creating clears both slots, then
 * fills at most one of Sound.dataSet (.dxsd) or Sound.sound_project (.dxsp) and attaches this
 * window's handlers, and Sound_project_OnLoad swaps in the editor page and flash-size gauge. Theme
 * and language are read from the exe's app settings on load and written back when the user changes
 * them from the menu.
 */
using dorviRo.Windows;
using ObvoTia;
using LanrotixProgrammer;
using DorteLor;
using DorteLor.Model;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using dorviRo.Themes;
using dorviRo.newSound;
using System.Net;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MenuItem = System.Windows.Controls.MenuItem;
using DragEventArgs = System.Windows.DragEventArgs;
using Image = System.Windows.Controls.Image;
using Menu = System.Windows.Controls.Menu;

namespace dorviRo
{
    public partial class Window2 : Window
    {
        /// <summary>
        /// Path of the most recently opened, loaded or saved file, overwritten by each of those
        /// actions.
        /// </summary>
        private string file_name;
        public App CurrentApplication { get; set; }
        /// <summary>
        /// Compared with Device.programmer.SoftwareVersion in both directions: with 12 here, a
        /// device reporting 11 makes NeedUpdateDevice8100 true, 13 makes NeedUpdateApplication
        /// true, and 12 makes both false.
        /// </summary>
        private ushort CurrentVersion = 12;
        /// <summary>
        /// Keeps the update prompt to once per connection; HaveUpdateVersion sets it and
        /// StatusChange clears it when the device is disconnected.
        /// </summary>
        private bool isUpdatePrompt = false;

        public Window2()
        {
            // Must run first so FileMenuItem and OutMenuItem exist before the export item is
            // inserted below.
            InitializeComponent();
            // StatusChange is subscribed before auto-connect starts, so the status changes that
            // auto-connect raises reach this window.
            InitProgrammer();

            // Pack URI of an image built into the application assembly, used as the export menu
            // icon.
            string fileLocation = "pack://application:,,,/Assets/Image/BIN.png";
            Image MenuBinX = new Image();
            MenuBinX.Source = new BitmapImage(new Uri(fileLocation));
            MenuItem x = new MenuItem() { Header = (this.TryFindResource("导出") as string)};
            Image y = new Image();
            y.Source = new BitmapImage(new Uri(fileLocation));
            x.Icon = MenuBinX;
            x.Click += InputBin_Click;
            // The export item goes into the File menu, just above Exit. Its header follows the
            // language dictionary, which Window_Loaded replaces after this constructor has run.
            x.SetResourceReference(MenuItem.HeaderProperty, "导出");
            FileMenuItem.Items.Insert(FileMenuItem.Items.IndexOf(OutMenuItem), x);
            MenuItem InputBin = new MenuItem() { Icon = y, Padding = new Thickness(0, 0, 0, 20), BorderThickness = new Thickness(0, 0, 0, 0) };
            InputBin.Click += InputBin_Click;
        }

        private void InitProgrammer()
        {
            // StatusChange only posts text updates through the dispatcher, so it works whichever
            // thread raises the event.
            Device.programmer.EventStatusChange += StatusChange;
            Device.programmer.StartAutoConnect();
        }

        private void StatusChange(object sender)
        {
            // When the programmer is missing or disconnected, clearing the guard lets the next
            // connection run the version check again.
            if (Device.programmer == null || !Device.programmer.IsConnected)
            {
                isUpdatePrompt = false;
                SetConnectStatusText("断开");
                return;
            }

            // Builds e.g. "COM3 [12] [connected] [available]" from the port, the version and two
            // labels looked up from the current language dictionary at call time.
            SetConnectStatusText(Device.programmer.PortName + " [" + Device.programmer.SoftwareVersion.ToString() + "] [" + this.TryFindResource("已连接") + "] [" + (Device.programmer.IsBusy ? this.TryFindResource("忙碌") as string : this.TryFindResource("可用") as string) + "]");
            // The version check runs only once the device reports a non-empty port name and a
            // version above zero, so a half-initialised connection does not trigger a prompt.
            if (Device.programmer.IsConnected)
            {
                if (Device.programmer.PortName.Length > 0)
                {
                    if (Device.programmer.SoftwareVersion > 0)
                    {
                        HaveUpdateVersion();
                    }
                }
            }
        }

        private delegate void SetLogText(string text);

        /// <summary>
        /// BeginInvoke queues the assignment on the UI thread and returns at once, so a caller on
        /// another thread never waits for the UI.
        /// </summary>
        private void SetConnectStatusText(string status)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { DeviceStatusTextBlock.Text = status; }));
        }

        private delegate void ShowUpdateWindow();

        /// <summary>
        /// Queues Show8100UpdateWindow on the UI thread, so the modal update dialog opens after the
        /// current work there has finished.
        /// </summary>
        private void setShowUpdateWindow(bool auto)
        {
            this.Dispatcher.BeginInvoke(new ShowUpdateWindow(Show8100UpdateWindow));
        }

        /// <summary>
        /// Writes the control directly, so it is only usable from the UI thread.
        /// </summary>
        private void ConnectStatus(string status)
        {
            DeviceStatusTextBlock.Text = status;
        }

        /// <summary>
        /// Stores the path and loads the project; any exception is shown in an owned modal alert
        /// whose button text comes from the confirm resource.
        /// </summary>
        public void LoadFile(string file)
        {
            try
            {
                file_name = file;
                LoadSoundProject(file);
            }
            catch (Exception ex)
            {
                new DXAlertWindow(ex.Message, this.TryFindResource("确认") as string, null) { ShowInTaskbar = false, Owner = this}.ShowDialog();
            }
        }

        private void AlertOtherAction()
        {
            // Setting "2" selects the English support page and any other value the other page; the
            // page is opened by passing it to explorer.exe.
            string url = ConfigurationManager.AppSettings["Language"].Equals("2") ? "https://support.vendor.example/en-web/dcc8100.html" : "https://www.vendor.example/cn-web/dcc8100.html";
            Process.Start("explorer.exe", url);
        }

        public bool NeedUpdateApplication()
        {
            // True when the device reports a newer version than this application.
            return CurrentVersion < Device.programmer.SoftwareVersion;
        }

        public bool NeedUpdateDevice8100()
        {
            // True when the device reports an older version than this application.
            return CurrentVersion > Device.programmer.SoftwareVersion;
        }

        private void HaveUpdateVersion()
        {
            // Already prompted on this connection, so later status changes do nothing until a
            // disconnect resets the guard.
            if (isUpdatePrompt)
            {
                return;
            }

            // The guard is set before any dialog opens, so status events that arrive while the
            // message box is up return early instead of prompting again.
            isUpdatePrompt = true;
            // Application older than the device: on OK the support page opens and the update
            // window is also queued. Device older: the update window is queued with no question.
            // Equal versions: nothing happens.
            if (NeedUpdateApplication())
            {
                if (MessageBox.Show(this.TryFindResource("请更新应用程序") as string, "升级", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    AlertOtherAction();
                    setShowUpdateWindow(true);
                }
            }
            else if(NeedUpdateDevice8100())
            {
                setShowUpdateWindow(true);
            }
        }

        /// <summary>
        /// Downloads a text file synchronously and returns its whole body; any failure, network or
        /// otherwise, yields an empty string, so callers must treat "" as "no version known".
        /// </summary>
        public string GetNewVersion()
        {
            try
            {
                HttpWebRequest httprequest = (HttpWebRequest)WebRequest.Create("http://www.vendor.example/download/ver8100.txt");
                HttpWebResponse httpreponse = (HttpWebResponse)httprequest.GetResponse();
                StreamReader httpreader = new StreamReader(httpreponse.GetResponseStream());
                return httpreader.ReadToEnd();
            }
            catch(Exception)
            {
                return "";
            }
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Only logs the drop; no dragged data is read.
            Console.WriteLine("Window_Drop");
        }

        /// <summary>
        /// The extension and filter follow whichever project kind is loaded, with dataSet checked
        /// first; with no project loaded the thrown exception lands in the catch and shows the
        /// generic failure text.
        /// </summary>
        private void SaveFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var saveFileDialog = new SaveFileDialog();
                if (Sound.dataSet != null)
                {
                    saveFileDialog.DefaultExt = "dxsd";
                    saveFileDialog.Filter = "音效文件|*.dxsd";
                }
                else if (Sound.sound_project != null)
                {
                    saveFileDialog.DefaultExt = "dxsp";
                    saveFileDialog.Filter = "音效文件|*.dxsp";
                }
                else
                {
                    throw new Exception("Save null file");
                }

                if (saveFileDialog.ShowDialog() == true)
                {
                    file_name = saveFileDialog.FileName;
                    if (Sound.dataSet != null)
                    {
                        Sound.dataSet.SaveProjectAsync(file_name);
                    }
                    else if (Sound.sound_project != null)
                    {
                        // Every .dxsp save first sets Sound_Mac_ID to 0xFFFFFFFF, replacing
                        // whatever value the project held.
                        Sound.sound_project.Sound_Mac_ID = 0xFFFFFFFF;
                        Sound.sound_project.SaveProjectAsync(file_name);
                    }
                }
            }
            catch
            {
                MessageBox.Show("保存失败");
            }
        }

        /// <summary>
        /// Exports only a .dxsd project; with a .dxsp project or none loaded, the thrown exception
        /// shows the failure text with its message appended.
        /// </summary>
        private void InputBin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Sound.dataSet == null)
                {
                    throw new Exception("Save null file");
                }

                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = "bin";
                saveFileDialog.Filter = "BIN|*.bin";

                if (saveFileDialog.ShowDialog() == true)
                {
                    file_name = saveFileDialog.FileName;
                    // The byte array returned by the decoder configuration call is written as the
                    // whole file, replacing any existing file at that path.
                    var data = Sound.dataSet.Decoder_80XX_SoundConfig(true);
                    File.WriteAllBytes(file_name, data);
                    MessageBox.Show(this, "保存成功");
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(this, "保存失败\n " + ex.Message);
            }
        }

        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // One filter covers both project kinds; LoadSoundProject picks the loader from the
                // chosen name.
                var dlg = new OpenFileDialog();
                dlg.Filter = "音效文件|*.dxsp;*.dxsd";
                if (dlg.ShowDialog() == true)
                {
                    file_name = dlg.FileName;
                    LoadSoundProject(file_name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void OutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Handlers are removed from the previous project before it is dropped, so an old project
        /// can no longer update this window. The kind is then chosen by substring with .dxsp tested
        /// first: "a.dxsp" gives a SoundProject, "a.dxsd" a data set, and a name containing neither
        /// leaves both slots null.
        /// </summary>
        private void LoadSoundProject(string file)
        {
            if (Sound.dataSet != null)
            {
                Sound.dataSet.OnLoad -= Sound_project_OnLoad;
                Sound.dataSet.OnSave -= Sound_project_OnSave;
                Sound.dataSet.SoundFileAddCompleted -= DataSet_SoundFileAddCompleted;
                // Deletion reuses the add handler because both only need the used flash size
                // recalculated.
                Sound.dataSet.SoundFileDeleteCompleted -= DataSet_SoundFileAddCompleted;
                Sound.dataSet = null;
            }

            if (Sound.sound_project != null)
            {
                Sound.sound_project.OnLoad -= Sound_project_OnLoad;
                Sound.sound_project.OnSave -= Sound_project_OnSave;
                Sound.sound_project.SoundFileAddCompleted -= SoundProject_SoundFileAddCompleted;
                Sound.sound_project.SoundFileDeleteCompleted -= SoundProject_SoundFileAddCompleted;
                Sound.sound_project = null;
            }

            if (file.Contains(".dxsp"))
            {
                // Handlers are attached before OpenProject so that an OnLoad raised while opening
                // reaches Sound_project_OnLoad.
                Sound.sound_project = new SoundProject();
                Sound.sound_project.OnLoad += Sound_project_OnLoad;
                Sound.sound_project.OnSave += Sound_project_OnSave;
                Sound.sound_project.SoundFileAddCompleted += SoundProject_SoundFileAddCompleted;
                Sound.sound_project.SoundFileDeleteCompleted += SoundProject_SoundFileAddCompleted;
                Sound.sound_project.OpenProject(file);
            }
            else if (file.Contains(".dxsd"))
            {
                Sound.dataSet = new SoundProjectDataSet();
                Sound.dataSet.OnLoad += Sound_project_OnLoad;
                Sound.dataSet.OnSave += Sound_project_OnSave;
                Sound.dataSet.SoundFileAddCompleted += DataSet_SoundFileAddCompleted;
                Sound.dataSet.SoundFileDeleteCompleted += DataSet_SoundFileAddCompleted;
                Sound.dataSet.OpenProject(file);   
            }
        }

        /// <summary>
        /// Also handles deletions; on success the used size becomes SoundDataLength times 8, e.g. a
        /// length of 1000 gives 8000.
        /// </summary>
        private void SoundProject_SoundFileAddCompleted(object sender, bool success, string message)
        {
            if (success)
            {
                FlashSizeControl.CurrentSize = (uint)Sound.sound_project.SoundDataLength * 8;
            }   
        }

        /// <summary>
        /// Only logs the data set; the message and result are not used.
        /// </summary>
        private void Sound_project_OnSave(object sender, string msg, bool result)
        {
            Console.WriteLine(Sound.dataSet);
        }

        /// <summary>
        /// Failed loads leave the UI untouched. The sender is compared by reference with
        /// Sound.dataSet, and any other sender is treated as Sound.sound_project.
        /// </summary>
        private void Sound_project_OnLoad(object sender, string msg, bool result)
        {
            if (result == false)
            {
                return;
            }

            FlashSizeControl.Visibility = Visibility.Visible;
            DecoderNameTextBlock.Text = "";
            if (sender == Sound.dataSet)
            {
                // Invoke runs the page swap on the UI thread and waits for it, so the gauge values
                // below are set after the new page is in place.
                this.Dispatcher.Invoke(new Action(() =>
                {

                    saveButton.IsEnabled = true;
                    saveMenuItem.IsEnabled = true;
                    var page = new newSound.DXSoundPage();
                    DecoderNameTextBlock.Text = Sound.dataSet.Decoder_Module.ToString();
                    Page_Control.Content = new System.Windows.Controls.Frame() { Content = page };
                }));
                // A data set reports its capacity and used size directly, while the other branch
                // derives the used size as SoundDataLength times 8 against Flash_Size.
                FlashSizeControl.MaxSize = Sound.dataSet.Total_Size;
                FlashSizeControl.CurrentSize = Sound.dataSet.Current_Size;
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    saveButton.IsEnabled = true;
                    saveMenuItem.IsEnabled = true;
                    DecoderNameTextBlock.Text = Sound.sound_project.Decoder_Moudle;
                    var page = new DXSoundConfigPage(Sound.sound_project);
                    Page_Control.Content = new System.Windows.Controls.Frame() { Content = page };
                }));
                FlashSizeControl.MaxSize = (uint)Sound.sound_project.Flash_Size;
                FlashSizeControl.CurrentSize =(uint) Sound.sound_project.SoundDataLength * 8;
            }
        }

        /// <summary>
        /// Also handles deletions; on success the gauge takes the data set's own Current_Size.
        /// </summary>
        private void DataSet_SoundFileAddCompleted(object sender, bool success, string message)
        {
            if (success)
            {
                FlashSizeControl.CurrentSize = Sound.dataSet.Current_Size;
            }
        }

        private void NewFile_Click(object sender, RoutedEventArgs e)
        {

            // Modal and owned by this window; the project is built in the saveClick callback, not
            // after ShowDialog returns.
            SelectTypeWindow window = new SelectTypeWindow();
            window.saveClick += SelectWindow_saveClick1;
            window.ShowInTaskbar = false;
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// A new project has no file to open, so each branch raises the load handler itself with a
        /// success result to show the editor page.
        /// </summary>
        private void SelectWindow_saveClick1(Decoder_Module module, Engine_Type type, byte hardware)
        {
            Sound.dataSet = null;
            Sound.sound_project = null;
            // Txd and TC modules build a SoundProject from decoder and engine types; every other
            // module builds a data set that also takes the hardware byte.
            if (module == Decoder_Module.Txd || module == Decoder_Module.TC)
            {
                var txd_type = module == Decoder_Module.Txd ? DECODER_TYPE.Txd_Sound : DECODER_TYPE.TC_Sound;
                // An engine type of 0 maps to Steam, and any other value maps to DV.
                var engine_type = type == 0 ? ENGINE_TYPE.Steam : ENGINE_TYPE.DV;
                Sound.sound_project = new SoundProject(txd_type, engine_type);
                Sound.sound_project.OnLoad += Sound_project_OnLoad;
                Sound.sound_project.OnSave += Sound_project_OnSave;
                Sound.sound_project.SoundFileAddCompleted += SoundProject_SoundFileAddCompleted;
                Sound.sound_project.SoundFileDeleteCompleted += SoundProject_SoundFileAddCompleted;
                Sound_project_OnLoad(Sound.sound_project, "", true);
            }
            else
            {
                Sound.dataSet = new SoundProjectDataSet(module, type, hardware);
                // New data-set projects always start with a dealer ID of "255".
                Sound.dataSet.Dealer_ID = "255";
                Sound.dataSet.OnLoad += Sound_project_OnLoad;
                Sound.dataSet.OnSave += Sound_project_OnSave;
                Sound.dataSet.SoundFileAddCompleted += DataSet_SoundFileAddCompleted;
                Sound.dataSet.SoundFileDeleteCompleted += DataSet_SoundFileAddCompleted;
                Sound_project_OnLoad(Sound.dataSet, "", true);
            }
        }

        private void AboutMe_Click(object sender, RoutedEventArgs e)
        {
            // Modeless and owned, so it stays above this window without blocking it.
            new DXAboutMeWindow() { ShowInTaskbar = false, Owner = this }.Show();
        }

        /// <summary>
        /// Opened modally, so the caller's dispatched callback does not return until the user
        /// closes the update window.
        /// </summary>
        private void Show8100UpdateWindow()
        {
            var galtalix8100UpdateWindow = new DX8100UpdateWindow
            {
                ShowInTaskbar = false,
                Owner = this,
            };
            galtalix8100UpdateWindow.ShowDialog();
        }

        private void UpdateDecoder_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            new DXDecoderUpdateWindow() { ShowInTaskbar = false, Owner = this}.Show();
        }

        private void BurnSound_Click(object sender, RoutedEventArgs e)
        {
            // Programming needs a loaded or newly created project of either kind; otherwise a
            // localised message is shown and no window opens.
            if (Sound.dataSet == null && Sound.sound_project == null)
            {
                MessageBox.Show(this.TryFindResource("请先加载音效文件") as string);
                return;
            }

            new DXSoundProgramWindow() { ShowInTaskbar = false, Owner = this}.Show();
        }


        private void CV_Click(object sender, RoutedEventArgs e)
        {
            new DXCVManagerWindow()
            {
                WindowStyle = WindowStyle.SingleBorderWindow,
                ShowInTaskbar = false,
                Owner = this
            }.Show();
        }

        /// <summary>
        /// Stops auto-connect when this window closes, so the shared programmer stops reconnecting.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (Device.programmer != null)
            {
                Device.programmer.StopAutoConnect();
            }  
        }

        private void loco_Click(object sender, RoutedEventArgs e)
        {
            new DXLocoControlWindow()
            {
                ShowInTaskbar = false,
                Owner = this
            }.Show();
        }

        /// <summary>
        /// A Theme setting of "0" to "5" selects a theme; any other value, including a missing
        /// setting, falls back to LightTheme.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // set Theme
            var theme = ConfigurationManager.AppSettings["Theme"];
            switch (theme)
            {
                case "0":
                    ThemesController.SetTheme(ThemeType.DeepDark);
                    break;
                case "1":
                    ThemesController.SetTheme(ThemeType.SoftDark);
                    break;
                case "2":
                    ThemesController.SetTheme(ThemeType.DarkGreyTheme);
                    break;
                case "3":
                    ThemesController.SetTheme(ThemeType.GreyTheme);
                    break;
                case "4":
                    ThemesController.SetTheme(ThemeType.LightTheme);
                    break;
                case "5":
                    ThemesController.SetTheme(ThemeType.RedBlackTheme);
                    break;
                default:
                    ThemesController.SetTheme(ThemeType.LightTheme);
                    break;
            }

            // set language
            var language = ConfigurationManager.AppSettings["Language"];
            // Language "0" and "1" select the two Chinese dictionaries, and "2" or any other value
            // selects English.
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            switch (language)
            {
                case "0":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_SimplifiedChinese.xaml", UriKind.Absolute);
                    break;
                case "1":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_TraditionalChinese.xaml", UriKind.Absolute);
                    break;
                case "2":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_English.xaml", UriKind.Absolute);
                    break;
                default:
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_English.xaml", UriKind.Absolute);
                    break;
            }

            // Replacing the merged dictionary at index 3 updates every DynamicResource and
            // SetResourceReference use, such as the export menu header. The application resources
            // must already hold at least four merged dictionaries, or this indexer throws.
            Application.Current.Resources.MergedDictionaries[3] = resourceDictionary;
        }

        private void ChangeTheme(object sender, RoutedEventArgs e)
        {
            // The clicked item's Uid selects the theme; an unlisted Uid leaves the current theme
            // but is still saved below.
            switch ((sender as MenuItem).Uid)
            {
                case "0":
                    ThemesController.SetTheme(ThemeType.DeepDark);
                    break;
                case "1":
                    ThemesController.SetTheme(ThemeType.SoftDark);
                    break;
                case "2":
                    ThemesController.SetTheme(ThemeType.DarkGreyTheme);
                    break;
                case "3":
                    ThemesController.SetTheme(ThemeType.GreyTheme);
                    break;
                case "4":
                    ThemesController.SetTheme(ThemeType.LightTheme);
                    break;
                case "5":
                    ThemesController.SetTheme(ThemeType.RedBlackTheme);
                    break;
            }

            try
            {
                // Writes to the exe's configuration file; if the Theme key is missing or the file
                // cannot be saved, the exception is shown and the theme change stays for this
                // session only.
                Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                cfa.AppSettings.Settings["Theme"].Value = (sender as MenuItem).Uid;
                cfa.Save();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            // Marks the routed Click as handled so it does not bubble up to parent menu items.
            e.Handled = true;
        }

        private void ChangeLanguage(object sender, RoutedEventArgs e)
        {
            ResourceDictionary resourceDictionary = new ResourceDictionary();
            // Uses the same Uid scheme as the Language setting that Window_Loaded reads, so the
            // saved choice is restored on the next start.
            switch ((sender as MenuItem).Uid)
            {
                case "0":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_SimplifiedChinese.xaml", UriKind.Absolute);
                    break;
                case "1":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_TraditionalChinese.xaml", UriKind.Absolute);
                    break;
                case "2":
                    resourceDictionary.Source = new Uri("pack://application:,,,/Resources/language_English.xaml", UriKind.Absolute);
                    break;
            }

            try
            {
                // Swapping index 3 relabels the open UI at once; a failure is shown and the
                // setting is still saved below.
                Application.Current.Resources.MergedDictionaries[3] = resourceDictionary;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            try
            {
                Configuration cfa = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                cfa.AppSettings.Settings["Language"].Value = (sender as MenuItem).Uid;
                cfa.Save();
                // Marked handled only after the setting is saved; if saving fails, the Click keeps
                // bubbling.
                e.Handled = true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
    }
}
