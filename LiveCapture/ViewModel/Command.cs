using System;
using System.Windows.Input;

namespace LiveCapture.ViewModel
{
    /// <summary>
    /// Command for the view models' bindings: runs its action, and asks its predicate (when one is
    /// given) whether it may run.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Func<object, bool> canExecute;
        private readonly Action<object> execute;

        public Command(Func<object, bool> canExecute, Action<object> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);
    }
}
