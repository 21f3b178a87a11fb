/*
 * Exposes the auto-reconnect settings and server IP address kept in RaceVisionGlobal to a bound
 * view, with no copy of its own: the properties read and write that shared static state directly,
 * so every instance sees the same values. Two lazily created commands switch reconnecting on or
 * off through the IsAutoReconnecting setter, which raises change notification only when the value
 * really changes. Validation through IDataErrorInfo checks the reconnect interval and reports a
 * message when it is below 1.
 */
using System;
using System.Windows.Input;
using TorteRex.RaceVision.Model;

namespace TorteRex.RaceVision.ViewModel
{
    public class ServiceViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Auto Reconnecting Property

        public bool IsAutoReconnecting
        {
            get { return RaceVisionGlobal.IsAutoReconnecting; }
            set
            {
                // Comparing before assigning keeps a repeated write of the same value, such as
                // running the on command twice, from raising a second change notification.
                if (RaceVisionGlobal.IsAutoReconnecting != value)
                {
                    RaceVisionGlobal.IsAutoReconnecting = value;
                    NotifyPropertyChanged("IsAutoReconnecting");
                }
            }
        }
        #endregion
        #region Auto Reconnecting Interval Seconds

        public long AutoReconnectIntervalSeconds
        {
            get { return RaceVisionGlobal.AutoReconnectIntervalSeconds; }
            set
            {
                // Any long is stored globally, including 0 or negatives; rejection shows up only
                // as a message from ValidateProperty, so a value of 0 is saved and also reported
                // as an error.
                if (RaceVisionGlobal.AutoReconnectIntervalSeconds != value)
                {
                    RaceVisionGlobal.AutoReconnectIntervalSeconds = value;
                    NotifyPropertyChanged("AutoReconnectIntervalSeconds");
                }
            }
        }
        #endregion

        #region IP Address

        public string ServerIPAddress
        {
            // Read-only here, and this class raises no change notification for it.
            get { return RaceVisionGlobal.IPAddress; }
        }
        #endregion

        public ServiceViewModel()
        {

        }

        public void NavigateTo()
        {

        }

        public void NavigateAway()
        {

        }

        private void Initialize()
        {

        }

        #region Commands
        private CommandStub _autoReconnectingONCommand;
        public ICommand AutoReconnectingONCommand
        {
            get
            {
                // Built on first access and cached, so the handler is attached once and every
                // binding gets the same command instance.
                if (_autoReconnectingONCommand == null)
                {
                    _autoReconnectingONCommand = new CommandStub();
                    _autoReconnectingONCommand.OnExecuting += autoReconnectingONCommand_OnExecuting;
                }
                return _autoReconnectingONCommand;
            }
        }
        private void autoReconnectingONCommand_OnExecuting(object parameter)
        {
            IsAutoReconnecting = true;

        }
        private CommandStub _autoReconnectingOFFCommand;
        public ICommand AutoReconnectingOFFCommand
        {
            get
            {
                if (_autoReconnectingOFFCommand == null)
                {
                    _autoReconnectingOFFCommand = new CommandStub();
                    _autoReconnectingOFFCommand.OnExecuting += autoReconnectingOFFCommand_OnExecuting;
                }
                return _autoReconnectingOFFCommand;
            }
        }
        private void autoReconnectingOFFCommand_OnExecuting(object parameter)
        {
            IsAutoReconnecting = false;
        }

        #endregion

        #region IDataErrorInfo implementation

        public string Error
        {
            // The object-level error is always empty; only per-property errors are reported.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            string retMsg = String.Empty;
            // Only AutoReconnectIntervalSeconds is checked; any other name, including null, yields
            // an empty string, meaning no error.
            if (propertyName == nameof(AutoReconnectIntervalSeconds))
            {
                if (AutoReconnectIntervalSeconds < 1)
                    retMsg = "Auto reconnect seconds must be greater than 0";
            }
            return retMsg;
        }

        #endregion
    }
}
