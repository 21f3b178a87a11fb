/*
 * Raises INotifyPropertyChanged events: NotifyPropertyChanged defaults the property name to the
 * calling member's name and does nothing when no handler is attached.
 */
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
