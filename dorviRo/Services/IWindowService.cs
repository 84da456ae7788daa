/*
 * Declares window control by type: show a window modeless or modal, close it, or close by view
 * model type.
 */
using System.Windows;

namespace dorviRo.Services
{
    /// <summary>
    /// 将窗口的管理交由服务类来实现
    /// </summary>
    public interface IWindowService
    {
        void Show<TWindow>() where TWindow : Window;
        void ShowDialog<TWindow>() where TWindow : Window;
        void Close<TWindow>() where TWindow : Window;
        void CloseByViewModel<TViewModel>();
    }
}
