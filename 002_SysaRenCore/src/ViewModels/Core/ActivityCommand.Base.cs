/*
 * Wraps delegates as an ICommand: the shorter constructors chain into the two-argument one and
 * supply a predicate that accepts every parameter, so CanExecute and Execute only pass the command
 * parameter on to the stored delegates.
 */
using System;
using System.Windows.Input;

namespace SysaRen.Core.ViewModels.Core
{
    /// <summary>
    /// Command over an action, with an optional CanExecute; the base of ActivityCommand&lt;T&gt;.
    /// </summary>
    public class ActivityCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The wrapper drops the command parameter.
        /// </summary>
        public ActivityCommand(Action execute) : this(o => execute())
        {
        }

        public ActivityCommand(Action<object> execute) : this(execute, o => true)
        {
        }

        public ActivityCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);
    }
}
