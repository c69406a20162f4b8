/*
 * Wraps an execute delegate and an optional can-execute predicate as a WPF ICommand, so view-model
 * logic can be bound to controls. CanExecuteChanged is passed through to
 * CommandManager.RequerySuggested, so WPF decides when to ask CanExecute again rather than the
 * command raising the event itself.
 */
using System;
using System.Windows.Input;

namespace TournamentMaker.ViewModels
{
    public class RelayCommand : ICommand
    {
        #region Fields

        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;

        #endregion

        #region Constructors

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        { }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="execute">The execution logic.</param>
        /// <param name="canExecute">The execution status logic.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is rejected here, so Execute can call the delegate without checking
            // it.
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }
        #endregion // Constructors

        #region ICommand Members

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always executable, for any parameter including
            // null.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        /// <summary>
        /// from the ICommand interface.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go straight onto the static RequerySuggested event, so they fire whenever
            // WPF suggests re-querying, for every command of this kind at once.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Executes
        /// </summary>
        /// <param name="parameter">parameter for the ICommand interface.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }
        #endregion
    }
}
