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
        private bool _isPropertyChangedSuspended = false;
        private bool _isPropertyChangedPendingNotifications = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// While suspended, changes are only remembered; ResumeNotifications raises one change for
        /// all properties if any happened.
        /// </summary>
        public void SuspendNotifications()
        {
            _isPropertyChangedSuspended = true;
        }

        public void ResumeNotifications()
        {
            _isPropertyChangedSuspended = false;

            if (_isPropertyChangedPendingNotifications)
            {
                _isPropertyChangedPendingNotifications = false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (_isPropertyChangedSuspended)
            {
                _isPropertyChangedPendingNotifications = true;
                return;
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
