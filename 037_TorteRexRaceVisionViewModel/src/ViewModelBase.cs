/*
 * Base view model implementing INotifyPropertyChanged; NotifyPropertyChanged raises
 * PropertyChanged with the given name and does nothing when no handler is subscribed.
 */
using System.ComponentModel;

namespace TorteRex.RaceVision.ViewModel;

public abstract class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
