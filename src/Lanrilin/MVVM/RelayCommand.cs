/*
 * Wraps an execute delegate and an optional predicate as a WPF command. CanExecuteChanged is tied
 * to the CommandManager, so WPF itself decides when to ask again.
 */
using System;
using System.Windows.Input;

namespace Lanrilin.MVVM
{
    /// <summary>
    /// ICommand that runs a delegate; CanExecute asks the predicate.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF raises RequerySuggested on input and focus changes, so bound controls re-check
            // CanExecute without this command raising anything.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
