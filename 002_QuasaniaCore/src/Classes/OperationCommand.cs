/*
 * Wraps delegates as a WPF ICommand, so a bound control can run an action and be enabled by an
 * optional test.
 */
using System;
using System.Windows.Input;

namespace Quasania.Core.Classes
{
    public class OperationCommand : ICommand
    {
        private readonly Action<object> _execute;

        private readonly Func<object, bool> _canExecute;

        /// <summary>
        /// Runs the enable test with a null parameter.
        /// </summary>
        public bool CantExecute => CanExecute(null);

        public event EventHandler CanExecuteChanged;

        public OperationCommand(Action<object> executeAction) : this(executeAction, null)
        {
        }

        public OperationCommand(Action<object> executeAction, Func<object, bool> canExecute = null)
        {
            _execute = executeAction;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no test supplied, CanExecute returns true for any parameter.
            bool result = true;
            Func<object, bool> func = _canExecute;
            if (func != null)
            {
                result = func(parameter);
            }
            return result;
        }

        /// <summary>
        /// In this class, CanExecuteChanged is raised only here. Callers must call this after any
        /// state the test reads has changed, so that bound controls query CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler eventHandler = CanExecuteChanged;
            eventHandler?.Invoke(this, new EventArgs());
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
