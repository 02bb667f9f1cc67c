/*
 * An ICommand whose enabled state is a single flag, which starts true and ignores the parameter.
 */
using System;
using System.Windows.Input;

namespace USBIPCommonLibrary
{
    public class GeneralDelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private bool canExecute = true;

        public GeneralDelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return this.canExecute;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }

        /// <summary>
        /// Setting the flag alone does nothing visible; raising CanExecuteChanged makes bound
        /// controls query CanExecute again and pick up the new state.
        /// </summary>
        public void FireChanged(bool canExecute)
        {
            this.canExecute = canExecute;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
