/*
 * Manages the transponder rental list on the settings screen and validates settings input. The
 * add, delete and delete-all commands are created on first read. Each one writes through
 * ScoringEngineGlobal.DataManager, brings the local _transponderRentalViewModels list into line,
 * then calls SyncTransponderRentals. New rental inputs are checked by ValidateProperty, the same
 * method the IDataErrorInfo indexer returns. The message shown beside a field and the one that
 * blocks an add therefore come from one place. While _isImportingTransponderRentals is set,
 * decoder passings fill the transponder number field. TransponderRentalViewModel wraps one stored
 * rental and writes changes to InUse back through the data manager.
 */
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase, Interfaces.IScoringEngineViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Transponder Rental Buttons

        /// <summary>
        /// The command is created on first read and then cached, so the OnExecuting handler is
        /// attached once and later reads return the same instance.
        /// </summary>
        public System.Windows.Input.ICommand TransponderRentalAddCommand
        {
            get
            {
                if (_transponderRentalAddCommand == null)
                {
                    _transponderRentalAddCommand = new CommandStub();
                    _transponderRentalAddCommand.OnExecuting += transponderRentalAddCommand_OnExecuting;
                }

                return _transponderRentalAddCommand;
            }
        }
        /// <summary>
        /// The steps run in order: validate both inputs, parse them, reject duplicates, store the
        /// rental, reload and sync the list, then clear the inputs. Any failed check shows a
        /// message and returns before anything is stored.
        /// </summary>
        private void transponderRentalAddCommand_OnExecuting(object parameter)
        {
            // A non-empty string from ValidateProperty means failure; the same call runs a second
            // time to get the text to display.
            if (this.ValidateProperty("TransponderRentalNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Transponder Rental", this.ValidateProperty("TransponderRentalNumber"));
                return;
            }

            if (this.ValidateProperty("TransponderRentalTransponderNumber") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Transponder Rental", this.ValidateProperty("TransponderRentalTransponderNumber"));
                return;
            }

            // Both parses follow passing validation, which has already run long.TryParse on the
            // same backing fields and bounded them to 1..99999 and 1..99999999.
            long transponderRentalNumber = long.Parse(_transponderRentalNumber);
            long transponderRentalTransponderNumber = long.Parse(_transponderRentalTransponderNumber);

            // A rental is unique by type, color and rental number together. For example, an
            // existing rental of type T, color C, number 12 blocks another T/C/12 but not T with a
            // different color and number 12.
            if (_transponderRentalViewModels.Where(x => x.Type == _transponderRentalTransponderType && x.Color == _transponderRentalColor && x.Number == transponderRentalNumber).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Transponder Rental", "The type, color, and number combination is already assigned to an existing transponder rental");
                return;
            }

            // Separately, a transponder number may appear only once per type, whatever its color
            // or rental number.
            if (_transponderRentalViewModels.Where(x => x.Type == _transponderRentalTransponderType && x.TransponderNumber == transponderRentalTransponderNumber).Any())
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Transponder Rental", "The type and transponder number is already assigned to an existing transponder rental");
                return;
            }

            // The rental is written to storage before LoadTransponderRentals and
            // SyncTransponderRentals run, in that order.
            ScoringEngineGlobal.DataManager.CreateTransponderRental(_transponderRentalTransponderType, _transponderRentalColor, transponderRentalNumber, transponderRentalTransponderNumber, true);

            this.LoadTransponderRentals();
            this.SyncTransponderRentals();

            // The inputs are cleared and focus returns to the rental number field only after a
            // successful add; any failed check above leaves the typed values in place.
            this.TransponderRentalNumber = string.Empty;
            this.TransponderRentalTransponderNumber = string.Empty;
            this.TransponderRentalNumberFocus = true;
        }

        /// <summary>
        /// Uses the same create-once pattern as the add command.
        /// </summary>
        public System.Windows.Input.ICommand TransponderRentalDeleteCommand
        {
            get
            {
                if (_transponderRentalDeleteCommand == null)
                {
                    _transponderRentalDeleteCommand = new CommandStub();
                    _transponderRentalDeleteCommand.OnExecuting += transponderRentalDeleteCommand_OnExecuting;
                }

                return _transponderRentalDeleteCommand;
            }
        }
        /// <summary>
        /// Does nothing when no row is selected. The stored rental is deleted by its LID, then the
        /// same view-model instance is removed from the local list without a reload, and the list
        /// is synced.
        /// </summary>
        private void transponderRentalDeleteCommand_OnExecuting(object parameter)
        {
            if (_selectedTransponderRentalViewModel != null)
            {
                ScoringEngineGlobal.DataManager.DeleteTransponderRental(_selectedTransponderRentalViewModel.TransponderRentalLID);
                _transponderRentalViewModels.Remove(_selectedTransponderRentalViewModel);

                this.SyncTransponderRentals();
            }
        }

        /// <summary>
        /// Uses the same create-once pattern as the add command.
        /// </summary>
        public System.Windows.Input.ICommand TransponderRentalDeleteAllCommand
        {
            get
            {
                if (_transponderRentalDeleteAllCommand == null)
                {
                    _transponderRentalDeleteAllCommand = new CommandStub();
                    _transponderRentalDeleteAllCommand.OnExecuting += transponderRentalDeleteAllCommand_OnExecuting;
                }

                return _transponderRentalDeleteAllCommand;
            }
        }
        private void transponderRentalDeleteAllCommand_OnExecuting(object parameter)
        {
            // Nothing is deleted unless the user answers yes.
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete All", "Are you sure you want to delete all rental transponders?"))
            {
                return;
            }

            // Storage is emptied before the local list is cleared.
            ScoringEngineGlobal.DataManager.DeleteTransponderRentalsAll();
            // The local list is cleared and then synced, as with add and delete.
            _transponderRentalViewModels.Clear();

            this.SyncTransponderRentals();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Re-raises change notifications for the two sound-related flags so bound controls read
        /// them again after a global settings change; it changes no state itself.
        /// </summary>
        private void TorteRexGlobal_SettingsChange(object sender, System.EventArgs e)
        {
            this.NotifyPropertyChanged("IsSoundEnabled");
            this.NotifyPropertyChanged("IsAnnouncerEnabled");
        }

        #region Receive Transponder from Decoder

        /// <summary>
        /// Runs on every decoder passing but acts only during an import. The only effect is to fill
        /// the transponder number input; nothing is stored until the add command runs and validates
        /// it.
        /// </summary>
        private void DecoderManager_PassingReceived(object sender, System.EventArgs e)
        {
            // Passings that arrive while no import is active are ignored.
            if (!_isImportingTransponderRentals)
            {
                return;
            }

            try
            {
                // This is only executed if it is attempting to import from the device as announced
                PassingRecordViewModelArguments passingRecordViewModelArguments = (PassingRecordViewModelArguments)e;

                // A passing without a transponder number leaves the field unchanged.
                if (passingRecordViewModelArguments.PassingRecordViewModel.TransponderNumber == null)
                {
                    return;
                }

                // A later passing overwrites the value from an earlier one, so the last
                // transponder read before Add is pressed is the one used.
                this.TransponderRentalTransponderNumber = passingRecordViewModelArguments.PassingRecordViewModel.TransponderNumber.ToString();
            }
            catch
            {
                // Any exception in the cast or the read ends here. An EventArgs of another type,
                // for example, produces an InvalidCastException. The user sees a message and the
                // exception does not propagate to the event source.
                ScoringEngineGlobal.ShowErrorMessage("Import Transponder Rental", "An error occurred while importing your transponder rental.  Please try again or type in the transponder manually and click the Add button.");
            }
        }

        #endregion

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Always empty; errors are reported only per property, through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        #region Basic Validation

        /// <summary>
        /// Binding calls this for each validated property; a name with no matching case returns an
        /// empty string, which means valid.
        /// </summary>
        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Returns an empty string when the property is valid, otherwise a message. Within one
        /// case, later checks overwrite earlier ones, so the last failing check decides which
        /// message is returned.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            var result = string.Empty;

            switch (propertyName)
            {
                // Each round name and abbreviation must contain at least one non-whitespace
                // character; null, "" and "   " all fail.
                case "PracticeRoundName":
                    if (string.IsNullOrWhiteSpace(this.PracticeRoundName))
                    {
                        result = "Practice round must have a name";
                    }
                    break;
                case "PracticeRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.PracticeRoundAbbreviation))
                    {
                        result = "Practice round must have an abbreviation";
                    }
                    break;
                case "SeedingRoundName":
                    if (string.IsNullOrWhiteSpace(this.SeedingRoundName))
                    {
                        result = "Seeding round must have a name";
                    }
                    break;
                case "SeedingRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.SeedingRoundAbbreviation))
                    {
                        result = "Seeding round must have an abbreviation";
                    }
                    break;
                case "QualifyingRoundName":
                    if (string.IsNullOrWhiteSpace(this.QualifyingRoundName))
                    {
                        result = "Qualifying round must have a name";
                    }
                    break;
                case "QualifyingRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.QualifyingRoundAbbreviation))
                    {
                        result = "Qualifying round must have an abbreviation";
                    }
                    break;
                case "SuperPoleRoundName":
                    if (string.IsNullOrWhiteSpace(this.SuperPoleRoundName))
                    {
                        result = "Super Pole round must have a name";
                    }
                    break;
                case "SuperPoleRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.SuperPoleRoundAbbreviation))
                    {
                        result = "Super Pole round must have an abbreviation";
                    }
                    break;
                case "LastChanceQualifierRoundName":
                    if (string.IsNullOrWhiteSpace(this.LastChanceQualifierRoundName))
                    {
                        result = "Last Chance Qualifier round must have a name";
                    }
                    break;
                case "LastChanceQualifierRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.LastChanceQualifierRoundAbbreviation))
                    {
                        result = "Last Chance Qualifier round must have an abbreviation";
                    }
                    break;
                case "MainRoundName":
                    if (string.IsNullOrWhiteSpace(this.MainRoundName))
                    {
                        result = "Main round must have a name";
                    }
                    break;
                case "MainRoundAbbreviation":
                    if (string.IsNullOrWhiteSpace(this.MainRoundAbbreviation))
                    {
                        result = "Main round must have an abbreviation";
                    }
                    break;
                case "PrimaryPrinterNumberOfCopies":
                    // Zero passes; only a negative copy count is rejected.
                    if (this.PrimaryPrinterNumberOfCopies < 0)
                    {
                        result = "Number of copies must be a positive number";
                    }
                    break;
                case "SecondaryPrinterNumberOfCopies":
                    if (this.SecondaryPrinterNumberOfCopies < 0)
                    {
                        result = "Number of copies must be a positive number";
                    }
                    break;
                // The case name differs from the property it reads: SaveCopyToPDFFolder checks
                // PDFFolder. Directory.Exists returns false for null, empty or missing paths, so
                // an unset folder fails.
                case "SaveCopyToPDFFolder":
                    if (Directory.Exists(this.PDFFolder) != true)
                    {
                        result = "Save a copy to PDF folder must be valid";
                    }
                    break;
                // The PNG, Excel and Word cases follow the same pattern, each reading its own
                // folder property.
                case "SaveCopyToPNGFolder":
                    if (Directory.Exists(this.PNGFolder) != true)
                    {
                        result = "Save a copy to PNG folder must be valid";
                    }
                    break;
                case "SaveCopyToExcelFolder":
                    if (Directory.Exists(this.ExcelFolder) != true)
                    {
                        result = "Save a copy to Excel folder must be valid";
                    }
                    break;
                case "SaveCopyToWordFolder":
                    if (Directory.Exists(this.WordFolder) != true)
                    {
                        result = "Save a copy to Word folder must be valid";
                    }
                    break;
                // This and the other minute and lap thresholds below must be at least 1, so zero
                // and negative values fail.
                case "PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute":
                    if (this.PracticeControlledPracticeMinutesRemainingAnnouncedStartingAtMinute < 1)
                    {
                        result = "Controlled practice minutes remaining must be greater than zero";
                    }
                    break;
                case "RaceStartCountdownMinutesAnnouncedStart":
                    if (this.RaceStartCountdownMinutesAnnouncedStart < 1)
                    {
                        result = "Announce countdown minutes remaining must be greater than zero";
                    }
                    break;
                case "RaceStartCountdownSecondsAnnouncedStart":
                    // Accepts 1 through 60 inclusive. For example, 0 returns the first message and
                    // 61 the second.
                    if (this.RaceStartCountdownSecondsAnnouncedStart < 1)
                    {
                        result = "Announce countdown seconds remaining start must be greater than zero";
                    }
                    if (this.RaceStartCountdownSecondsAnnouncedStart > 60)
                    {
                        result = "Announce countdown seconds remianing start must be less than 60";
                    }
                    break;
                case "RaceStartCountdownSecondsAnnouncedFinish":
                    // The three checks run in order and each can replace the previous message.
                    // With finish 70 and start 30, both the > 60 test and the > start test fail,
                    // so the third message is returned. With finish 20 and start 30, all three
                    // pass.
                    if (this.RaceStartCountdownSecondsAnnouncedFinish < 1)
                    {
                        result = "Announce countdown seconds remaining finish must be greater than zero";
                    }
                    if (this.RaceStartCountdownSecondsAnnouncedFinish > 60)
                    {
                        result = "Announce countdown seconds remaining finish must be less than 60";
                    }
                    if (this.RaceStartCountdownSecondsAnnouncedFinish > this.RaceStartCountdownSecondsAnnouncedStart)
                    {
                        result = "Announce countdown seconds remianing finish must be greater than seconds remaining start";
                    }
                    break;
                case "RaceDriverFinalLapsAnnouncedStartingLap":
                    if (this.RaceDriverFinalLapsAnnouncedStartingLap < 1)
                    {
                        result = "Announce driver final laps must be greater than zero";
                    }
                    break;
                case "RaceTopDriversAnnouncedCount":
                    if (this.RaceTopDriversAnnouncedCount < 1)
                    {
                        result = string.Format("At least one top {0} must be announced", DisplayHelper.DriverDisplay(false));
                    }
                    break;
                case "RaceTopDriversAnnouncedIntervalSeconds":
                    // The interval has a floor of 30 seconds: 29 fails and 30 passes. The wording
                    // of both top-driver messages comes from DisplayHelper.DriverDisplay(false).
                    if (this.RaceTopDriversAnnouncedIntervalSeconds < 30)
                    {
                        result = string.Format("At least 30 seconds must occur between top {0} announcements", DisplayHelper.DriverDisplay(false));
                    }
                    break;
                case "RaceOverallFinalLapsAnnouncedStartingLap":
                    if (this.RaceOverallFinalLapsAnnouncedStartingLap < 1)
                    {
                        result = "Announce overall final laps must be greater than zero";
                    }
                    break;
                case "RaceClockMinutesRemainingAnnouncedStartingAtMinute":
                    if (this.RaceClockMinutesRemainingAnnouncedStartingAtMinute < 1)
                    {
                        result = "Announce minutes remaining must be greater than zero";
                    }
                    break;
                case "RaceFinishCountdownSecondsAnnouncedStart":
                    if (this.RaceFinishCountdownSecondsAnnouncedStart < 1)
                    {
                        result = "Announce finish countdown seconds remaining must be greater than zero";
                    }
                    break;
                case "PracticeSoundsControlledPracticeStartFilePath":
                    // File.Exists returns false for null, empty or missing paths and for
                    // directories, so each sound path in the cases below must name an existing
                    // file to pass, and an unset path fails.
                    if (File.Exists(this.PracticeSoundsControlledPracticeStartFilePath) != true)
                    {
                        result = "Controlled practice start file path must be valid";
                    }
                    break;
                case "PracticeSoundsControlledPracticeFinishFilePath":
                    if (File.Exists(this.PracticeSoundsControlledPracticeFinishFilePath) != true)
                    {
                        result = "Controlled practice finish file path must be valid";
                    }
                    break;
                case "PracticeSoundsInvalidLapFilePath":
                    if (File.Exists(this.PracticeSoundsInvalidLapFilePath) != true)
                    {
                        result = "Practice invalid lap file path must be valid";
                    }
                    break;
                case "PracticeSoundsJokerLaneCrossedFilePath":
                    if (File.Exists(this.PracticeSoundsJokerLaneCrossedFilePath) != true)
                    {
                        result = "Practice joker lane crossed file path must be valid";
                    }
                    break;
                case "RaceSoundsCountdownToStartFilePath":
                    if (File.Exists(this.RaceSoundsCountdownToStartFilePath) != true)
                    {
                        result = "Race sounds countdown to start file path must be valid";
                    }
                    break;
                case "RaceSoundsStartOfTheRaceFilePath":
                    if (File.Exists(this.RaceSoundsStartOfTheRaceFilePath) != true)
                    {
                        result = "Start of the race file path must be valid";
                    }
                    break;
                case "RaceSoundsLapCrossedFilePath":
                    if (File.Exists(this.RaceSoundsLapCrossedFilePath) != true)
                    {
                        result = "Lap crossed file path must be valid";
                    }
                    break;
                case "RaceSoundsLapCrossedAsLeaderFilePath":
                    if (File.Exists(this.RaceSoundsLapCrossedAsLeaderFilePath) != true)
                    {
                        result = "Lap crossed as leader file path must be valid";
                    }
                    break;
                case "RaceSoundsLapCrossedAsLeaderWithTQFilePath":
                    if (File.Exists(this.RaceSoundsLapCrossedAsLeaderWithTQFilePath) != true)
                    {
                        result = "Lap crossed as leader with TQ file path must be valid";
                    }
                    break;
                case "RaceSoundsInvalidLapFilePath":
                    if (File.Exists(this.RaceSoundsInvalidLapFilePath) != true)
                    {
                        result = "Race invalid lap file path must be valid";
                    }
                    break;
                case "RaceSoundsJokerLaneCrossedFilePath":
                    if (File.Exists(this.RaceSoundsJokerLaneCrossedFilePath) != true)
                    {
                        result = "Race joker lane crossed file path must be valid";
                    }
                    break;
                case "RaceSoundsGreenFlagFilePath":
                    if (File.Exists(this.RaceSoundsGreenFlagFilePath) != true)
                    {
                        result = "Green flag file path must be valid";
                    }
                    break;
                case "RaceSoundsYellowFlagFilePath":
                    if (File.Exists(this.RaceSoundsYellowFlagFilePath) != true)
                    {
                        result = "Yellow flag file path must be valid";
                    }
                    break;
                case "RaceSoundsRedFlagFilePath":
                    if (File.Exists(this.RaceSoundsRedFlagFilePath) != true)
                    {
                        result = "Red flag file path must be valid";
                    }
                    break;
                case "RaceSoundsEndOfTheRaceFilePath":
                    if (File.Exists(this.RaceSoundsEndOfTheRaceFilePath) != true)
                    {
                        result = "End of race file path must be valid";
                    }
                    break;
                // The three custom sound slots are checked exactly like the practice and race
                // sounds above.
                case "CustomSounds1FilePath":
                    if (File.Exists(this.CustomSounds1FilePath) != true)
                    {
                        result = "Custom Sounds 1 file path must be valid";
                    }
                    break;
                case "CustomSounds2FilePath":
                    if (File.Exists(this.CustomSounds2FilePath) != true)
                    {
                        result = "Custom Sounds 2 file path must be valid";
                    }
                    break;
                case "CustomSounds3FilePath":
                    if (File.Exists(this.CustomSounds3FilePath) != true)
                    {
                        result = "Custom Sounds 3 file path must be valid";
                    }
                    break;
                // Reads the raw string field rather than a parsed property. The valid range is 1
                // to 99999 inclusive. For example, "abc" fails the parse, "0" the lower bound and
                // "100000" the upper bound.
                case "TransponderRentalNumber":
                    long transponderRentalNumber;
                    if (long.TryParse(_transponderRentalNumber, out transponderRentalNumber) == false)
                    {
                        result = "The transponder rental number must be a number";
                    }
                    else if (transponderRentalNumber < 1)
                    {
                        result = "The transponder rental number must be greater than 0";
                    }
                    else if (transponderRentalNumber > 99999)
                    {
                        result = "The transponder rental number must be less than 99999";
                    }
                    break;
                // Same structure as the rental number, with an upper bound of 99999999. It applies
                // equally to a typed value and to one filled in by a decoder passing.
                case "TransponderRentalTransponderNumber":
                    long transponderRentalTransponderNumber;
                    if (long.TryParse(_transponderRentalTransponderNumber, out transponderRentalTransponderNumber) == false)
                    {
                        result = "The transponder rental transponder number must be a number";
                    }
                    else if (transponderRentalTransponderNumber < 1)
                    {
                        result = "The transponder number transponder number must be greater than 0";
                    }
                    else if (transponderRentalTransponderNumber > 99999999)
                    {
                        result = "The transponder number transponder number must be less than 99999999";
                    }
                    break;
                default:
                    break;
            }
            // Returns the empty string when the case found no error or the property name matched
            // no case.
            return result;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Wraps one stored TransponderRental for display. Every member but InUse is read-only and read
    /// straight from the wrapped model.
    /// </summary>
    public class TransponderRentalViewModel : ViewModelBase
    {
        private TransponderRental _transponderRental;

        /// <summary>
        /// The LID identifies the stored rental; the delete command passes it to
        /// DeleteTransponderRental.
        /// </summary>
        public long TransponderRentalLID
        {
            get { return _transponderRental.LID; }
        }
        public TransponderType Type
        {
            get { return _transponderRental.Type; }
        }
        public TransponderRentalColor Color
        {
            get { return _transponderRental.Color; }
        }
        public long Number
        {
            get { return _transponderRental.Number; }
        }
        public long TransponderNumber
        {
            get { return _transponderRental.TransponderNumber; }
        }
        /// <summary>
        /// The setter writes to the wrapped model, raises the notification and persists through
        /// UpdateTransponderRental, but only when the value changes; setting the same value causes
        /// no store write.
        /// </summary>
        public bool InUse
        {
            get 
            { 
                return _transponderRental.InUse; 
            }
            set 
            { 
                if (_transponderRental.InUse != value)
                {
                    _transponderRental.InUse = value;
                    this.NotifyPropertyChanged("InUse");

                    ScoringEngineGlobal.DataManager.UpdateTransponderRental(_transponderRental);
                }
            }
        }

        /// <summary>
        /// Stores the model without a null check; every property reads through it.
        /// </summary>
        public TransponderRentalViewModel(TransponderRental transponderRental)
        {
            _transponderRental = transponderRental;
        }

        /// <summary>
        /// Returns the model passed to the constructor.
        /// </summary>
        public TransponderRental GetTransponderRental()
        {
            return _transponderRental;
        }
    }
}
