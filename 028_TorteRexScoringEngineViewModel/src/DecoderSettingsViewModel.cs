/*
 * Exposes decoder settings to a bound view and runs two maintenance commands that purge old data.
 * Most properties pass straight through to static members of ScoringEngineGlobal, so every
 * instance reads and writes the same shared values. The two retention-day counts live in this
 * instance instead and start at 30. Validation is gathered in ValidateProperty, which both the
 * IDataErrorInfo indexer and the delete handlers call; the setters themselves accept any value.
 * Each delete handler checks its day count, counts the matching records and asks for confirmation.
 * It then deletes the records and vacuums the database between a waiting and an available request.
 */
using System.Text;
using System.ComponentModel;
using TorteRex.ScoringEngine.Model;
using TorteRex.SharedResources;
using System.Windows.Input;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Helpers;
using TorteRex.Reporting.Rdlc;
using TorteRex.Decoder.FlagtronicsTrackDirector;
using Windows.Graphics.Printing;
using Win = System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// IDataErrorInfo lets bindings ask the indexer for a message per property; an empty string
    /// means the value is valid.
    /// </summary>
    public class DecoderSettingsViewModel : ViewModelBase, IScoringEngineTabViewModel, IDataErrorInfo
    {
        #region Private Access Variables

        /// <summary>
        /// Retention window in days for decoder passing records, exposed as
        /// DeletePastDecoderPassingsDays; it is held per instance rather than in
        /// ScoringEngineGlobal, so a new instance starts again from the default.
        /// </summary>
        private long _deletePastPassingRecordsDays;
        /// <summary>
        /// Retention window in days for GPS records, exposed as DeletePastGPSDays, with the same
        /// per-instance lifetime as the passing window.
        /// </summary>
        private long _deletePastGPSRecordsDays;
        /// <summary>
        /// Created by the DeletePassingsCommand getter on first read, so its handler is subscribed
        /// exactly once.
        /// </summary>
        private CommandStub _deletePassingsCommand;
        private CommandStub _deleteGPSHistoryCommand;

        #endregion

        /// <summary>
        /// Writes straight to the shared global, and the equality check skips both the write and
        /// the notification when the value is unchanged. Values below 250 are not blocked here;
        /// ValidateProperty only reports them.
        /// </summary>
        public long HeartbeatTimerIntervalMilliseconds
        {
            get
            {
                return ScoringEngineGlobal.HeartbeatTimerIntervalMilliseconds;
            }
            set
            {
                if (ScoringEngineGlobal.HeartbeatTimerIntervalMilliseconds != value)
                {
                    ScoringEngineGlobal.HeartbeatTimerIntervalMilliseconds = value;
                    NotifyPropertyChanged("HeartbeatTimerIntervalMilliseconds");
                }
            }
        }

        public bool IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive
        {
            get
            {
                return ScoringEngineGlobal.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive;
            }
            set
            {
                if (ScoringEngineGlobal.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive != value)
                {
                    ScoringEngineGlobal.IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive = value;
                    NotifyPropertyChanged("IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive");
                }
            }
        }

        public bool IsLiveRecalculationOutOfOrderPassingNumberTriggerActive
        {
            get
            {
                return ScoringEngineGlobal.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive;
            }
            set
            {
                if (ScoringEngineGlobal.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive != value)
                {
                    ScoringEngineGlobal.IsLiveRecalculationOutOfOrderPassingNumberTriggerActive = value;
                    NotifyPropertyChanged("IsLiveRecalculationOutOfOrderPassingNumberTriggerActive");
                }
            }
        }

        /// <summary>
        /// This value is stored in milliseconds, and its validation key uses the same name.
        /// </summary>
        public long LiveRecalculationOutOfOrderTriggerLimitMilliseconds
        {
            // A value under 1000 is still stored by this setter, and only ValidateProperty flags
            // it.
            get
            {
                return ScoringEngineGlobal.LiveRecalculationOutOfOrderTriggerLimitMilliseconds;
            }
            set
            {
                if (ScoringEngineGlobal.LiveRecalculationOutOfOrderTriggerLimitMilliseconds != value)
                {
                    ScoringEngineGlobal.LiveRecalculationOutOfOrderTriggerLimitMilliseconds = value;
                    NotifyPropertyChanged("LiveRecalculationOutOfOrderTriggerLimitMilliseconds");
                }
            }
        }

        public bool IsFinishRaceDecoderRetrievalActive
        {
            get
            {
                return ScoringEngineGlobal.IsFinishRaceDecoderRetrievalActive;
            }
            set
            {
                if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalActive != value)
                {
                    ScoringEngineGlobal.IsFinishRaceDecoderRetrievalActive = value;
                    NotifyPropertyChanged("IsFinishRaceDecoderRetrievalActive");

                    // Turning retrieval off also clears the two dependent options through their
                    // own setters, so each raises its own change notification. Turning it on
                    // leaves them as they were.
                    if (value == false)
                    {
                        IsFinishRaceDecoderRetrievalAlertDisplayActive = false;
                        IsFinishRaceDecoderRetrievalRecalculateIfFoundActive = false;
                    }
                }
            }
        }

        public bool IsFinishRaceDecoderRetrievalAlertDisplayActive
        {
            get
            {
                return ScoringEngineGlobal.IsFinishRaceDecoderRetrievalAlertDisplayActive;
            }
            set
            {
                if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalAlertDisplayActive != value)
                {
                    ScoringEngineGlobal.IsFinishRaceDecoderRetrievalAlertDisplayActive = value;
                    NotifyPropertyChanged("IsFinishRaceDecoderRetrievalAlertDisplayActive");
                }
            }
        }

        public bool IsFinishRaceDecoderRetrievalRecalculateIfFoundActive
        {
            get
            {
                return ScoringEngineGlobal.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive;
            }
            set
            {
                if (ScoringEngineGlobal.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive != value)
                {
                    ScoringEngineGlobal.IsFinishRaceDecoderRetrievalRecalculateIfFoundActive = value;
                    NotifyPropertyChanged("IsFinishRaceDecoderRetrievalRecalculateIfFoundActive");
                }
            }
        }

        /// <summary>
        /// Stored in seconds, unlike the millisecond-based heartbeat and trigger limit;
        /// ValidateProperty has no rule for it, so any value passes.
        /// </summary>
        public long SaveRecordsTimerIntervalSeconds
        {
            get
            {
                return ScoringEngineGlobal.SaveRecordsTimerIntervalSeconds;
            }
            set
            {
                if (ScoringEngineGlobal.SaveRecordsTimerIntervalSeconds != value)
                {
                    ScoringEngineGlobal.SaveRecordsTimerIntervalSeconds = value;
                    NotifyPropertyChanged("SaveRecordsTimerIntervalSeconds");
                }
            }
        }

        /// <summary>
        /// Read-only and raises no change notification here, so a binding shows the add-on
        /// availability as it was when the binding read it.
        /// </summary>
        public bool IsGPSVisible
        {
            get
            {
                return ScoringEngineGlobal.IsGPSAddOnAvailable;
            }
        }

        /// <summary>
        /// Bound to the retention input for the passing purge; a negative value is stored, but the
        /// command rejects it when it runs.
        /// </summary>
        public long DeletePastDecoderPassingsDays
        {
            get
            {
                return _deletePastPassingRecordsDays;
            }
            set
            {
                if (_deletePastPassingRecordsDays != value)
                {
                    _deletePastPassingRecordsDays = value;
                    NotifyPropertyChanged("DeletePastDecoderPassingsDays");
                }
            }
        }

        public long DeletePastGPSDays
        {
            get
            {
                return _deletePastGPSRecordsDays;
            }
            set
            {
                if (_deletePastGPSRecordsDays != value)
                {
                    _deletePastGPSRecordsDays = value;
                    NotifyPropertyChanged("DeletePastGPSDays");
                }
            }
        }

        #region Constructors

        /// <summary>
        /// Initialize sets both retention windows to 30 days; the global-backed settings need no
        /// setup because each get reads them directly.
        /// </summary>
        public DecoderSettingsViewModel()
            : base()
        {
            Initialize();
        }

        #endregion

        #region IScoringEngineTabViewModel Members

        // Not needed for this class

        public void Load()
        {
            // Nothing to load currently
        }

        // Not needed for this class

        public void Unload()
        {
            // Nothing to unload currently
        }

        #endregion

        #region Interface commands

        public ICommand DeletePassingsCommand
        {
            get
            {
                // First read builds the command and wires the handler; later reads return the same
                // object.
                if (_deletePassingsCommand == null)
                {
                    _deletePassingsCommand = new CommandStub();
                    _deletePassingsCommand.OnExecuting += deletePastDecoderPassingsCommand_OnExecuting;
                }

                return _deletePassingsCommand;
            }
        }

        void deletePastDecoderPassingsCommand_OnExecuting(object parameter)
        {
            // The day count is checked again here because the setter accepts negatives; a
            // non-empty message stops the handler before any database access.
            string propError = ValidateProperty("DeletePastDecoderPassingsDays");
            if (propError != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete Past Decoder Passings Error", propError);
                return;
            }

            // The cutoff subtracts days times 86,400,000,000 microseconds (86,400 seconds times
            // one million). For the default 30 days that is 2,592,000,000,000 microseconds before
            // now, and 0 days puts the cutoff at the current moment.
            long recordCount = ScoringEngineGlobal.DataManager.GetPassingRecordsCountBeforeMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow - (86400000000 * _deletePastPassingRecordsDays));

            // A count of zero is reported as an error and nothing is deleted, so the confirmation
            // prompt appears only when there is something to remove.
            if (recordCount == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete Passing Records Error", "No passing records were found to be deleted.");
                return;
            }
            else
            {
                // Declining the prompt returns with no change and no further message.
                if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete Passing Records", string.Format("{0} passing records will be deleted.  This operation cannot be undone.  Would you like to continue?", recordCount)))
                {
                    // Signals a busy state before the delete and vacuum, and the available request
                    // after them ends it.
                    ScoringEngineGlobal.OnWaitingRequest();

                    ScoringEngineGlobal.DataManager.DeletePassingRecordsBeforeMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow - (86400000000 * _deletePastPassingRecordsDays));
                    // The vacuum runs after the delete and inside the busy window, before the
                    // available signal.
                    ScoringEngineGlobal.DataManager.VacuumDatabase();

                    ScoringEngineGlobal.OnAvailableRequest();

                    ScoringEngineGlobal.ShowInformationMessage("Delete Past Decoder Passings", "Old decoder passing records have been deleted.");
                }
            }
        }

        public ICommand DeleteGPSHistoryCommand
        {
            get
            {
                if (_deleteGPSHistoryCommand == null)
                {
                    _deleteGPSHistoryCommand = new CommandStub();
                    _deleteGPSHistoryCommand.OnExecuting += deleteGPSHistoryCommand_OnExecuting;
                }

                return _deleteGPSHistoryCommand;
            }
        }

        void deleteGPSHistoryCommand_OnExecuting(object parameter)
        {
            // Mirrors the passing handler, but it uses the GPS day rule and the GPS count and
            // delete methods.
            string propError = ValidateProperty("DeletePastGPSDays");
            if (propError != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete Past GPS History Error", propError);
                return;
            }

            // Same cutoff arithmetic as the passing purge, applied to _deletePastGPSRecordsDays;
            // 30 days again means 2,592,000,000,000 microseconds before now.
            long recordCount = ScoringEngineGlobal.DataManager.GetGPSRecordsCountBeforeMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow - (86400000000 * _deletePastGPSRecordsDays));

            if (recordCount == 0)
            {
                ScoringEngineGlobal.ShowErrorMessage("Delete GPS History Error", "No GPS history was found to be deleted.");
                return;
            }
            else
            {
                if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete GPS History", string.Format("{0} GPS records will be deleted.  This operation cannot be undone.  Would you like to continue?", recordCount)))
                {
                    ScoringEngineGlobal.OnWaitingRequest();

                    ScoringEngineGlobal.DataManager.DeleteGPSRecordsBeforeMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow - (86400000000 * _deletePastGPSRecordsDays));
                    ScoringEngineGlobal.DataManager.VacuumDatabase();

                    ScoringEngineGlobal.OnAvailableRequest();

                    ScoringEngineGlobal.ShowInformationMessage("Delete GPS History", "GPS history has been deleted.");
                }
            }
        }

        #endregion

        private void Initialize()
        {
            _deletePastPassingRecordsDays = 30;
            _deletePastGPSRecordsDays = 30;
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Always empty, so no object-level error is reported; messages come only per property
        /// through the indexer.
        /// </summary>
        public string Error
        {
            get 
            { 
                return string.Empty; 
            }
        }

        /// <summary>
        /// The binding engine calls this with a property name; a name that has no rule falls to the
        /// default case and yields an empty string, meaning valid.
        /// </summary>
        public string this[string propertyName]
        {
            get 
            { 
                return ValidateProperty(propertyName); 
            }
        }

        #endregion

        /// <summary>
        /// Returns an empty string for a valid value and a user-facing message otherwise, and only
        /// four property names have rules. Each rule checks the value already stored, not a
        /// candidate, so it reports on values the setters have already accepted. For example, a
        /// heartbeat of 200 returns the 250-millisecond message, while 250 passes.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string returnValue = string.Empty;

            switch (propertyName)
            {
                case "HeartbeatTimerIntervalMilliseconds":
                    if (this.HeartbeatTimerIntervalMilliseconds < 250)
                    {
                        returnValue = string.Format("You can not set the heartbeat to anything less than 250 milliseconds.");
                    }
                    break;
                // The limit is in milliseconds, so 1000 is the one-second floor named in the
                // message.
                case "LiveRecalculationOutOfOrderTriggerLimitMilliseconds":
                    if (this.LiveRecalculationOutOfOrderTriggerLimitMilliseconds < 1000)
                    {
                        returnValue = string.Format("You can not set the live recalculation out of order trigger limit to anything less than 1 second.");
                    }
                    break;
                // Zero is allowed and means a cutoff of now; only negative day counts fail.
                case "DeletePastDecoderPassingsDays":
                    if (this.DeletePastDecoderPassingsDays < 0)
                    {
                        returnValue = string.Format("You can not delete decoder passing records that are in the future.");
                    }
                    break;
                case "DeletePastGPSDays":
                    if (this.DeletePastGPSDays < 0)
                    {
                        returnValue = string.Format("You can not delete GPS records that are in the future.");
                    }
                    break;
                default:
                    break;
            }

            return returnValue;
        }
    }
}
