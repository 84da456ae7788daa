/*
 * Shows and closes windows resolved from App.Services, keeping at most one instance per window
 * type in a dictionary. GetWindow creates and caches a window on first use and subscribes to its
 * Closed event, so the entry is removed when the window closes. A later Show then resolves a new
 * instance instead of reusing a closed window.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace dorviRo.Services
{
    /// <summary>
    /// 窗口由 App.Services 创建，按类型各保留一个实例，窗口关闭后移除，所以重复关闭不会出错
    /// </summary>
    public class WindowService : IWindowService
    {
        private readonly Dictionary<Type, Window> _windows = new Dictionary<Type, Window>();

        public void Show<TWindow>() where TWindow : Window
        {
            GetWindow<TWindow>().Show();
        }

        public void ShowDialog<TWindow>() where TWindow : Window
        {
            GetWindow<TWindow>().ShowDialog();
        }

        public void Close<TWindow>() where TWindow : Window
        {
            Window window;
            if (_windows.TryGetValue(typeof(TWindow), out window))
            {
                window.Close();
            }
        }

        public void CloseByViewModel<TViewModel>()
        {
            // ToList takes a snapshot of the matches first, because each Close can raise Closed,
            // and Closed removes entries from the dictionary being enumerated.
            foreach (Window window in _windows.Values.Where(w => w.DataContext is TViewModel).ToList())
            {
                window.Close();
            }
        }

        private Window GetWindow<TWindow>() where TWindow : Window
        {
            Window window;
            if (!_windows.TryGetValue(typeof(TWindow), out window))
            {
                window = App.Services.GetRequiredService<TWindow>();
                window.Closed += (sender, e) => _windows.Remove(typeof(TWindow));
                _windows[typeof(TWindow)] = window;
            }
            return window;
        }
    }
}
