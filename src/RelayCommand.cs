/*
 * Wraps a pair of delegates as a WPF ICommand: Execute and CanExecute pass the parameter on to
 * them.
 */
using System;
using System.Windows.Input;

namespace NovelUserLogin
{
    // 实现ICommand接口的RelayCommand类
    public class RelayCommand : ICommand
    {
        private readonly Action<object> ExecuteAction;
        private readonly Predicate<object> CanExecuteAction;

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own; this class never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteAction(parameter);
        }

        public void Execute(object parameter)
        {
            ExecuteAction(parameter);
        }

        /// <summary>
        /// Without a predicate, the command can always execute.
        /// </summary>
        public RelayCommand(Action<object> execute)
            : this(execute, _ => true)
        {
        }

        public RelayCommand(Action<object> action, Predicate<object> canExecute)
        {
            ExecuteAction = action;
            CanExecuteAction = canExecute;
        }
    }
}
