/*
 * Commands that forward Execute and CanExecute to delegates given at construction. The typed
 * subclass casts the object parameter to its type before calling its own delegates.
 */
using System;
using System.Windows.Input;

namespace MVVM
{
    /// <summary>
    /// Command that relays Execute and CanExecute to delegates.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #region ICommand

        /// <summary>
        /// Raised only when RaiseCanExecuteChanged is called, so a view model must call it after
        /// any state its predicate reads has changed.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // CanExecute is not consulted here, so a direct call runs even when the predicate is
            // false.
            _execute(parameter);
        }

        #endregion

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Command that relays Execute and CanExecute to delegates taking a typed parameter.
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        /// <summary>
        /// A null predicate stays null, so the base still treats the command as always executable.
        /// A parameter that is not a T makes the cast throw.
        /// </summary>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
            : base(param => execute((T)param), canExecute == null ? (Predicate<object>)null : param => canExecute((T)param))
        {
        }
    }
}
