/*
 * Holds the transponder rentals of the selected event as row view models. It keeps counts of the
 * distinct transponder numbers rented, paid and returned. It exposes commands to text renters,
 * copy a transponder number, choose an export folder and export the rentals. Load builds the rows
 * from the data manager, and each row gets a reference back to this view model. The SMS command
 * filters rows by use, then by paid or returned state and phone number, and sends a single cloud
 * request; the export command checks the folder with the same ValidateProperty rule that bindings
 * reach through IDataErrorInfo.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so that a bound export folder field shows the same message that
    /// the export command checks before it runs.
    /// </summary>
    public class EventTransponderRentalsViewModel : ViewModelBase, IDataErrorInfo
    {
        private EventViewModel _eventViewModel;

        /// <summary>
        /// Both SMS filters start at All in Initialize and are read only when the SMS command
        /// executes, so a change takes effect on the next send.
        /// </summary>
        private RentalSMSUseFilter _rentalSMSUseFilter;
        private RentalSMSPaidReturnedFilter _rentalSMSPaidReturnedFilter;
        private string _smsMessage;
        /// <summary>
        /// Created empty in Initialize and replaced wholesale by Load; the SMS command reads this
        /// field directly rather than the property.
        /// </summary>
        private ObservableCollection<EventDriverRaceClassTransponderRentalViewModel> _eventDriverRaceClassTransponderRentalViewModels;
        private EventDriverRaceClassTransponderRentalViewModel _selectedEventDriverRaceClassTransponderRentalViewModel;
        /// <summary>
        /// These three counts are numbers of distinct transponder numbers, not row counts, and only
        /// RefreshCounts sets them.
        /// </summary>
        private long _transpondersRentedCount;
        private long _transpondersPaidCount;
        private long _transpondersReturnedCount;
        /// <summary>
        /// Checked with Directory.Exists in ValidateProperty, so a null, empty or nonexistent path
        /// blocks the export.
        /// </summary>
        private string _exportFolder;

        /// <summary>
        /// Each command is created on first access of its property, which also attaches its handler
        /// exactly once.
        /// </summary>
        private CommandStub _sendRentalSMSCommand;
        private CommandStub _copyTransponderToClipboardCommand;
        private CommandStub _exportFolderOpenDialog;
        private CommandStub _exportCommand;

        public RentalSMSUseFilter RentalSMSUseFilter
        {
            get
            {
                return _rentalSMSUseFilter;
            }
            set
            {
                if (_rentalSMSUseFilter != value)
                {
                    _rentalSMSUseFilter = value;
                    NotifyPropertyChanged("RentalSMSUseFilter");
                }
            }
        }

        public RentalSMSPaidReturnedFilter RentalSMSPaidReturnedFilter
        {
            get
            {
                return _rentalSMSPaidReturnedFilter;
            }
            set
            {
                if (_rentalSMSPaidReturnedFilter != value)
                {
                    _rentalSMSPaidReturnedFilter = value;
                    NotifyPropertyChanged("RentalSMSPaidReturnedFilter");
                }
            }
        }

        public string SMSMessage
        {
            get
            {
                return _smsMessage;
            }
            set
            {
                if (_smsMessage != value)
                {
                    _smsMessage = value;
                    NotifyPropertyChanged("SMSMessage");
                }
            }
        }

        /// <summary>
        /// Load assigns a new collection instead of clearing this one, so the views learn of the
        /// reload through this property's change notification.
        /// </summary>
        public ObservableCollection<EventDriverRaceClassTransponderRentalViewModel> EventDriverRaceClassTransponderRentalViewModels
        {
            get
            {
                return _eventDriverRaceClassTransponderRentalViewModels;
            }
            set
            {
                if (_eventDriverRaceClassTransponderRentalViewModels != value)
                {
                    _eventDriverRaceClassTransponderRentalViewModels = value;
                    NotifyPropertyChanged("EventDriverRaceClassTransponderRentalViewModels");
                }
            }
        }

        /// <summary>
        /// The copy command reads the selected row; when it is null, that command does nothing.
        /// </summary>
        public EventDriverRaceClassTransponderRentalViewModel SelectedEventDriverRaceClassTransponderRentalViewModel
        {
            get
            {
                return _selectedEventDriverRaceClassTransponderRentalViewModel;
            }
            set
            {
                if (_selectedEventDriverRaceClassTransponderRentalViewModel != value)
                {
                    _selectedEventDriverRaceClassTransponderRentalViewModel = value;
                    NotifyPropertyChanged("SelectedEventDriverRaceClassTransponderRentalViewModel");
                }
            }
        }

        public long TranspondersRentedCount
        {
            get
            {
                return _transpondersRentedCount;
            }
            set
            {
                if (_transpondersRentedCount != value)
                {
                    _transpondersRentedCount = value;
                    NotifyPropertyChanged("TranspondersRentedCount");
                }
            }
        }

        public long TranspondersPaidCount
        {
            get
            {
                return _transpondersPaidCount;
            }
            set
            {
                if (_transpondersPaidCount != value)
                {
                    _transpondersPaidCount = value;
                    NotifyPropertyChanged("TranspondersPaidCount");
                }
            }
        }

        public long TranspondersReturnedCount
        {
            get
            {
                return _transpondersReturnedCount;
            }
            set
            {
                if (_transpondersReturnedCount != value)
                {
                    _transpondersReturnedCount = value;
                    NotifyPropertyChanged("TranspondersReturnedCount");
                }
            }
        }

        public string ExportFolder
        {
            get
            {
                return _exportFolder;
            }
            set
            {
                if (_exportFolder != value)
                {
                    _exportFolder = value;
                    NotifyPropertyChanged("ExportFolder");
                }
            }
        }

        /// <summary>
        /// Initialize only sets defaults, so the row collection stays empty until Load is called.
        /// </summary>
        public EventTransponderRentalsViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;
            Initialize();
        }

        /// <summary>
        /// Each call discards the previous rows. When no event is selected the collection stays
        /// empty and RefreshCounts is not called, so the counts keep whatever values they had.
        /// </summary>
        public void Load()
        {
            EventDriverRaceClassTransponderRentalViewModels = new ObservableCollection<EventDriverRaceClassTransponderRentalViewModel>();

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                LoadEventDriverRaceClassTransponderRentalViewModels();
            }
        }

        /// <summary>
        /// Rows are de-duplicated by transponder number before counting. For example, rows with
        /// transponders 101, 101 and 205, where only the two 101 rows are paid and none are
        /// returned, give rented 2, paid 1 and returned 0.
        /// </summary>
        public void RefreshCounts()
        {
            if (EventDriverRaceClassTransponderRentalViewModels.Count > 0)
            {
                TranspondersRentedCount = EventDriverRaceClassTransponderRentalViewModels.Select(x => x.TransponderNumber).Distinct().Count();
                TranspondersPaidCount = EventDriverRaceClassTransponderRentalViewModels.Where(x => x.IsPaid).Select(x => x.TransponderNumber).Distinct().Count();
                TranspondersReturnedCount = EventDriverRaceClassTransponderRentalViewModels.Where(x => x.IsReturned).Select(x => x.TransponderNumber).Distinct().Count();
            }
            else
            {
                TranspondersRentedCount = 0;
                TranspondersPaidCount = 0;
                TranspondersReturnedCount = 0;
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notifications are raised during
        /// construction.
        /// </summary>
        private void Initialize()
        {
            _rentalSMSUseFilter = RentalSMSUseFilter.All;
            _rentalSMSPaidReturnedFilter = RentalSMSPaidReturnedFilter.All;

            _eventDriverRaceClassTransponderRentalViewModels = new ObservableCollection<EventDriverRaceClassTransponderRentalViewModel>();
        }

        /// <summary>
        /// Needs a selected event, which Load checks before calling this. It gets all rentals for
        /// the event, then fetches drivers, driver profiles and race classes in one batch each,
        /// using the LIDs taken from those rentals.
        /// </summary>
        private void LoadEventDriverRaceClassTransponderRentalViewModels()
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(ScoringEngineGlobal.SelectedEvent.LID);
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.DriverLID).ToList());
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.DriverLID).ToList());
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventDriverRaceClassTransponderRentals.Select(x => x.RaceClassLID).ToList());

            // The rows are sorted by rental Number after the batch lookups. Those lookups match by
            // LID and do not depend on order, so only the display order changes.
            eventDriverRaceClassTransponderRentals = eventDriverRaceClassTransponderRentals.OrderBy(x => x.Number).ToList();

            foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental in eventDriverRaceClassTransponderRentals)
            {
                // FirstOrDefault passes null to the row constructor when no matching driver,
                // profile or race class was returned.
                Driver driver = drivers.Where(x => x.LID == eventDriverRaceClassTransponderRental.DriverLID).FirstOrDefault();
                DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == eventDriverRaceClassTransponderRental.DriverLID).FirstOrDefault();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventDriverRaceClassTransponderRental.RaceClassLID).FirstOrDefault();
                EventDriverRaceClassTransponderRentalViewModel eventDriverRaceClassTransponderRentalViewModel = new EventDriverRaceClassTransponderRentalViewModel(this, eventDriverRaceClassTransponderRental, driver, driverProfile, raceClass);
                EventDriverRaceClassTransponderRentalViewModels.Add(eventDriverRaceClassTransponderRentalViewModel);
            }

            // Recounts once after all rows are added, not once per row.
            RefreshCounts();
        }

        public ICommand SendRentalSMSCommand
        {
            get
            {
                if (_sendRentalSMSCommand == null)
                {
                    _sendRentalSMSCommand = new CommandStub();
                    _sendRentalSMSCommand.OnExecuting += sendRentalSMSCommand_OnExecuting;
                }

                return _sendRentalSMSCommand;
            }
        }

        /// <summary>
        /// Builds the recipient list in two passes: first by in-use state, then by paid or returned
        /// state, keeping only rows that have a phone number. It then sends one request to all
        /// numbers and reports the result.
        /// </summary>
        private void sendRentalSMSCommand_OnExecuting(object parameter)
        {
            List<EventDriverRaceClassTransponderRentalViewModel> eventDriverRaceClassTransponderRentalViewModels = new List<EventDriverRaceClassTransponderRentalViewModel>();

            // A filter value that no case matches leaves the list empty, which the check below
            // reports as an error.
            switch (_rentalSMSUseFilter)
            {
                case RentalSMSUseFilter.All:
                    eventDriverRaceClassTransponderRentalViewModels = _eventDriverRaceClassTransponderRentalViewModels.ToList();
                    break;
                case RentalSMSUseFilter.InUse:
                    eventDriverRaceClassTransponderRentalViewModels = _eventDriverRaceClassTransponderRentalViewModels.Where(x => x.InUse).ToList();
                    break;
                case RentalSMSUseFilter.NotInUse:
                    eventDriverRaceClassTransponderRentalViewModels = _eventDriverRaceClassTransponderRentalViewModels.Where(x => !x.InUse).ToList();
                    break;
            }

            // Stops early when the use filter leaves no rows at all.
            if (eventDriverRaceClassTransponderRentalViewModels.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Rental SMS", "No rentals or phone numbers to send an SMS to");
                return;
            }

            List<string> phoneNumbers = new List<string>();

            // For example, take row A with a phone and paid, row B with a phone and not paid, and
            // row C with no phone. NotPaid yields only B's number, while All yields the numbers of
            // A and B.
            switch (_rentalSMSPaidReturnedFilter)
            {
                case RentalSMSPaidReturnedFilter.All:
                    phoneNumbers = eventDriverRaceClassTransponderRentalViewModels.Where(x => !string.IsNullOrEmpty(x.PhoneNumber)).Select(x => x.PhoneNumber).ToList();
                    break;

                case RentalSMSPaidReturnedFilter.NotPaid:
                    phoneNumbers = eventDriverRaceClassTransponderRentalViewModels.Where(x => (!string.IsNullOrEmpty(x.PhoneNumber) && !x.IsPaid)).Select(x => x.PhoneNumber).ToList();
                    break;

                case RentalSMSPaidReturnedFilter.NotReturned:
                    phoneNumbers = eventDriverRaceClassTransponderRentalViewModels.Where(x => (!string.IsNullOrEmpty(x.PhoneNumber) && !x.IsReturned)).Select(x => x.PhoneNumber).ToList();
                    break;
            }

            // This second check covers rows that all lacked a phone number, or the helper
            // returning no numbers at all.
            List<string> smsPhoneNumbers = SMSHelper.PhoneNumbersToSMSPhoneNumbers(phoneNumbers);

            if (smsPhoneNumbers.Count == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Rental SMS", "No rentals or phone numbers to send an SMS to");
                return;
            }

            // All converted numbers are joined into one comma-separated recipient string, so a
            // single request covers every recipient.
            TorteRex.Cloud.Objects.Methods.NotificationSendSMS.NotificationSendSMSRequest request = new Cloud.Objects.Methods.NotificationSendSMS.NotificationSendSMSRequest()
            {
                to = string.Join(",", smsPhoneNumbers),
                msg = SMSMessage,
                type = 2
            };

            TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.NotificationSendSMS.NotificationSendSMSResponse> notificationSendSMSCloudResponse = ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(request);

            // A state of 1 counts as success. The null-conditional operator lets a null response
            // fall through to the generic error message.
            if (notificationSendSMSCloudResponse?.state == 1)
            {
                ScoringEngineGlobal.ShowInformationMessage("Send Rental SMS", "SMS successfully sent." + Environment.NewLine + "Used Credits: " + notificationSendSMSCloudResponse.data.used_credits.ToString() + Environment.NewLine + "Remaining Credits: " + notificationSendSMSCloudResponse.data.remaining_credits.ToString());
                // The message is cleared only on success, so after a failure the user can resend
                // without retyping it.
                SMSMessage = string.Empty;
            }
            else if (notificationSendSMSCloudResponse?.error != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Rental SMS Error", notificationSendSMSCloudResponse.error.message);
            }
            else
            {
                ScoringEngineGlobal.ShowErrorMessage("Send Rental SMS Error", "An error occurred sending your rental SMS.  Please try again, and if the problem persists, contact TorteRex support.");
            }
        }

        public ICommand CopyTransponderToClipboardCommand
        {
            get
            {
                if (_copyTransponderToClipboardCommand == null)
                {
                    _copyTransponderToClipboardCommand = new CommandStub();
                    _copyTransponderToClipboardCommand.OnExecuting += copyTransponderToClipboardCommand_OnExecuting;
                }

                return _copyTransponderToClipboardCommand;
            }
        }

        /// <summary>
        /// Copies the transponder number as text; with no row selected the command has no effect.
        /// </summary>
        private void copyTransponderToClipboardCommand_OnExecuting(object parameter)
        {
            if (_selectedEventDriverRaceClassTransponderRentalViewModel != null)
            {
                ClipboardHelper.CopyToClipboard(_selectedEventDriverRaceClassTransponderRentalViewModel.TransponderNumber.ToString());
            }
            else
            {
                return;
            }
        }

        public ICommand ExportFolderOpenDialog
        {
            get
            {
                if (_exportFolderOpenDialog == null)
                {
                    _exportFolderOpenDialog = new CommandStub();
                    _exportFolderOpenDialog.OnExecuting += exportFolderOpenDialog_OnExecuting;
                }

                return _exportFolderOpenDialog;
            }
        }

        /// <summary>
        /// The dialog opens on the current export folder if one is set, otherwise on a TorteRex
        /// folder under My Documents. The export folder changes only when the user confirms with
        /// OK.
        /// </summary>
        private void exportFolderOpenDialog_OnExecuting(object parameter)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            if (!string.IsNullOrWhiteSpace(ExportFolder))
            {
                folderBrowserDialog.SelectedPath = ExportFolder;
            }
            else
            {
                // This path is only the dialog's starting selection and is not created here.
                folderBrowserDialog.SelectedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            DialogResult dialogResult = folderBrowserDialog.ShowDialog();

            if (dialogResult == DialogResult.OK)
            {
                // Assigning through the property raises the change notification, so bound views
                // refresh the path and its validation message.
                ExportFolder = folderBrowserDialog.SelectedPath;
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    _exportCommand = new CommandStub();
                    _exportCommand.OnExecuting += exportCommand_OnExecuting;
                }

                return _exportCommand;
            }
        }

        /// <summary>
        /// The folder is validated before anything else; an invalid path shows the validation
        /// message and nothing is exported.
        /// </summary>
        private void exportCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty(nameof(ExportFolder)) != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Export", ValidateProperty(nameof(ExportFolder)));
                return;
            }

            // The waiting and available notifications bracket the export so the rest of the
            // application knows a long operation is running.
            ScoringEngineGlobal.OnWaitingRequest();

            if (ExportHelper.ExportTransponderRentals(_exportFolder, ScoringEngineGlobal.SelectedEvent.LID))
            {
                ScoringEngineGlobal.ShowInformationMessage("Export", "Export has been completed successfully.");
                // After a successful export the rows are reloaded from the data manager, so the
                // view and the counts show the stored state.
                Load();
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Returns an empty string because the object-level error is unused; errors are reported
        /// per property through the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Bindings ask for errors through this indexer, which uses the same rule as the export
        /// command.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Only ExportFolder has a rule; any other property name returns an empty string, meaning
        /// valid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string error = string.Empty;

            if (propertyName == nameof(ExportFolder))
            {
                if (!Directory.Exists(ExportFolder))
                {
                    error = "Export folder path must be valid";
                }
            }

            return error;
        }
    }
}
