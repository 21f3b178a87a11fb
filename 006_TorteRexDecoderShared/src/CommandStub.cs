/*
 * A command that always reports it can run and passes each Execute parameter on to OnExecuting
 * subscribers.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.Shared
{
    public class CommandStub : System.Windows.Input.ICommand
    {
        public delegate void ExecutingEventHandler(object parameter);
        public event ExecutingEventHandler OnExecuting;

        public CommandStub()
        {
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        public void Execute(object parameter)
        {
            // The null check stops Execute from throwing when nothing has subscribed.
            if (OnExecuting != null)
                OnExecuting(parameter);
        }
        /// <summary>
        /// Handlers are discarded because CanExecute always returns true, so there is never a
        /// change to signal.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
    }
}
