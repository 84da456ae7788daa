/*
 * Holds a popup's state for binding: whether it shows, whether the rest of the UI is enabled,
 * progress or success of an operation, and a message with its brush. IsShow, IsSuccess and
 * IsProgress each update a dependent property, so among the brush-setting calls the last one
 * decides the color.
 */
using System.Windows;
using System.Windows.Media;
using dorviRo.Utilities;

namespace dorviRo.Model
{
    /// <summary>
    /// 弹窗模型
    /// </summary>
    public class DXPopupModel : BaseViewModel
    {
        public DXPopupModel()
        {
        }

        private bool _isEnable = true;
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable
        {
            get => _isEnable;
            set => RaisePropertyChanged(ref _isEnable, value, nameof(IsEnable));
        }

        private bool _isSuccess = true;
        /// <summary>
        /// 是否操作成功
        /// </summary>
        public bool IsSuccess
        {
            get => _isSuccess;
            set
            {
                RaisePropertyChanged(ref _isSuccess, value, nameof(IsSuccess));
                // Runs on every assignment, so setting IsSuccess after IsProgress replaces the
                // in-progress brush with green or red.
                DescriptionBrush = value ? GreenColor : RedColor;
            }
        }

        private bool _isProgress;
        /// <summary>
        /// 是否操作中
        /// </summary>
        public bool IsProgress
        {
            get => _isProgress;
            set
            {
                RaisePropertyChanged(ref _isProgress, value, nameof(IsProgress));
                // Setting IsProgress to false leaves the brush unchanged.
                if (value)
                {
                    DescriptionBrush = BlackColor;
                }
            }
        }

        private bool _isShow;
        /// <summary>
        /// 是否显示弹窗
        /// </summary>
        public bool IsShow
        {
            get => _isShow;
            set
            {
                RaisePropertyChanged(ref _isShow, value, nameof(IsShow));
                // Showing the popup turns IsEnable off, and hiding it turns IsEnable back on.
                IsEnable = !value;
            }
        }


        private string _description;
        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description
        {
            get => _description;
            set => RaisePropertyChanged(ref _description, value, nameof(Description));
        }

        /// <summary>
        /// Stays null until IsSuccess or IsProgress is first assigned, even though _isSuccess
        /// starts as true.
        /// </summary>
        private SolidColorBrush descriptionBrush;
        private readonly SolidColorBrush GreenColor = new SolidColorBrush(Colors.Green);
        /// <summary>
        /// Read from the application resources when the object is created, so Application.Current
        /// must exist by then. A resource under this key that is not a SolidColorBrush makes the
        /// cast throw.
        /// </summary>
        private readonly SolidColorBrush BlackColor = (SolidColorBrush)Application.Current.Resources["Window.Static.Foreground"];
        private readonly SolidColorBrush RedColor = new SolidColorBrush(Colors.Red);

        public SolidColorBrush DescriptionBrush
        {
            get => descriptionBrush;
            set => RaisePropertyChanged(ref descriptionBrush, value, nameof(DescriptionBrush));
        }
    }
}
