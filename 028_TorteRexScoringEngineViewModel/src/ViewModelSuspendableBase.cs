/*
 * Property-change base whose notifications can be paused: between SuspendNotifications and
 * ResumeNotifications each NotifyPropertyChanged call only marks a pending flag, and resuming
 * raises one PropertyChanged with a null name, which WPF treats as all properties changed.
 * Suspension is one flag, not a count, so one resume ends any number of suspends.
 */
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public abstract class ViewModelSuspendableBase : INotifyPropertyChanged
    {
        private bool _isPropertyChangedSuspended = false;
        private bool _isPropertyChangedPendingNotifications = false;
        public void SuspendNotifications()
        {
            _isPropertyChangedSuspended = true;
        }
        public void ResumeNotifications()
        {
            // Cleared before the pending check, so the NotifyPropertyChanged call below is not
            // itself recorded as pending and swallowed.
            _isPropertyChangedSuspended = false;

            if (_isPropertyChangedPendingNotifications)
            {
                NotifyPropertyChanged(null);
                _isPropertyChangedPendingNotifications = false;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (_isPropertyChangedSuspended)
            {
                _isPropertyChangedPendingNotifications = true;
                return;
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
