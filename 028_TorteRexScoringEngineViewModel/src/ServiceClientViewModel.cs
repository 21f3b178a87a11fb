using System;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.Model;
using System.ComponentModel;
namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Class that handles the ViewModel aspects of the ServiceClient for the Scoring Engine application.
    /// </summary>
    public class ServiceClientViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Created on first read of PromoteToParentCommand, so the handler is attached once per
        /// view model instance.
        /// </summary>
        private CommandStub _promoteToParentCommand;

        /// <summary>
        /// Determines whether ServiceClient child computers should automatically attempts to reconnect to the parent
        /// computer should the connection be lost.
        /// </summary>
        public bool ServiceClientIsChildAutoReconnect
        {
            get
            {
                // The value lives in ScoringEngineGlobal rather than this instance, so every
                // ServiceClientViewModel reads and writes the same setting.
                return ScoringEngineGlobal.ServiceClientIsChildAutoReconnect;
            }
            set
            {
                // The equality check keeps PropertyChanged from firing when the binding writes
                // back the value already held.
                if (ScoringEngineGlobal.ServiceClientIsChildAutoReconnect != value)
                {
                    ScoringEngineGlobal.ServiceClientIsChildAutoReconnect = value;
                    NotifyPropertyChanged("ServiceClientIsChildAutoReconnect");
                }
            }
        }

        /// <summary>
        /// Determines the number of seconds between attempts if automatic reconnection is enabled.
        /// </summary>
        public Int64 ServiceClientChildAutoReconnectIntervalSeconds
        {
            get
            {
                return ScoringEngineGlobal.ServiceClientChildAutoReconnectIntervalSeconds;
            }
            set
            {
                // Unlike the auto reconnect flag, this setter stores and raises PropertyChanged
                // even when the value is unchanged, and it stores values below 1 as well; the
                // error text comes only from ValidateProperty.
                ScoringEngineGlobal.ServiceClientChildAutoReconnectIntervalSeconds = value;
                NotifyPropertyChanged("ServiceClientChildAutoReconnectIntervalSeconds");
            }
        }


        /// <summary>
        /// Read only; the address shown comes from ScoringEngineGlobal.ParentIP and this view model
        /// never sets it.
        /// </summary>
        public string ServerIPAddress
        {
            get
            {
                return ScoringEngineGlobal.ParentIP;
            }
        }

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public ServiceClientViewModel()
        {
            Initialize();

        }

        /// <summary>
        /// Method that navigates the ScoringEngineViewModel to this instance.
        /// </summary>
        /// <param name="viewNavigationOptions">Navigation options</param>
        public void NavigateTo(object viewNavigationOptions)
        {
        }

        /// <summary>
        /// Method that refreshes the data an displays it in the ScoringEngineViewModel.
        /// </summary>
        public void RefreshTo()
        {
        }

        /// <summary>
        /// Something that should happen when navigating away from this instance
        /// </summary>
        public void NavigateAway()
        {
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        void Initialize()
        {
        }



        /// <summary>
        /// Command that promotes this child computer to the parent computer.
        /// </summary>
        public ICommand PromoteToParentCommand
        {
            get
            {
                if (_promoteToParentCommand == null)
                {
                    _promoteToParentCommand = new CommandStub();
                    _promoteToParentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(promoteToParentCommand_OnExecuting);
                }
                return _promoteToParentCommand;
            }
        }

        private void promoteToParentCommand_OnExecuting(object parameter)
        {
            // The promotion runs only on a Yes answer; declining returns without changing
            // anything.
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Promote to Parent", "Are you sure you want to immediately promote this child computer into a primary computer?  Make sure the other primary is no longer broadcasting before continuing."))
            {
                return;
            }

            ScoringEngineGlobal.PromoteChildToParent();
        }

        //=================================
        // IDataErrorInfo methods and properties
        //=================================
        #region IDataErrorInfo members



        public string Error
        {
            // Always empty, so no object level error is ever reported; per property errors come
            // from the indexer.
            get { return String.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            string result = String.Empty;

            // Only the interval is validated; any other property name yields an empty string,
            // which IDataErrorInfo treats as no error. Zero and negative values such as 0 or -5
            // fail; 1 is the smallest accepted value.
            if (propertyName == "ServiceClientChildAutoReconnectIntervalSeconds" && this.ServiceClientChildAutoReconnectIntervalSeconds < 1L)
            {
                result = "Auto reconnect seconds must be greater than 0";

            }

            return result;
        }



        #endregion
    }
}
