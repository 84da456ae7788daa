/*
 * Backs the new-file dialog: picking a decoder module decides whether the engine-type choice is
 * shown, may fix the hardware version, and enables the next step. Creating a file packs the
 * module, engine type and hardware version into a BaseInfoDto, has the default-data generator fill
 * it, publishes it under "NewFile_Return" for the main window, and then closes this window. Both
 * selection lists hold tuples of display text and value.
 */
using dorviRo.Common;
using dorviRo.Helpers;
using dorviRo.Services;
using dorviRo.Utilities;
using dorviRo.Windows;
using DorteLor;
using DorteLor.Data.Dtos;
using DorteLor.Data.Enums;
using DorteLor.Data.Services;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace dorviRo.ViewModels
{
    public class DXNewFileViewModel : BaseViewModel
    {

        #region 【1】 私有字段 (_ 前缀)
        /// <summary>
        /// Setting these public fields directly skips the change notification that IsTypeShow and
        /// IsNextEnabled raise.
        /// </summary>
        public bool _isTypeShow;
        public bool _isNextEnabled;

        /// <summary>
        /// These defaults match the DCC branch of SelectDecoderModuleAction: DCC with hardware
        /// version 1.
        /// </summary>
        private int _hardWare = 1;
        private DecoderModule _module = DecoderModule.DCC;
        private EngineType _type;

        private readonly IWindowService _windowService;
        private readonly DorteLor.Data.Services.DefaultDataGenerator _generator;
        #endregion


        #region 【2】 数据属性 

        /// <summary>
        /// Always false in this code; it is exposed as a property so views can bind to it.
        /// </summary>
        public bool IsDebug => false;

        public bool IsTypeShow
        {
            get => _isTypeShow;
            set => this.RaisePropertyChanged(ref _isTypeShow, value);
        }

        public bool IsNextEnabled
        {
            get => _isNextEnabled;
            set => this.RaisePropertyChanged(ref _isNextEnabled, value);
        }


        public ObservableCollection<object> HardWares { get; set; }
        public ObservableCollection<object> EngineTypes { get; set; }

        public int SelectedHardWare
        {
            get { return _hardWare; }
            set { this.RaisePropertyChanged(ref _hardWare, value); }
        }


        public EngineType SelectedType
        {
            get { return _type; }
            set { this.RaisePropertyChanged(ref _type, value); }
        }


        public DecoderModule SelectedModule
        {
            get { return _module; }
            set { this.RaisePropertyChanged(ref _module, value); }
        }


        #endregion

        #region 【3】 命令属性 (Command)
        public ICommand SelectDecoderModuleCommand => new RelayCommand((parameter) => SelectDecoderModuleAction(parameter));
        public ICommand CreateFileCommand => new RelayCommand((parameter) => CreateFileAction(parameter));
        public ICommand WindowClosingCommand => new RelayCommand((parameter) => ExecuteWindowClosing(parameter));
        public ICommand WindowClosedCommand => new RelayCommand((parameter) => ExecuteWindowClosed(parameter));
        #endregion

        #region 【4】 构造函数
        public DXNewFileViewModel(IWindowService windowService, DorteLor.Data.Services.DefaultDataGenerator generator)
        {
            _windowService = windowService;
            _generator = generator;

            // Each item pairs the display text with the hardware version number it stands for.
            HardWares = new ObservableCollection<object>
            {
                ("1", 1),
                ("2", 2)
            };

            EngineTypes = new ObservableCollection<object>
            {
                ("蒸汽", Engine_Type.ET_STEAM),
                ("内燃/电力", Engine_Type.ET_DIESEL_ELEC)
            };
        }

        #endregion

        #region 【5】 命令执行逻辑

        /// <summary>
        /// The generator runs before the message is published, so the subscriber receives an object
        /// that is already filled.
        /// </summary>
        private void CreateFileAction(object? parameter)
        {

            BaseInfoDto data = new()
            {
                DecoderModule = SelectedModule,    // 绑定当前界面选择的型号
                EngineType = SelectedType,    // 绑定选择的车辆类型
                HardwareVersion = SelectedHardWare     // 绑定硬件版本
                
            };

            // 调用公共逻辑生成数据
            _generator.GenerateDefault(data);


            // 核心：通过消息中心通知 Main 窗口处理业务
            DXMessageCenter.Publish("NewFile_Return", data);

            // 关闭当前窗口
            ExecuteWindowClosing(null);
        }


        private void SelectDecoderModuleAction(object? parameter)
        {
            // The parameter must be a boxed DecoderModule; any other type fails the cast, and a
            // null parameter throws.
            SelectedModule = (DecoderModule)parameter;

            // Relies on enum order: WT32 and every module declared before it show the engine-type
            // choice and keep the current hardware version. Later modules hide the choice and fix
            // the version, to 1 for DCC and to 2 for any other module.
            if (SelectedModule <= DecoderModule.WT32)
            {
                IsTypeShow = true;
            }
            else
            {
                IsTypeShow = false;
                if (SelectedModule == DecoderModule.DCC)
                {
                    SelectedHardWare = 1;
                }
                else
                {
                    SelectedHardWare = 2;
                }
            }

            // Any module choice enables the next step, whichever branch ran above.
            IsNextEnabled = true;
        }


        private void ExecuteWindowClosing(object? parameter)
        {
            // Also reached from CreateFileAction, so the window is closed both here and by the
            // main window's NewFile_Return handler.
            _windowService.Close<DXNewFileWindow>();
        }

        // 窗口关闭后执行
        private void ExecuteWindowClosed(object? obj)
        {
        }

        #endregion
    }
}
