using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorteRex.TimingEngine.ViewModels
{
    /// <summary>
    /// Base for the timing view models, and through them for the decoders' and the screens' view
    /// models: raises PropertyChanged by name; with no name given it uses the calling member's.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
