using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SLApp_Test
{
    /// <summary>
    /// A command over the delegates it is given; Execute hands back the work it started.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Func<object, Task> execute;
        private readonly Func<object, bool> canExecute;

        public SimpleCommand(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Never raised: whether a command can run does not change.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Without a canExecute delegate every parameter is accepted.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public Task Execute(object parameter)
        {
            return execute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }
    }
}
