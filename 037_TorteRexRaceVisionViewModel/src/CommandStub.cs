/*
 * Implements ICommand by passing each Execute parameter to the OnExecuting subscribers, and
 * execution is always allowed.
 */
using System;
using System.Windows.Input;

namespace TorteRex.RaceVision.ViewModel
{
    public class CommandStub : ICommand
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
            if (OnExecuting != null)
            {
                OnExecuting(parameter);
            }
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are not stored; with CanExecute fixed at true there is no change to raise.
            add { }
            remove { }
        }
    }
}
