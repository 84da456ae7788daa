/*
 * Drives the main window: each command property wraps one private action, and most of those
 * actions only write their own name to the operation log. Opening a file asks the file service for
 * a path, loads that file into the unit of work's data set and shows the sound-file query result
 * in a message box. Creating a file is split across two windows: the new-file action shows the
 * child window, and the subscription made in the constructor closes it again when the child
 * publishes its result under the "NewFile_Return" key. File-operation events set the progress
 * value and log one line per status.
 */
using dorviRo.Common;
using dorviRo.Services;
using dorviRo.Utilities;
using dorviRo.Windows;
using DorteLor.Data.Dtos;
using DorteLor.Data.Repositories;
using DorteLor.Data.Services;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.ViewModels
{
    public class DXMainViewModel : BaseViewModel
    {
        #region 【1】 私有字段 (_ 前缀)
        /// <summary>
        /// Opens and closes child windows by their type; here it is used only for the new-file
        /// window.
        /// </summary>
        private readonly IWindowService _windowService;
        /// <summary>
        /// Holds the data set that an opened file is loaded into and the sound-file repository that
        /// is queried after loading.
        /// </summary>
        private readonly IDecoderUnitOfWork _uow;
        private readonly DorteLor.Data.Services.IFileService _fileService;
        #endregion


        #region 【2】 数据属性 (_开头的字段作为后模型层数据)
        private string _selectedFilePath = string.Empty;
        private string _operationLog = string.Empty;
        private int _operationProgress;

        /// <summary>
        /// 最近一条操作日志
        /// </summary>
        public string OperationLog
        {
            get => _operationLog;
            // Goes through RaisePropertyChanged so bound views see each new log line; AppendLog is
            // the only writer of this property in this class.
            set => this.RaisePropertyChanged(ref _operationLog, value);
        }

        /// <summary>
        /// 文件操作进度（百分比）
        /// </summary>
        public int OperationProgress
        {
            get => _operationProgress;
            set => this.RaisePropertyChanged(ref _operationProgress, value);
        }

        public enum SelectedObjectType
        {
            Slot,
            Node,
            Connector
        }
        #endregion

        #region 【3】 命令属性 (Command)
        /// <summary>
        /// Each read of a command property builds a new RelayCommand around its action. The actions
        /// keep no per-command state, so every instance behaves the same.
        /// </summary>
        public ICommand OpenFileCommand => new RelayCommand((parameter) => OpenFileAction(parameter));
        public ICommand SaveFileCommand => new RelayCommand((parameter) => SaveFileAction(parameter));
        public ICommand NewFileCommand => new RelayCommand((parameter) => NewFileAction(parameter));
        public ICommand WriteSoundCommand => new RelayCommand((parameter) => WriteSoundAction(parameter));
        public ICommand CloseWindowCommand => new RelayCommand((parameter) => CloseWindowAction(parameter));
        public ICommand UpdateDecoderCommand => new RelayCommand((parameter) => UpdateDecoderAction(parameter));
        public ICommand AboutMeCommand => new RelayCommand((parameter) => AboutMeAction(parameter));
        public ICommand CVProgrammerCommand => new RelayCommand((parameter) => CVProgrammerAction(parameter));
        public ICommand LocoControlCommand => new RelayCommand((parameter) => LocoControlAction(parameter));
        public ICommand ChangeLanguageCommand => new RelayCommand((parameter) => ChangeLanguageAction(parameter));
        public ICommand ChangeThemeCommand => new RelayCommand((parameter) => ChangeThemeAction(parameter));
        public ICommand HelpCommand => new RelayCommand((parameter) => HelpAction(parameter));

        #endregion

        #region 【4】 构造函数
        /// <summary>
        /// The subscription made here is what closes the new-file window once that window publishes
        /// its data, so it has to exist before the child window is shown.
        /// </summary>
        public DXMainViewModel(IWindowService windowService, IDecoderUnitOfWork uow, DorteLor.Data.Services.IFileService fileService)
        {
            _windowService = windowService;
            _uow = uow;
            _fileService = fileService;

            // 核心：启动时订阅“新建返回消息”
            Helpers.DXMessageCenter.Subscribe<BaseInfoDto>("NewFile_Return", HandleChildReturnData);

        }
        #endregion

        #region 【5】 命令执行逻辑

        private void DecoderManager_OnFileOperation(object sender, FileOperationEventArgs e)
        {
            // Progress is copied for every status, including Failed, so the bound value always
            // shows the percentage the latest event carried.
            OperationProgress = e.ProgressPercentage;

            string logMsg = string.Empty;
            // Maps each of the four statuses to one log line; any other status leaves logMsg
            // empty, and the check below then skips logging.
            switch (e.Status)
            {
                case FileOperationStatus.Started:
                    logMsg = $"[{e.OperationType}] 开始操作：{e.FilePath}";
                    break;
                case FileOperationStatus.Progress:
                    logMsg = $"[{e.OperationType}] 进度：{e.ProgressPercentage}%";
                    break;
                case FileOperationStatus.Completed:
                    logMsg = $"[{e.OperationType}] 完成！耗时：{e.ElapsedMilliseconds}ms";
                    break;
                case FileOperationStatus.Failed:
                    // The null-conditional stops a failure event without an exception from
                    // throwing here; in that case the text simply ends after the colon.
                    logMsg = $"[{e.OperationType}] 失败：{e.Exception?.Message}";
                    break;
            }

            if (!string.IsNullOrEmpty(logMsg))
            {
                AppendLog(logMsg);
            }
        }

        private void AppendLog(string message)
        {
            // Replaces the log text instead of adding to it, so OperationLog only ever holds the
            // newest stamped line, for example "14:05:09 - SaveFileAction" followed by a newline.
            OperationLog = $"{DateTime.Now:HH:mm:ss} - {message}{Environment.NewLine}";
            Console.WriteLine(OperationLog);
        }


        /// <summary>
        /// Runs when DXNewFileViewModel publishes its filled BaseInfoDto; the DTO is not read here,
        /// and only the child window is closed.
        /// </summary>
        private void HandleChildReturnData(BaseInfoDto info)
        {
            _windowService.Close<DXNewFileWindow>();
        }


        private void WriteSoundAction(object? parameter)
        {
            AppendLog("WriteSoundAction");
        }

        private void OpenFileAction(object? parameter)
        {
            try
            {
                // 1. 获取路径 (UI 交互留在 ViewModel 是可以的)
                string? path = _fileService.ShowOpenFileDialog("音效文件|*.dxsp;*.dxsd");
                // A null or empty path ends the action before anything is loaded or shown.
                if (string.IsNullOrEmpty(path)) return;

                // 2. 核心加载逻辑
                _fileService.LoadXml(_uow.DataSet, path);

                // Reports the load by showing the ToString text of the sound-file repository
                // query.
                System.Windows.Forms.MessageBox.Show(_uow.SoundFileRepo.Query().ToString());
            }
            catch (Exception ex)
            {
                // Any exception from the dialog, the load or the query is shown as a message box,
                // so none of them leaves the command.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void NewFileAction(object? parameter)
        {
            // Only opens the child window; its result comes back through the NewFile_Return
            // subscription.
            _windowService.Show<DXNewFileWindow>();
        }


        private void SaveFileAction(object? parameter)
        {
            AppendLog("SaveFileAction");
        }

        private void UpdateDecoderAction(object? parameter)
        {
            AppendLog("UpdateDecoderAction");
        }

        private void AboutMeAction(object? parameter)
        {
            AppendLog("AboutMeAction");
        }

        private void CVProgrammerAction(object? parameter)
        {
            AppendLog("CVProgrammerAction");
        }

        private void LocoControlAction(object? parameter)
        {
            AppendLog("LocoControlAction");
        }

        private void ChangeLanguageAction(object? parameter)
        {
            AppendLog("ChangeLanguageAction");
        }

        private void ChangeThemeAction(object? parameter)
        {
            AppendLog("ChangeThemeAction");
        }

        private void HelpAction(object? parameter)
        {
            AppendLog("HelpAction");
        }

        private void CloseWindowAction(object? parameter)
        {
            // Only logs the call; no window is closed here.
            AppendLog("CloseWindowAction");
        }


        #endregion
    }
}
