/*
 * Adapts delegates to WPF's ICommand, running either a synchronous Action<T> or an asynchronous
 * Func<object, Task>, chosen by constructor. CanExecute ignores its parameter and asks only the
 * optional Func<bool>. CanExecuteChanged is forwarded to CommandManager.RequerySuggested so WPF
 * re-queries it. The non-generic RelayCommand fixes T to object.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace dorviRo.Common
{
    public class RelayCommand : RelayCommand<object> 
    {
        public RelayCommand(Action<object> action, Func<bool> canExecute = null) : base(action, canExecute)
        {
        }

        public RelayCommand(Func<object, Task> asyncExecute, Func<bool> canExecute = null) : base(asyncExecute, canExecute)
        {
        }
    }
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<bool> _canExecute;
        private readonly Func<object, Task> _asyncExecute;

        // 构造函数：异步命令
        public RelayCommand(Func<object, Task> asyncExecute, Func<bool> canExecute = null)
        {
            _asyncExecute = asyncExecute ?? throw new ArgumentNullException(nameof(asyncExecute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers go to the static CommandManager event, so RaiseCanExecuteChanged triggers
            // every subscribed command, not just this one.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        // 安全的异步方法
        private async Task ExecuteAsync(object parameter)
        {
            // Rechecked here because Execute can be called without a prior CanExecute.
            if (CanExecute(parameter))
            {
                await _asyncExecute(parameter);
            }
        }

        // Awaits the task so a failure is rethrown on the captured context instead of being dropped.
        private async void RunAndObserve(Task task)
        {
            await task;
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        //构造方法
        public RelayCommand(Action<T> action,Func<bool> canExecute=null)
        {
            _execute = action;
            _canExecute = canExecute;
        }
        //默认检测Action协议，在绑定中默认启用
        public bool CanExecute(object parameter)
        {
            return  _canExecute==null||_canExecute();
        }
        //执行命令：传入T，需要什么值就传什么值！
        public void Execute(object parameter)
        {
            // A set async delegate wins; Execute returns at the first incomplete await without
            // waiting for the task.
            if (_asyncExecute != null)
            {
                RunAndObserve(ExecuteAsync(parameter));
                
            }
            else
            {
                // Throws InvalidCastException when parameter isn't a T, or NullReferenceException
                // for null with a value-type T.
                _execute((T)parameter);
            }
            
        }
    }
}
