/*
 * Exposes the sound-alert settings as bindable properties that read and write straight through to
 * ScoringEngineGlobal, alongside per-instance state for transponder rentals and their report date
 * range. The constructor runs Initialize, then loads SMS credits, the printer list and the stored
 * rentals, in that order. Initialize hooks two global events, and NavigateAway is the matching
 * call that unhooks them. Each command is a CommandStub created on first read and wired to a
 * private handler. The handlers open a browser page, send an SMS through the cloud worker, open
 * the printers control panel, pick export folders, and choose or preview practice sound files.
 */
using TorteRex.Cloud.Objects.Methods.GetSMSCredits;
using TorteRex.Cloud.Objects.Methods.NotificationSendSMS;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Public Properties

        /// <summary>
        /// Has no backing field: the value lives in ScoringEngineGlobal, so any other code reading
        /// the global sees a change immediately. Change notification is raised only when the new
        /// value differs, so rebinding the same value causes no extra UI refresh. If the global is
        /// changed elsewhere, this getter returns the new value, but this setter raises nothing for
        /// it.
        /// </summary>
        public bool RaceSoundsUnknownTransponder
        {
            get { return ScoringEngineGlobal.RaceSoundsUnknownTransponder; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsUnknownTransponder != value)
                {
                    ScoringEngineGlobal.RaceSoundsUnknownTransponder = value;
                    NotifyPropertyChanged("RaceSoundsUnknownTransponder");
                }
            }
        }
        /// <summary>
        /// Same pass-through pattern for the file path. String inequality is by value, so switching
        /// between null and an empty string still counts as a change and raises notification.
        /// </summary>
        public string RaceSoundsUnknownTransponderFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsUnknownTransponderFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsUnknownTransponderFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsUnknownTransponderFilePath = value; 
                    NotifyPropertyChanged("RaceSoundsUnknownTransponderFilePath");
                }
            }
        }
        /// <summary>
        /// Pass-through toggle stored only in ScoringEngineGlobal. It is paired with the file path
        /// property below.
        /// </summary>
        public bool RaceSoundsInvalidLap
        {
            get { return ScoringEngineGlobal.RaceSoundsInvalidLap; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsInvalidLap != value)
                {
                    ScoringEngineGlobal.RaceSoundsInvalidLap = value;
                    NotifyPropertyChanged("RaceSoundsInvalidLap");
                }
            }
        }
        public string RaceSoundsInvalidLapFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsInvalidLapFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsInvalidLapFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsInvalidLapFilePath = value;
                    NotifyPropertyChanged("RaceSoundsInvalidLapFilePath");
                }
            }
        }
        /// <summary>
        /// Pass-through toggle with the same compare-then-notify rule. The name string passed to
        /// NotifyPropertyChanged must match the property name exactly, or bound controls will not
        /// refresh.
        /// </summary>
        public bool RaceSoundsJokerLaneCrossed
        {
            get { return ScoringEngineGlobal.RaceSoundsJokerLaneCrossed; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsJokerLaneCrossed != value)
                {
                    ScoringEngineGlobal.RaceSoundsJokerLaneCrossed = value;
                    NotifyPropertyChanged("RaceSoundsJokerLaneCrossed");
                }
            }
        }
        public string RaceSoundsJokerLaneCrossedFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsJokerLaneCrossedFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsJokerLaneCrossedFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsJokerLaneCrossedFilePath = value;
                    NotifyPropertyChanged("RaceSoundsJokerLaneCrossedFilePath");
                }
            }
        }
        public bool RaceSoundsGPSSpeedDisqualify
        {
            get { return ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualify; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualify != value)
                {
                    ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualify = value;
                    NotifyPropertyChanged("RaceSoundsGPSSpeedDisqualify");
                }
            }
        }
        public string RaceSoundsGPSSpeedDisqualifyFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualifyFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualifyFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualifyFilePath = value;
                    NotifyPropertyChanged("RaceSoundsGPSSpeedDisqualifyFilePath");
                }
            }
        }
        /// <summary>
        /// The flag sound properties from here to the end-of-race pair all follow the same global
        /// pass-through and change-only notification pattern.
        /// </summary>
        public bool RaceSoundsGreenFlag
        {
            get { return ScoringEngineGlobal.RaceSoundsGreenFlag; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsGreenFlag != value)
                {
                    ScoringEngineGlobal.RaceSoundsGreenFlag = value;
                    NotifyPropertyChanged("RaceSoundsGreenFlag");
                }
            }
        }
        public string RaceSoundsGreenFlagFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsGreenFlagFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsGreenFlagFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsGreenFlagFilePath = value;
                    NotifyPropertyChanged("RaceSoundsGreenFlagFilePath");
                }
            }
        }
        public bool RaceSoundsYellowFlag
        {
            get { return ScoringEngineGlobal.RaceSoundsYellowFlag; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsYellowFlag != value)
                {
                    ScoringEngineGlobal.RaceSoundsYellowFlag = value;
                    NotifyPropertyChanged("RaceSoundsYellowFlag");
                }
            }
        }
        public string RaceSoundsYellowFlagFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsYellowFlagFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsYellowFlagFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsYellowFlagFilePath = value;
                    NotifyPropertyChanged("RaceSoundsYellowFlagFilePath");
                }
            }
        }
        public bool RaceSoundsRedFlag
        {
            get { return ScoringEngineGlobal.RaceSoundsRedFlag; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsRedFlag != value)
                {
                    ScoringEngineGlobal.RaceSoundsRedFlag = value;
                    NotifyPropertyChanged("RaceSoundsRedFlag");
                }
            }
        }
        public string RaceSoundsRedFlagFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsRedFlagFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsRedFlagFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsRedFlagFilePath = value;
                    NotifyPropertyChanged("RaceSoundsRedFlagFilePath");
                }
            }
        }
        public bool RaceSoundsEndOfTheRace
        {
            get { return ScoringEngineGlobal.RaceSoundsEndOfTheRace; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsEndOfTheRace != value)
                {
                    ScoringEngineGlobal.RaceSoundsEndOfTheRace = value;
                    NotifyPropertyChanged("RaceSoundsEndOfTheRace");
                }
            }
        }
        public string RaceSoundsEndOfTheRaceFilePath
        {
            get { return ScoringEngineGlobal.RaceSoundsEndOfTheRaceFilePath; }
            set
            {
                if (ScoringEngineGlobal.RaceSoundsEndOfTheRaceFilePath != value)
                {
                    ScoringEngineGlobal.RaceSoundsEndOfTheRaceFilePath = value;
                    NotifyPropertyChanged("RaceSoundsEndOfTheRaceFilePath");
                }
            }
        }
        /// <summary>
        /// The three numbered custom sound slots use the same pattern, each with a toggle and a
        /// path held in ScoringEngineGlobal.
        /// </summary>
        public bool CustomSounds1
        {
            get { return ScoringEngineGlobal.CustomSounds1; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds1 != value)
                {
                    ScoringEngineGlobal.CustomSounds1 = value;
                    NotifyPropertyChanged("CustomSounds1");
                }
            }
        }
        public string CustomSounds1FilePath
        {
            get { return ScoringEngineGlobal.CustomSounds1FilePath; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds1FilePath != value)
                {
                    ScoringEngineGlobal.CustomSounds1FilePath = value;
                    NotifyPropertyChanged("CustomSounds1FilePath");
                }
            }
        }
        public bool CustomSounds2
        {
            get { return ScoringEngineGlobal.CustomSounds2; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds2 != value)
                {
                    ScoringEngineGlobal.CustomSounds2 = value;
                    NotifyPropertyChanged("CustomSounds2");
                }
            }
        }
        public string CustomSounds2FilePath
        {
            get { return ScoringEngineGlobal.CustomSounds2FilePath; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds2FilePath != value)
                {
                    ScoringEngineGlobal.CustomSounds2FilePath = value;
                    NotifyPropertyChanged("CustomSounds2FilePath");
                }
            }
        }
        public bool CustomSounds3
        {
            get { return ScoringEngineGlobal.CustomSounds3; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds3 != value)
                {
                    ScoringEngineGlobal.CustomSounds3 = value;
                    NotifyPropertyChanged("CustomSounds3");
                }
            }
        }
        public string CustomSounds3FilePath
        {
            get { return ScoringEngineGlobal.CustomSounds3FilePath; }
            set
            {
                if (ScoringEngineGlobal.CustomSounds3FilePath != value)
                {
                    ScoringEngineGlobal.CustomSounds3FilePath = value;
                    NotifyPropertyChanged("CustomSounds3FilePath");
                }
            }
        }
        /// <summary>
        /// Unlike the sound settings, this date is held by this view model instance and is not
        /// shared through the global. Initialize sets it to DateTime.Today, which is midnight at
        /// the start of the current day.
        /// </summary>
        public DateTime TransponderRentalsUsedReportFromPCDateTime
        {
            get { return _transponderRentalsUsedReportFromPCDateTime; }
            set
            {
                if (_transponderRentalsUsedReportFromPCDateTime != value)
                {
                    _transponderRentalsUsedReportFromPCDateTime = value;
                    NotifyPropertyChanged("TransponderRentalsUsedReportFromPCDateTime");
                }
            }
        }
        /// <summary>
        /// End of the rental usage report range. It also starts at DateTime.Today, so by default
        /// the From and To values are equal. Nothing in these setters checks that To is later than
        /// From.
        /// </summary>
        public DateTime TransponderRentalsUsedReportToPCDateTime
        {
            get { return _transponderRentalsUsedReportToPCDateTime; }
            set
            {
                if (_transponderRentalsUsedReportToPCDateTime != value)
                {
                    _transponderRentalsUsedReportToPCDateTime = value;
                    NotifyPropertyChanged("TransponderRentalsUsedReportToPCDateTime");
                }
            }
        }
        /// <summary>
        /// Per-instance import path, reset to an empty string by Initialize rather than left null.
        /// </summary>
        public string TransponderRentalImportFilePath
        {
            get { return _transponderRentalImportFilePath; }
            set
            {
                if (_transponderRentalImportFilePath != value)
                {
                    _transponderRentalImportFilePath = value;
                    NotifyPropertyChanged("TransponderRentalImportFilePath");
                }
            }
        }
        /// <summary>
        /// Initialize sets this to TransponderType.Unknown. Because the setter compares first, no
        /// notification is raised if the field already held that value.
        /// </summary>
        public TransponderType TransponderRentalTransponderType
        {
            get { return _transponderRentalTransponderType; }
            set
            {
                if (_transponderRentalTransponderType != value)
                {
                    _transponderRentalTransponderType = value;
                    NotifyPropertyChanged("TransponderRentalTransponderType");
                }
            }
        }
        public TransponderRentalColor TransponderRentalColor
        {
            get { return _transponderRentalColor; }
            set
            {
                if (_transponderRentalColor != value)
                {
                    _transponderRentalColor = value;
                    NotifyPropertyChanged("TransponderRentalColor");
                }
            }
        }
        /// <summary>
        /// Notification fires only when the flag flips. Setting it to true twice in a row raises a
        /// single change, so a binding that reacts to the event sees only the first set.
        /// </summary>
        public bool TransponderRentalNumberFocus
        {
            get { return _transponderRentalNumberFocus; }
            set
            {
                if (_transponderRentalNumberFocus != value)
                {
                    _transponderRentalNumberFocus = value;
                    NotifyPropertyChanged("TransponderRentalNumberFocus");
                }
            }
        }
        public string TransponderRentalNumber
        {
            get { return _transponderRentalNumber; }
            set
            {
                if (_transponderRentalNumber != value)
                {
                    _transponderRentalNumber = value;
                    NotifyPropertyChanged("TransponderRentalNumber");
                }
            }
        }
        /// <summary>
        /// Initialize sets this to false. Nothing in the code shown sets it to true.
        /// </summary>
        public bool IsImportingTransponderRentals
        {
            get { return _isImportingTransponderRentals; }
            set
            {
                if (_isImportingTransponderRentals != value)
                {
                    _isImportingTransponderRentals = value;
                    NotifyPropertyChanged("IsImportingTransponderRentals");
                }
            }
        }
        public string TransponderRentalTransponderNumber
        {
            get { return _transponderRentalTransponderNumber; }
            set
            {
                if (_transponderRentalTransponderNumber != value)
                {
                    _transponderRentalTransponderNumber = value;
                    NotifyPropertyChanged("TransponderRentalTransponderNumber");
                }
            }
        }
        /// <summary>
        /// Equality here is by reference. Assigning a new collection raises this property's
        /// notification, while adding to or removing from the current collection is reported only
        /// by the collection's own change events.
        /// </summary>
        public ObservableCollection<TransponderRentalViewModel> TransponderRentalViewModels
        {
            get { return _transponderRentalViewModels; }
            set
            {
                if (_transponderRentalViewModels != value)
                {
                    _transponderRentalViewModels = value;
                    NotifyPropertyChanged("TransponderRentalViewModels");
                }
            }
        }
        /// <summary>
        /// The notification is raised only when a different row object, or null, is assigned.
        /// </summary>
        public TransponderRentalViewModel SelectedTransponderRentalViewModel
        {
            get { return _selectedTransponderRentalViewModel; }
            set
            {
                if (_selectedTransponderRentalViewModel != value)
                {
                    _selectedTransponderRentalViewModel = value;
                    NotifyPropertyChanged("SelectedTransponderRentalViewModel");
                }
            }
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Initialize must run first so the global subscriptions and field defaults exist before
        /// loading. LoadSMSCredits waits for the cloud call to return before the printer list and
        /// rentals are built. Any exception it meets is swallowed, so construction still carries
        /// on.
        /// </summary>
        public SettingsViewModel()
            : base()
        {
            this.Initialize();
            this.LoadSMSCredits();
            this.LoadLocalPrinterList();
            this.LoadTransponderRentals();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Has no body, so the navigation options passed in are ignored. The state built in the
        /// constructor stays as it is.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            // Stub
        }

        /// <summary>
        /// Has no body, so nothing is reloaded. SMS credits, printers and rentals keep the values
        /// read in the constructor.
        /// </summary>
        public void RefreshTo()
        {
            // Stub
        }

        /// <summary>
        /// Undoes both subscriptions made in Initialize. While they stay attached, the global
        /// events hold a reference to this instance and keep calling its handlers. Removing a
        /// handler that is not attached does nothing in C#, so calling this twice is harmless.
        /// </summary>
        public void NavigateAway()
        {
            // Unsubscribe to events
            ScoringEngineGlobal.SettingsChange -= this.TorteRexGlobal_SettingsChange;
            ScoringEngineGlobal.DecoderManager.PassingReceived -= DecoderManager_PassingReceived;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the announcer voice, hooks the global events and resets the rental input fields and
        /// report dates. Each value is assigned through its property, so notification fires only
        /// where the field held a different value.
        /// </summary>
        private void Initialize()
        {
            this.AnnouncerVoice = ScoringEngineGlobal.AnnouncerVoice;

            // Falls back to the first installed voice only when no voice is stored globally. For
            // example, a null global voice with two installed voices selects the one at index 0.
            // With no installed voices, AnnouncerVoice stays null.
            if (this.AnnouncerVoice == null && ScoringEngineGlobal.AnnouncerWorker.GetInstalledVoiceNames().Count > 0)
            {
                this.AnnouncerVoice = ScoringEngineGlobal.AnnouncerWorker.GetInstalledVoiceNames()[0];
            }

            // Subscribe to event to update form when settings change
            ScoringEngineGlobal.SettingsChange += this.TorteRexGlobal_SettingsChange;

            // These defaults clear the rental entry form, so that type and color start as Unknown
            // and both number fields start empty rather than null.
            this.TransponderRentalTransponderType = TransponderType.Unknown;
            this.TransponderRentalColor = TransponderRentalColor.Unknown;
            this.TransponderRentalNumber = string.Empty;
            this.TransponderRentalTransponderNumber = string.Empty;
            this.IsImportingTransponderRentals = false;

            // This subscription stays active until NavigateAway removes it.
            ScoringEngineGlobal.DecoderManager.PassingReceived += DecoderManager_PassingReceived;

            // Both ends of the report range start at midnight today.
            this.TransponderRentalsUsedReportFromPCDateTime = DateTime.Today;
            this.TransponderRentalsUsedReportToPCDateTime = DateTime.Today;
            this.TransponderRentalImportFilePath = string.Empty;
        }

        /// <summary>
        /// Asks the cloud worker for the remaining SMS credits and stores them only on a Success
        /// response. On a null or failed response, or on any exception, SMSCreditsAvailable keeps
        /// its current value and no message is shown.
        /// </summary>
        private void LoadSMSCredits()
        {
            try
            {
                NotificationGetSMSCreditsRequest notificationGetSMSCreditsRequest = new NotificationGetSMSCreditsRequest();

                // Get SMS credits from cloud
                var notificationGetSMSCreditsResponse = ScoringEngineGlobal.CloudWorker.SendNotificationGetSMSCreditsRequest(notificationGetSMSCreditsRequest);

                // The null-conditional operator makes a null response compare as unequal to
                // Success, so a missing response skips the update instead of throwing.
                if (notificationGetSMSCreditsResponse?.state == Cloud.Objects.Enums.CloudResponseState.Success)
                {
                    // The assignment goes through the application dispatcher so that the bound
                    // property changes on the UI thread. Dispatcher.Invoke runs the delegate
                    // synchronously, and it runs it directly when the caller is already on that
                    // thread.
                    ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SMSCreditsAvailable = notificationGetSMSCreditsResponse.data.remaining_credits;
                    }));
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Rebuilds the printer list from scratch with a placeholder at index 0, followed by the
        /// installed printer names. The list is assigned to the field rather than through a
        /// property, so the notifications at the end are what make bound combo boxes pick up the
        /// new list.
        /// </summary>
        private void LoadLocalPrinterList()
        {
            this._printerList = new ObservableCollection<string>();
            this._printerList.Add("[None Selected]");

            try
            {
                // InstalledPrinters belongs to System.Drawing.Printing, which is supported on
                // Windows. On any other platform the list holds only the placeholder.
                if (OperatingSystem.IsWindows())
                {
                    foreach (String sPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                    {
                        this._printerList.Add(sPrinter);
                    }
                }
            }
            catch
            {
                // If enumeration fails partway, the list keeps the placeholder plus any names
                // added before the failure. The error message is shown and the method continues to
                // the notifications.
                ScoringEngineGlobal.ShowErrorMessage("Printer Listing Error", "TorteRex was unable to get a list of printers.  Make sure the Print Spooler service is running in Windows.  Contact TorteRex support for further assistance.");
            }

            this.NotifyPropertyChanged("PrinterList"); // Required after we use [None Selected]
            // The three printer selections are re-announced so their bindings resolve against the
            // new list, which now includes the placeholder entry.
            this.NotifyPropertyChanged("PrimaryPrinter");
            this.NotifyPropertyChanged("SecondaryPrinter");
            this.NotifyPropertyChanged("ReceiptPrinter");
        }
        
        /// <summary>
        /// Replaces the rental collection through its property, which raises one notification, then
        /// wraps each stored rental in its own view model. When the data manager returns no
        /// rentals, the result is an empty collection, not null.
        /// </summary>
        private void LoadTransponderRentals()
        {
            this.TransponderRentalViewModels = new ObservableCollection<TransponderRentalViewModel>();

            foreach (TransponderRental transponderRental in ScoringEngineGlobal.DataManager.GetTransponderRentals())
            {
                TransponderRentalViewModel transponderRentalViewModel = new TransponderRentalViewModel(transponderRental);

                this.TransponderRentalViewModels.Add(transponderRentalViewModel);
            }
        }

        /// <summary>
        /// Rebuilds ScoringEngineGlobal.TransponderRentals from the current rows, in the same order
        /// as the view. Any global entry with no matching row is dropped by the Clear. It reads the
        /// field directly, so it relies on LoadTransponderRentals having assigned a collection
        /// first.
        /// </summary>
        private void SyncTransponderRentals()
        {
            ScoringEngineGlobal.TransponderRentals.Clear();

            foreach (TransponderRentalViewModel transponderRentalViewModel in this._transponderRentalViewModels)
            {
                ScoringEngineGlobal.TransponderRentals.Add(transponderRentalViewModel.GetTransponderRental());
            }
        }

        #endregion

        #region Manage Account

        /// <summary>
        /// Each command follows the same lazy pattern: the first read of the property creates the
        /// stub and attaches the handler once. Later reads return that same instance, so the
        /// handler is never attached twice.
        /// </summary>
        private CommandStub _manageAccountCommand;
        public ICommand ManageAccountCommand
        {
            get
            {
                if (this._manageAccountCommand == null)
                {
                    this._manageAccountCommand = new CommandStub();
                    this._manageAccountCommand.OnExecuting += manageAccountCommand_OnExecuting;
                }

                return this._manageAccountCommand;
            }
        }
        /// <summary>
        /// Hands a fixed account-management address to ScoringEngineGlobal.OnOpenBrowser. How the
        /// browser is opened is left to that global method.
        /// </summary>
        private void manageAccountCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnOpenBrowser("https://www.timing-portal.example/account/");
        }

        #endregion

        #region SMS

        private CommandStub _sendSMSCommand;
        public ICommand SendSMSCommand
        {
            get
            {
                if (this._sendSMSCommand == null)
                {
                    this._sendSMSCommand = new CommandStub();
                    this._sendSMSCommand.OnExecuting += sendSMSCommand_OnExecuting;
                }

                return this._sendSMSCommand;
            }
        }

        /// <summary>
        /// Sends the entered message to the entered phone number list as a cloud SMS request, with
        /// the type given as the integer value of the TimingChipRental enum member. The result is
        /// reported in a message box. Only a successful send clears the inputs and refreshes the
        /// credit count.
        /// </summary>
        private void sendSMSCommand_OnExecuting(object parameter)
        {
            NotificationSendSMSRequest notificationSendSMSRequest = new NotificationSendSMSRequest()
            {
                to = SMSCellPhoneNumberList,
                msg = SMSMessage,
                type = (int)Cloud.Objects.Enums.Notification.NotificationSMSType.TimingChipRental
            };

            var notificationSendSMSResponse = ScoringEngineGlobal.CloudWorker.SendNotificationSendSMSRequest(notificationSendSMSRequest);

            // A null response fails this test and also yields null for error in the next test. It
            // therefore falls through to the generic error message.
            if (notificationSendSMSResponse?.state == Cloud.Objects.Enums.CloudResponseState.Success)
            {
                // For example, a response with 2 used and 48 remaining shows both numbers on
                // separate lines and then sets SMSCreditsAvailable to 48. The phone list and
                // message fields are emptied, ready for the next send.
                ScoringEngineGlobal.ShowInformationMessage("Send SMS", "SMS successfully sent." + Environment.NewLine + "Used Credits: " + notificationSendSMSResponse.data.used_credits.ToString() + Environment.NewLine + "Remaining Credits: " + notificationSendSMSResponse.data.remaining_credits.ToString());
                this.SMSCellPhoneNumberList = string.Empty;
                this.SMSMessage = string.Empty;
                this.SMSCreditsAvailable = notificationSendSMSResponse.data.remaining_credits;
            }
            else if (notificationSendSMSResponse?.error != null)
            {
                // The cloud's own error text is shown as is, and the inputs are kept so the user
                // can correct them and retry.
                ScoringEngineGlobal.ShowErrorMessage("Send SMS Error", notificationSendSMSResponse.error.message);
            }
            else
            {
                ScoringEngineGlobal.ShowErrorMessage("Send SMS Error", "An error occurred sending your SMS.  Please try again, and if the problem persists, contact TorteRex support.");
            }
        }

        #endregion

        #region Printers

        private CommandStub _devicesPrintersCommand;
        public ICommand DevicesPrintersCommand
        {
            get
            {
                if (this._devicesPrintersCommand == null)
                {
                    this._devicesPrintersCommand = new CommandStub();
                    this._devicesPrintersCommand.OnExecuting += devicesPrintersCommand_OnExecuting;
                }

                return this._devicesPrintersCommand;
            }
        }
        /// <summary>
        /// Builds the full path to control.exe from the Windows system folder instead of relying on
        /// the search path. It passes "printers" so Control Panel opens the printers view.
        /// </summary>
        private void devicesPrintersCommand_OnExecuting(object parameter)
        {
            Process.Start(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "control.exe"), "printers");
        }

        private CommandStub _printersSaveCopyToPDFFolderCommand;
        public ICommand PrintersSaveCopyToPDFFolderCommand
        {
            get
            {
                if (this._printersSaveCopyToPDFFolderCommand == null)
                {
                    this._printersSaveCopyToPDFFolderCommand = new CommandStub();
                    this._printersSaveCopyToPDFFolderCommand.OnExecuting += printersSaveCopyToPDFFolderCommand_OnExecuting;
                }

                return this._printersSaveCopyToPDFFolderCommand;
            }
        }

        /// <summary>
        /// Shows a folder picker that starts at the current PDF folder, or at a default subfolder
        /// of Documents when none is set. Only an OK result replaces PDFFolder, so cancelling
        /// leaves the setting unchanged.
        /// </summary>
        private void printersSaveCopyToPDFFolderCommand_OnExecuting(object parameter)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            // A blank or whitespace-only folder counts as unset, and the dialog then starts in
            // Documents\TorteRex.
            if (!String.IsNullOrWhiteSpace(this.PDFFolder))
            {
                fbd.SelectedPath = this.PDFFolder;
            }
            else
            {
                fbd.SelectedPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // SelectedPath after OK is the folder the user chose, which becomes the new PDF
                // export folder.
                this.PDFFolder = fbd.SelectedPath;
            }
        }

        private CommandStub _printersSaveCopyToPNGFolderCommand;
        public ICommand PrintersSaveCopyToPNGFolderCommand
        {
            get
            {
                if (this._printersSaveCopyToPNGFolderCommand == null)
                {
                    this._printersSaveCopyToPNGFolderCommand = new CommandStub();
                    this._printersSaveCopyToPNGFolderCommand.OnExecuting += printersSaveCopyToPNGFolderCommand_OnExecuting;
                }

                return this._printersSaveCopyToPNGFolderCommand;
            }
        }

        /// <summary>
        /// Same picker flow as the PDF folder, but for PNG copies. The default start path is built
        /// at the moment the command runs.
        /// </summary>
        private void printersSaveCopyToPNGFolderCommand_OnExecuting(object parameter)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            // A blank or whitespace-only PNG folder counts as unset and falls back to
            // Documents\TorteRex.
            if (!String.IsNullOrWhiteSpace(this.PNGFolder))
            {
                fbd.SelectedPath = this.PNGFolder;
            }
            else
            {
                fbd.SelectedPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Assigned only when the dialog returns OK. Any other result keeps the earlier PNG
                // folder.
                this.PNGFolder = fbd.SelectedPath;
            }
        }

        private CommandStub _printersSaveCopyToExcelFolderCommand;
        public ICommand PrintersSaveCopyToExcelFolderCommand
        {
            get
            {
                if (this._printersSaveCopyToExcelFolderCommand == null)
                {
                    this._printersSaveCopyToExcelFolderCommand = new CommandStub();
                    this._printersSaveCopyToExcelFolderCommand.OnExecuting += printersSaveCopyToExcelFolderCommand_OnExecuting;
                }

                return this._printersSaveCopyToExcelFolderCommand;
            }
        }

        /// <summary>
        /// Folder picker for Excel copies, using the same fallback to the Documents subfolder when
        /// the setting is blank.
        /// </summary>
        private void printersSaveCopyToExcelFolderCommand_OnExecuting(object parameter)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            // A blank or whitespace-only Excel folder counts as unset and falls back to
            // Documents\TorteRex.
            if (!String.IsNullOrWhiteSpace(this.ExcelFolder))
            {
                fbd.SelectedPath = this.ExcelFolder;
            }
            else
            {
                fbd.SelectedPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ExcelFolder = fbd.SelectedPath;
            }
        }

        private CommandStub _printersSaveCopyToWordFolderCommand;
        public ICommand PrintersSaveCopyToWordFolderCommand
        {
            get
            {
                if (this._printersSaveCopyToWordFolderCommand == null)
                {
                    this._printersSaveCopyToWordFolderCommand = new CommandStub();
                    this._printersSaveCopyToWordFolderCommand.OnExecuting += printersSaveCopyToWordFolderCommand_OnExecuting;
                }

                return this._printersSaveCopyToWordFolderCommand;
            }
        }

        /// <summary>
        /// Folder picker for Word copies. It is the fourth copy of the same pattern, so a change to
        /// the default folder must be made in all four handlers.
        /// </summary>
        private void printersSaveCopyToWordFolderCommand_OnExecuting(object parameter)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            // A blank or whitespace-only Word folder counts as unset and falls back to
            // Documents\TorteRex.
            if (!String.IsNullOrWhiteSpace(this.WordFolder))
            {
                fbd.SelectedPath = this.WordFolder;
            }
            else
            {
                fbd.SelectedPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TorteRex");
            }

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.WordFolder = fbd.SelectedPath;
            }
        }

        #endregion

        #region Practice Sounds: Controlled - Practice Start

        private CommandStub _practiceSoundsControlledPracticeStartOpenDialog;
        public ICommand PracticeSoundsControlledPracticeStartOpenDialog
        {
            get
            {
                if (this._practiceSoundsControlledPracticeStartOpenDialog == null)
                {
                    this._practiceSoundsControlledPracticeStartOpenDialog = new CommandStub();
                    this._practiceSoundsControlledPracticeStartOpenDialog.OnExecuting += practiceSoundsControlledPracticeStartOpenDialog_OnExecuting;
                }

                return this._practiceSoundsControlledPracticeStartOpenDialog;
            }
        }

        /// <summary>
        /// Lets the user choose the practice-start sound file and stores the chosen path. The
        /// process current directory is saved first and restored afterward, because a Win32 file
        /// dialog can change it when the user browses. Without the restore, later relative paths,
        /// including the Sounds folder built here, would resolve against whatever folder was
        /// browsed last.
        /// </summary>
        private void practiceSoundsControlledPracticeStartOpenDialog_OnExecuting(object parameter)
        {
            String currentDirectory = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The file name is cleared so the dialog opens with no name pre-filled.
            openFileDialog.FileName = String.Empty;
            // The start folder is the Sounds subfolder of the current directory at the moment the
            // command runs, not of the executable's folder.
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            // With DefaultExt set, a name typed without an extension gets .wav appended. The
            // filter limits the listing to wav, mp3, midi and mid files.
            openFileDialog.DefaultExt = ".wav";
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            // ShowDialog returns a nullable bool, so the comparison with true treats both a cancel
            // and a null result as no selection.
            if (openFileDialog.ShowDialog() == true)
            {
                this.PracticeSoundsControlledPracticeStartFilePath = openFileDialog.FileName;
            }

            // Runs whether or not a file was chosen, so the working directory is always put back.
            Environment.CurrentDirectory = currentDirectory;
        }

        private CommandStub _practiceSoundsControlledPracticeStartPreviewSound;
        public ICommand PracticeSoundsControlledPracticeStartPreviewSound
        {
            get
            {
                if (this._practiceSoundsControlledPracticeStartPreviewSound == null)
                {
                    this._practiceSoundsControlledPracticeStartPreviewSound = new CommandStub();
                    this._practiceSoundsControlledPracticeStartPreviewSound.OnExecuting += practiceSoundsControlledPracticeStartPreviewSound_OnExecuting;
                }

                return this._practiceSoundsControlledPracticeStartPreviewSound;
            }
        }

        /// <summary>
        /// Passes only the selection value to the sound player, not the path. Which file is played,
        /// and whether the toggle is checked first, is decided by the sound player.
        /// </summary>
        private void practiceSoundsControlledPracticeStartPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeStart);
        }

        #endregion

        #region Practice Sounds: Controlled - Practice Finish  

        private CommandStub _practiceSoundsControlledPracticeFinishOpenDialog;
        public ICommand PracticeSoundsControlledPracticeFinishOpenDialog
        {
            get
            {
                if (this._practiceSoundsControlledPracticeFinishOpenDialog == null)
                {
                    this._practiceSoundsControlledPracticeFinishOpenDialog = new CommandStub();
                    this._practiceSoundsControlledPracticeFinishOpenDialog.OnExecuting += practiceSoundsControlledPracticeFinishOpenDialog_OnExecuting;
                }

                return this._practiceSoundsControlledPracticeFinishOpenDialog;
            }
        }

        /// <summary>
        /// Same choose-file flow as the practice-start sound, storing into the practice-finish
        /// path. The current directory is saved and restored around the dialog for the same reason.
        /// </summary>
        private void practiceSoundsControlledPracticeFinishOpenDialog_OnExecuting(object parameter)
        {
            String currentDirectory = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = String.Empty;
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            if (openFileDialog.ShowDialog() == true)
            {
                // Only a confirmed selection replaces the stored path, so cancelling keeps the
                // previous sound.
                this.PracticeSoundsControlledPracticeFinishFilePath = openFileDialog.FileName;
            }

            Environment.CurrentDirectory = currentDirectory;
        }

        private CommandStub _practiceSoundsControlledPracticeFinishPreviewSound;
        public ICommand PracticeSoundsControlledPracticeFinishPreviewSound
        {
            get
            {
                if (this._practiceSoundsControlledPracticeFinishPreviewSound == null)
                {
                    this._practiceSoundsControlledPracticeFinishPreviewSound = new CommandStub();
                    this._practiceSoundsControlledPracticeFinishPreviewSound.OnExecuting += practiceSoundsControlledPracticeFinishPreviewSound_OnExecuting;
                }

                return this._practiceSoundsControlledPracticeFinishPreviewSound;
            }
        }

        /// <summary>
        /// Previews the practice-finish sound through the shared sound player, again by selection
        /// value only.
        /// </summary>
        private void practiceSoundsControlledPracticeFinishPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsControlledPracticeFinish);
        }

        #endregion

        #region Practice Sounds: Lap Crossed

        private CommandStub _practiceSoundsLapCrossedOpenDialog;
        public ICommand PracticeSoundsLapCrossedOpenDialog
        {
            get
            {
                if (this._practiceSoundsLapCrossedOpenDialog == null)
                {
                    this._practiceSoundsLapCrossedOpenDialog = new CommandStub();
                    this._practiceSoundsLapCrossedOpenDialog.OnExecuting += practiceSoundsLapCrossedOpenDialog_OnExecuting;
                }

                return this._practiceSoundsLapCrossedOpenDialog;
            }
        }

        /// <summary>
        /// Chooses the lap-crossed sound file with the same dialog settings: Sounds start folder,
        /// .wav default extension and the same filter. The same current-directory restore applies.
        /// </summary>
        private void practiceSoundsLapCrossedOpenDialog_OnExecuting(object parameter)
        {
            String currentDirectory = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = String.Empty;
            openFileDialog.InitialDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, "Sounds");
            openFileDialog.DefaultExt = ".wav";
            openFileDialog.Filter = "Sound files|*.wav;*.mp3;*.midi;*.mid";

            if (openFileDialog.ShowDialog() == true)
            {
                this.PracticeSoundsLapCrossedFilePath = openFileDialog.FileName;
            }

            // Putting the directory back is needed here too, because browsing in this dialog can
            // move the process working directory.
            Environment.CurrentDirectory = currentDirectory;
        }

        private CommandStub _practiceSoundsLapCrossedPreviewSound;
        public ICommand PracticeSoundsLapCrossedPreviewSound
        {
            get
            {
                if (this._practiceSoundsLapCrossedPreviewSound == null)
                {
                    this._practiceSoundsLapCrossedPreviewSound = new CommandStub();
                    this._practiceSoundsLapCrossedPreviewSound.OnExecuting += practiceSoundsLapCrossedPreviewSound_OnExecuting;
                }

                return this._practiceSoundsLapCrossedPreviewSound;
            }
        }

        /// <summary>
        /// Previews the lap-crossed sound by selection value through the global sound player.
        /// </summary>
        private void practiceSoundsLapCrossedPreviewSound_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.PracticeSoundsLapCrossed);
        }

        #endregion
    }
}
