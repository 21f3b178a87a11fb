/*
 * Wires the race-control screen's buttons to their actions: each ICommand property lazily builds a
 * CommandStub and attaches one private handler to its OnExecuting event. The handlers cover
 * several areas: editing the race camera switch list, assigning a driver and class to unknown
 * decoder passings, viewing or printing lineup, staging, combined-class and leaderboard reports,
 * swapping or disqualifying lanes, starting, stopping and false-starting races, announcements and
 * flag changes. They share state through this class's private fields and through
 * ScoringEngineGlobal, which supplies the selected event, data manager, decoder manager, printer
 * settings and report view model. Report commands validate their round-count properties first and
 * only build or print a report when every check returns an empty string.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Add Race Camera Switch Command

        /// <summary>
        /// Gets Add Race Camera Switch Command.
        /// </summary>
        public ICommand AddRaceCameraSwitchCommand
        {
            get
            {
                // The handler is attached only when the stub is created, so repeated reads from
                // bindings return one instance and never subscribe the handler twice.
                if (_addRaceCameraSwitchCommand == null)
                {
                    _addRaceCameraSwitchCommand = new CommandStub();
                    _addRaceCameraSwitchCommand.OnExecuting += addRaceCameraSwitchCommand_OnExecuting;
                }

                return _addRaceCameraSwitchCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void addRaceCameraSwitchCommand_OnExecuting(object parameter)
        {
            // New switch settings are stored under _raceCameraSetting.LID, so nothing can be added
            // until a camera setting is loaded.
            if (_raceCameraSetting == null) return;

            //Create New Race Camera Switch Setting with Next Camera
            if (_raceCameraSwitchSettingViewModels.Count == 0)
            {
                //Create new RCSS
                RaceCameraSwitchSetting raceCameraSwitchSetting = ScoringEngineGlobal.DataManager.CreateRaceCameraSwitchSetting(_raceCameraSetting.LID, _raceCameraSwitchSettingViewModels.Count + 1, "NextCamera", 0, 100, 1, null);

                // The first entry gets 0 where appended entries get 100 in the same argument
                // position of CreateRaceCameraSwitchSetting. Its view model is also built with
                // false as the first flag, where appended entries pass true.
                RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSetting, false, false);

                // The sequence value passed to CreateRaceCameraSwitchSetting is Count + 1, so an
                // empty list produces entry 1 and a list of three produces entry 4.
                RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);

            }
            else
            {
                //Create new RCSS
                RaceCameraSwitchSetting raceCameraSwitchSetting = ScoringEngineGlobal.DataManager.CreateRaceCameraSwitchSetting(_raceCameraSetting.LID, _raceCameraSwitchSettingViewModels.Count + 1, "NextCamera", 100, 100, 1, null);

                // The entry that was last until now gets an editable ToPercent. Together with the
                // delete handler this keeps one rule: only the final entry has its ToPercent
                // locked, and the delete handler sets it to 100.
                _raceCameraSwitchSettingViewModels[_raceCameraSwitchSettingViewModels.Count - 1].IsToPercentEnabled = true;

                // The new entry is created with 100 in both numeric positions that the first entry
                // fills with 0 and 100, and it becomes the new locked final entry.
                RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = new RaceCameraSwitchSettingViewModel(this, raceCameraSwitchSetting, true, false);

                // The entry is added to the list only after the data manager has created the
                // setting, so each view model in the list wraps a stored record.
                RaceCameraSwitchSettingViewModels.Add(raceCameraSwitchSettingViewModel);
            }

            // Runs after the list has changed, so whatever it sends already includes the added
            // entry.
            BroadcastAllRaceData();
        }
        #endregion // Add Race Camera Switch Command

        #region Delete Race Camera Switch Command

        /// <summary>
        /// Gets Delete Race Camera Switch Command.
        /// </summary>
        public ICommand DeleteRaceCameraSwitchCommand
        {
            get
            {
                if (_deleteRaceCameraSwitchCommand == null)
                {
                    _deleteRaceCameraSwitchCommand = new CommandStub();
                    _deleteRaceCameraSwitchCommand.OnExecuting += deleteRaceCameraSwitchCommand_OnExecuting;
                }

                return _deleteRaceCameraSwitchCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void deleteRaceCameraSwitchCommand_OnExecuting(object parameter)
        {
            // With one entry or none the command does nothing, so deletion can never empty the
            // list; entries are always removed from the end, never from the middle.
            if (_raceCameraSwitchSettingViewModels.Count <= 1) return;

            // Only the last entry is removed. For entries 1, 2 and 3, entry 3 goes and entry 2
            // becomes the final one.
            RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel = _raceCameraSwitchSettingViewModels[_raceCameraSwitchSettingViewModels.Count - 1];
            RaceCameraSwitchSetting raceCameraSwitchSetting = raceCameraSwitchSettingViewModel.GetRaceCameraSwitchSetting();
            // The stored record is deleted before its view model leaves the list, so the data
            // manager drops the same setting the list held.
            ScoringEngineGlobal.DataManager.DeleteRaceCameraSwitchSetting(raceCameraSwitchSetting);

            _raceCameraSwitchSettingViewModels.Remove(raceCameraSwitchSettingViewModel);
            
            // The new final entry is reset to end at 100 and locked, as add would have left it. In
            // the three-entry example, entry 2 receives ToPercent 100.
            _raceCameraSwitchSettingViewModels[_raceCameraSwitchSettingViewModels.Count - 1].ToPercent = 100;
            _raceCameraSwitchSettingViewModels[_raceCameraSwitchSettingViewModels.Count - 1].IsToPercentEnabled = false;

            // Broadcast happens after the reset, so it carries the corrected ToPercent of the new
            // final entry.
            BroadcastAllRaceData();
        }
        #endregion // Delete Race Camera Switch Command

        #region Select Driver Command
        /// <summary>
        /// Gets Select Driver Command.
        /// </summary>
        public ICommand SelectDriverCommand
        {
            get
            {
                if (_selectDriverCommand == null)
                {
                    _selectDriverCommand = new CommandStub();
                    _selectDriverCommand.OnExecuting += selectDriverCommand_OnExecuting;
                }

                return _selectDriverCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void selectDriverCommand_OnExecuting(object parameter)
        {
            // Both selections are needed, because each matched record receives the driver's LID
            // and the current race's class LID.
            if (_selectedRaceDriverViewModel == null) return;
            // Without a current race there is no RaceClassLID to give the matched records.
            if (_currentRaceSelectionRaceViewModel == null) return;

            // Every matching record is updated, not just the first, so repeated unknown passings
            // from the same transponder all move to the chosen driver.
            foreach (UnknownDecoderPassingRecordViewModel unknownDecoderPassingRecordViewModel in UnknownDecoderPassingRecordViewModels)
            {
                // A record matches only when both the transponder number and the car ID equal the
                // values held in _assignDriverTransponderNumber and _assignDriverCarID.
                if (unknownDecoderPassingRecordViewModel.TransponderNumber == _assignDriverTransponderNumber && unknownDecoderPassingRecordViewModel.CarID == _assignDriverCarID)
                {
                    // The driver is set before the race class on each matched record.
                    unknownDecoderPassingRecordViewModel.SetDriver(_selectedRaceDriverViewModel.DriverLID);
                    unknownDecoderPassingRecordViewModel.SetRaceClass(_currentRaceSelectionRaceViewModel.RaceClassLID);
                }
            }

            //Flyouts
            IsSettingsFlyoutVisible = false;
            // All flyouts are closed after the assignment, whichever one started it. Records are
            // updated first, then the flyouts close.
            IsNotesFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsDriversFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
        }


        /// <summary>
        /// Cancelling only closes the flyouts. _assignDriverTransponderNumber, _assignDriverCarID
        /// and the unknown passing records stay as they were.
        /// </summary>
        public ICommand CancelAssignTransponderCommand
        {
            get
            {
                if (_cancelAssignTransponderCommand == null)
                {
                    _cancelAssignTransponderCommand = new CommandStub();
                    _cancelAssignTransponderCommand.OnExecuting += cancelAssignTransponderCommand_OnExecuting;
                }

                return _cancelAssignTransponderCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void cancelAssignTransponderCommand_OnExecuting(object parameter)
        {
            //Flyouts
            IsSettingsFlyoutVisible = false;
            IsNotesFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsDriversFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
        }

        #endregion // Select Driver Command

        #region View Lineup Command

        /// <summary>
        /// Gets View Lineup Command.
        /// </summary>
        public ICommand ViewLineupCommand
        {
            // The handler shows the lineup report for the selected event and _lineupSelectedRound,
            // using _lineupReportType. Neither the event nor the round is checked for null first,
            // so both must be set before the command runs.
            get
            {
                if (_viewLineupCommand == null)
                {
                    _viewLineupCommand = new CommandStub();
                    _viewLineupCommand.OnExecuting += viewLineupCommand_OnExecuting;
                }

                return _viewLineupCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewLineupCommand_OnExecuting(object parameter)
        {
            //View Lineup Results Report
            ScoringEngineGlobal.ReportViewModel.DisplayLineupReport(ScoringEngineGlobal.SelectedEvent.LID, _lineupSelectedRound.LID, null, _lineupReportType);
        }
        #endregion // View Lineup Command

        #region Print Lineup Command

        /// <summary>
        /// Gets Print Lineup Command.
        /// </summary>
        public ICommand PrintLineupCommand
        {
            get
            {
                if (_printLineupCommand == null)
                {
                    _printLineupCommand = new CommandStub();
                    _printLineupCommand.OnExecuting += printLineupCommand_OnExecuting;
                }

                return _printLineupCommand;
            }
        }


        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void printLineupCommand_OnExecuting(object parameter)
        {
            // The report data is built on the calling thread from the current global lineup
            // display options, before any background work starts. Those options are read at the
            // moment of the click.
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetLineupReportData(ScoringEngineGlobal.SelectedEvent.LID, _lineupSelectedRound.LID, null, _lineupReportType, ScoringEngineGlobal.IsGridRowVisibleOnLineups, ScoringEngineGlobal.IsRaceClassVisibleOnLineups, ScoringEngineGlobal.TransponderTypeShownOnLineupsCondensed, ScoringEngineGlobal.IsEventRegistrationSummaryOnLineups, ScoringEngineGlobal.IsDetailedTimeTableTimesOnLineups, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            // Only printing moves to a thread-pool task. The task is not awaited, so the handler
            // returns at once and any exception thrown while printing stays inside the task.
            Task.Run(() =>
            {
                // The RDLC print call runs only on Windows 6.1 or later. On any other system the
                // command returns without printing and shows no message.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
                {
                    // The printer, page size, copy count and minimum-ink flag are read inside the
                    // task when it runs. The copy count is narrowed to Int16 by an explicit cast.
                    TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (Int16)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                }
            });
        }
        #endregion // Print Lineup Command


        #region View Staging Command

        /// <summary>
        /// Gets View Staging Command.
        /// </summary>
        public ICommand ViewStagingCommand
        {
            // The view handler shows the staging report for the selected event and
            // _stagingSelectedRound with _stagingReportType. Like the lineup view, it does not
            // check the round for null.
            get
            {
                if (_viewStagingCommand == null)
                {
                    _viewStagingCommand = new CommandStub();
                    _viewStagingCommand.OnExecuting += viewStagingCommand_OnExecuting;
                }

                return _viewStagingCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewStagingCommand_OnExecuting(object parameter)
        {
            //View Staging Results Report
            ScoringEngineGlobal.ReportViewModel.DisplayStagingReport(ScoringEngineGlobal.SelectedEvent.LID, _stagingSelectedRound.LID, null, _stagingReportType);
        }
        #endregion // View Staging Command


        #region Print Staging Command

        /// <summary>
        /// Gets Print Staging Command.
        /// </summary>
        public ICommand PrintStagingCommand
        {
            get
            {
                if (_printStagingCommand == null)
                {
                    _printStagingCommand = new CommandStub();
                    _printStagingCommand.OnExecuting += printStagingCommand_OnExecuting;
                }

                return _printStagingCommand;
            }
        }


        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void printStagingCommand_OnExecuting(object parameter)
        {
            // Staging uses its own visibility options for race class, driver name and detailed
            // times. It shares only the country-flag option with the lineup report.
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetStagingReportData(ScoringEngineGlobal.SelectedEvent.LID, _stagingSelectedRound.LID, null, _stagingReportType, ScoringEngineGlobal.IsRaceClassVisibleOnStaging, ScoringEngineGlobal.IsDriverNameVisibleOnStaging, ScoringEngineGlobal.IsDetailedTimeTableTimesOnStaging, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

            // Unlike lineup printing, staging printing stays on the calling thread, so the handler
            // returns only after PrintReport returns.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
            {
                // Printer settings are read at call time, with the same page-size conversion and
                // Int16 copy count as the other print commands.
                TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (Int16)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
            }
        }
        #endregion // Print Staging Command

        #region View Reedy Results Command

        /// <summary>
        /// Gets View Reedy Results Command.
        /// </summary>
        public ICommand ViewReedyResultsCommand
        {
            // Both view and print for the combined-class results check
            // BestQualifierCombinedClassesBestNumberOfRounds first and
            // BestQualifierCombinedClassesBestTotalNumberOfRounds second, so the user sees only
            // the first failure.
            get
            {
                if (_viewReedyResultsCommand == null)
                {
                    _viewReedyResultsCommand = new CommandStub();
                    _viewReedyResultsCommand.OnExecuting += viewReedyResultsCommand_OnExecuting;
                }

                return _viewReedyResultsCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewReedyResultsCommand_OnExecuting(object parameter)
        {
            //Validate Calculated Best Qualifier Combined Classes Best Number Of Rounds
            if (ValidateProperty("BestQualifierCombinedClassesBestNumberOfRounds") != string.Empty)
            {
                // ValidateProperty is called a second time to get the message text. Only an
                // exactly empty string counts as valid, so any other result, including null, stops
                // the command.
                ScoringEngineGlobal.ShowErrorMessage("View Reedy Results", ValidateProperty("BestQualifierCombinedClassesBestNumberOfRounds"));
                // Returning here means no report is shown while the round count is invalid.
                return;
            }

            //Validate Calculated Best Qualifier Combined Classes Best Total Number Of Rounds
            if (ValidateProperty("BestQualifierCombinedClassesBestTotalNumberOfRounds") != string.Empty)
            {
                // The total-rounds check runs only once the rounds check has passed.
                ScoringEngineGlobal.ShowErrorMessage("View Reedy Results", ValidateProperty("BestQualifierCombinedClassesBestTotalNumberOfRounds"));
                // After both checks pass, the handler shows the report using the two round counts
                // and the event's CombinedClassesTieBreakerRule.
                return;
            }

            //View Best Qualifier Combined Classes Results Report
            ScoringEngineGlobal.ReportViewModel.DisplayBestQualifierCombinedClassesResultsReport(ScoringEngineGlobal.SelectedEvent.LID, _bestQualifierCombinedClassesBestNumberOfRounds, _bestQualifierCombinedClassesBestTotalNumberOfRounds, ScoringEngineGlobal.SelectedEvent.CombinedClassesTieBreakerRule);
        }
        #endregion // View Reedy Results Command

        #region Print Reedy Results Command

        /// <summary>
        /// Gets Print Reedy Results Command.
        /// </summary>
        public ICommand PrintReedyResultsCommand
        {
            get
            {
                if (_printReedyResultsCommand == null)
                {
                    _printReedyResultsCommand = new CommandStub();
                    _printReedyResultsCommand.OnExecuting += printReedyResultsCommand_OnExecuting;
                }

                return _printReedyResultsCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void printReedyResultsCommand_OnExecuting(object parameter)
        {

            //Validate Calculated Best Qualifier Combined Classes Best Number Of Rounds
            if (ValidateProperty("BestQualifierCombinedClassesBestNumberOfRounds") != string.Empty)
            {
                // The dialog title names the print action, so the user can tell which command was
                // rejected.
                ScoringEngineGlobal.ShowErrorMessage("Print Reedy Results", ValidateProperty("BestQualifierCombinedClassesBestNumberOfRounds"));
                // Stops before any report data is built.
                return;
            }

            //Validate Calculated Best Qualifier Combined Classes Best Total Number Of Rounds
            if (ValidateProperty("BestQualifierCombinedClassesBestTotalNumberOfRounds") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Print Reedy Results", ValidateProperty("BestQualifierCombinedClassesBestTotalNumberOfRounds"));
                // After this point both round-count fields are known to be valid for building the
                // report.
                return;
            }

            // The same inputs as the view command go into the report data, and it is built on the
            // calling thread.
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetBestQualifierCombinedClassesResultsReportData(ScoringEngineGlobal.SelectedEvent.LID, _bestQualifierCombinedClassesBestNumberOfRounds, _bestQualifierCombinedClassesBestTotalNumberOfRounds, ScoringEngineGlobal.SelectedEvent.CombinedClassesTieBreakerRule);
            // On systems below Windows 6.1 the validated data is built but never printed.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
            {
                // Printing runs synchronously here, unlike the background task used for lineups.
                TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (Int16)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
            }
        }
        #endregion // Print Reedy Results Command

        #region View Leaderboard Command

        /// <summary>
        /// Gets View Leaderboard Command.
        /// </summary>
        public ICommand ViewLeaderboardCommand
        {
            // The leaderboard view and print commands check LeaderboardBestNumberOfRounds and then
            // LeaderboardBestTotalNumberOfRounds, stopping at the first failure.
            get
            {
                if (_viewLeaderboardCommand == null)
                {
                    _viewLeaderboardCommand = new CommandStub();
                    _viewLeaderboardCommand.OnExecuting += viewLeaderboardCommand_OnExecuting;
                }

                return _viewLeaderboardCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewLeaderboardCommand_OnExecuting(object parameter)
        {
            //Validate Leaderboard Best Number Of Rounds
            if (ValidateProperty("LeaderboardBestNumberOfRounds") != string.Empty)
            {
                // The title joins "View " with LeaderboardTypeDisplay, so the dialog names the
                // current leaderboard type.
                ScoringEngineGlobal.ShowErrorMessage("View " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestNumberOfRounds"));
                // An invalid round count stops the command before the report is shown. On success,
                // a selected class whose LID is 0 is passed on as null.
                return;
            }

            //Validate Leaderboard Best Total Number Of Rounds
            if (ValidateProperty("LeaderboardBestTotalNumberOfRounds") != string.Empty)
            {
                // The total-rounds check is reached only when the rounds check has passed.
                ScoringEngineGlobal.ShowErrorMessage("View " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestTotalNumberOfRounds"));
                return;
            }

            //View Leaderboard Report
            ScoringEngineGlobal.ReportViewModel.DisplayLeaderboardReport(ScoringEngineGlobal.SelectedEvent.LID, _leaderboardSelectedRaceClass.LID == 0 ? null : _leaderboardSelectedRaceClass.LID, _leaderboardBestNumberOfRounds, _leaderboardBestTotalNumberOfRounds, _leaderboardRoundType);

        }
        #endregion // View Leaderboard Command

        #region Print Leaderboard Command

        /// <summary>
        /// Gets Print Leaderboard Command.
        /// </summary>
        public ICommand PrintLeaderboardCommand
        {
            get
            {
                if (_printLeaderboardCommand == null)
                {
                    _printLeaderboardCommand = new CommandStub();
                    _printLeaderboardCommand.OnExecuting += printLeaderboardCommand_OnExecuting;
                }

                return _printLeaderboardCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void printLeaderboardCommand_OnExecuting(object parameter)
        {
            //Validate Leaderboard Best Number Of Rounds
            if (ValidateProperty("LeaderboardBestNumberOfRounds") != string.Empty)
            {
                // Print uses "Print " as the prefix, so view and print failures give different
                // dialog titles.
                ScoringEngineGlobal.ShowErrorMessage("Print " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestNumberOfRounds"));
                return;
            }

            //Validate Leaderboard Best Total Number Of Rounds
            if (ValidateProperty("LeaderboardBestTotalNumberOfRounds") != string.Empty)
            {
                // Both validations must pass before any leaderboard data is built.
                ScoringEngineGlobal.ShowErrorMessage("Print " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestTotalNumberOfRounds"));
                return;
            }

            // A class LID of 0 becomes null and any other value passes through: LID 0 gives null,
            // LID 12 gives 12. Only the print path also passes the country-flag option.
            TorteRex.Reporting.Objects.ReportData.ReportData reportData = ReportHelper.GetLeaderboardReportData(ScoringEngineGlobal.SelectedEvent.LID, _leaderboardSelectedRaceClass.LID == 0 ? null : _leaderboardSelectedRaceClass.LID, _leaderboardBestNumberOfRounds, _leaderboardBestTotalNumberOfRounds, _leaderboardRoundType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
            // The same Windows 6.1 guard as the other print commands; below it, nothing is
            // printed.
            if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
            {
                // Printing happens synchronously on the calling thread.
                TorteRex.Reporting.Rdlc.RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (Int16)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
            }
        }
        #endregion // Print Leaderboard Command

        #region Switch Race Entries Command

        /// <summary>
        /// Gets Switch Race Entries Command.
        /// </summary>
        public ICommand SwitchRaceEntriesCommand
        {
            get
            {
                if (_switchRaceEntriesCommand == null)
                {
                    _switchRaceEntriesCommand = new CommandStub();
                    _switchRaceEntriesCommand.OnExecuting += switchRaceEntriesCommand_OnExecuting;
                }

                return _switchRaceEntriesCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void switchRaceEntriesCommand_OnExecuting(object parameter)
        {
            // Both entries are found before either is renumbered. Looking up car 2 after moving
            // car 1 to 2 would find the moved entry again.
            RaceEntryLiveViewModel leftEntry = RaceEntryLiveViewModels.Where(x => x.CarNumber == 1).FirstOrDefault();
            RaceEntryLiveViewModel rightEntry = RaceEntryLiveViewModels.Where(x => x.CarNumber == 2).FirstOrDefault();

            // If only one of the two entries exists, it still moves to the other number, so one
            // lane can end up empty.
            if (leftEntry != null) leftEntry.UpdateCarNumber(2);
            if (rightEntry != null) rightEntry.UpdateCarNumber(1);

            // A stopped race is reloaded at once, so the swap shows up immediately.
            if (!IsRaceRunning)
            {
                ReloadRace();
            }
            else
            {
                // The timestamp uses local time with milliseconds, followed by a newline, and goes
                // to WorkerLog.txt.
                Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: switchRaceEntriesCommand_OnExecuting"}" + Environment.NewLine, "WorkerLog.txt");
                // While the race runs, no reload happens here; the flag is set and left for
                // whatever reads _isRecalculateRaceTriggered.
                _isRecalculateRaceTriggered = true;
            }
        }
        #endregion // Switch Race Entries Command

        #region Toggle Disqualify Left Lane Command

        /// <summary>
        /// Gets Toggle Disqualify Left Lane Command.
        /// </summary>
        public ICommand ToggleDisqualifyLeftLaneCommand
        {
            get
            {
                if (_toggleDisqualifyLeftLaneCommand == null)
                {
                    _toggleDisqualifyLeftLaneCommand = new CommandStub();
                    _toggleDisqualifyLeftLaneCommand.OnExecuting += toggleDisqualifyLeftLaneCommand_OnExecuting;
                }

                return _toggleDisqualifyLeftLaneCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void toggleDisqualifyLeftLaneCommand_OnExecuting(object parameter)
        {
            // Lanes are matched by ManualNumber here, whereas the switch command matches by
            // CarNumber. Only the first entry with ManualNumber 1 is toggled.
            RaceEntryLiveViewModel raceEntry = _raceEntryLiveViewModels.Where(x => x.ManualNumber == 1).FirstOrDefault();

            // If no entry has this manual number, the command does nothing.
            if (raceEntry == null) return;

            // Each run flips the flag, so running twice restores the original state.
            raceEntry.IsDisqualified = !raceEntry.IsDisqualified;
        }
        #endregion // Toggle Disqualify Left Lane Command

        #region Toggle Disqualify Right Lane Command

        /// <summary>
        /// Gets Toggle Disqualify Right Lane Command.
        /// </summary>
        public ICommand ToggleDisqualifyRightLaneCommand
        {
            get
            {
                if (_toggleDisqualifyRightLaneCommand == null)
                {
                    _toggleDisqualifyRightLaneCommand = new CommandStub();
                    _toggleDisqualifyRightLaneCommand.OnExecuting += toggleDisqualifyRightLaneCommand_OnExecuting;
                }

                return _toggleDisqualifyRightLaneCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void toggleDisqualifyRightLaneCommand_OnExecuting(object parameter)
        {
            // The right lane is the first entry with ManualNumber 2.
            RaceEntryLiveViewModel raceEntry = _raceEntryLiveViewModels.Where(x => x.ManualNumber == 2).FirstOrDefault();

            // An empty right lane is ignored.
            if (raceEntry == null) return;

            // Flips disqualification in the same way as the left-lane command.
            raceEntry.IsDisqualified = !raceEntry.IsDisqualified;
        }

        #endregion // Toggle Disqualify Right Lane Command

        #region Start Race Command

        /// <summary>
        /// Gets Start Race Command.
        /// </summary>
        public ICommand StartRaceCommand
        {
            get
            {
                if (_startRaceCommand == null)
                {
                    _startRaceCommand = new CommandStub();
                    _startRaceCommand.OnExecuting += startRaceCommand_OnExecuting;
                }

                return _startRaceCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void startRaceCommand_OnExecuting(object parameter)
        {
            // The returned task is dropped, so the button handler returns before the race start
            // finishes and nothing here observes its outcome.
            StartRaceAsync(true, true); //not awaited intentionally to allow immediate system responsiveness
        }
        #endregion // Start Race Command

        #region Start Queued Staggered Starts Command

        /// <summary>
        /// Gets Start Queued Staggered Starts Command.
        /// </summary>
        public ICommand StartQueuedStaggeredStartsCommand
        {
            get
            {
                if (_startQueuedStaggeredStartsCommand == null)
                {
                    _startQueuedStaggeredStartsCommand = new CommandStub();
                    _startQueuedStaggeredStartsCommand.OnExecuting += startQueuedStaggeredStartsCommand_OnExecuting;
                }

                return _startQueuedStaggeredStartsCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void startQueuedStaggeredStartsCommand_OnExecuting(object parameter)
        {
            // The event is reset and the stored time cleared before the request is made. A signal
            // or time left over from an earlier request could otherwise end this wait at once with
            // a stale value.
            _decoderTimeReceivedForStartQueuedStaggeredStartsEvent.Reset();
            _decoderTimeReceivedMicrosecondsUTC = null;

            // The decoder is asked for its time only when the worker is Active or RacingPaused; in
            // any other status the local clock is used straight away.
            if (ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.Active || ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.RacingPaused)
            {
                // The request is sent before the wait starts, so a reply can only satisfy the wait
                // just after it.
                ScoringEngineGlobal.DecoderManager.RequestStartFinishLineDecoderTime();
                // Blocks the calling thread until the event is signalled or RACE_TIMEOUT_SECONDS
                // runs out. The return value is ignored, and a timeout leads to the fallback
                // below.
                _decoderTimeReceivedForStartQueuedStaggeredStartsEvent.WaitOne(RACE_TIMEOUT_SECONDS);
            }

            // If no decoder time has arrived after the wait, whether from a timeout or because the
            // decoder was not asked, the current UTC microseconds are used instead.
            _decoderTimeReceivedMicrosecondsUTC = _decoderTimeReceivedMicrosecondsUTC ?? TimeHelper.MicrosecondsUTCNow;

            // Value cannot be null here, since the line above always assigns a non-null time.
            StartQueuedStaggeredStarts(_decoderTimeReceivedMicrosecondsUTC.Value);
        }

        #endregion // Start Queued Staggered Starts Command

        #region False Start Command

        /// <summary>
        /// Gets Fasle Start Race Command.
        /// </summary>
        public ICommand FalseStartCommand
        {
            get
            {
                if (_falseStartCommand == null)
                {
                    _falseStartCommand = new CommandStub();
                    _falseStartCommand.OnExecuting += falseStartCommand_OnExecuting;
                }

                return _falseStartCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void falseStartCommand_OnExecuting(object parameter)
        {
            // The false start runs with the argument false; this handler adds nothing else.
            FalseStartRace(false);
        }
        #endregion // False Start Command

        #region Finish Race Command

        /// <summary>
        /// Gets Finish Race Command.
        /// </summary>
        public ICommand FinishRaceCommand
        {
            get
            {
                if (_finishRaceCommand == null)
                {
                    _finishRaceCommand = new CommandStub();
                    _finishRaceCommand.OnExecuting += finishRaceCommand_OnExecuting;
                }

                return _finishRaceCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void finishRaceCommand_OnExecuting(object parameter)
        {
            // Not awaited, so the button returns immediately while the race finishes. The call
            // passes false, true, the reverse of the start command's true, true.
            FinishRaceAsync(false, true); //not awaited intentionally to allow immediate system responsiveness
        }
        #endregion // Finish Race Command

        #region Start Next Race Command

        /// <summary>
        /// Gets Start Next Race Command.
        /// </summary>
        public ICommand StartNextRaceCommand
        {
            get
            {
                if (_startNextRaceCommand == null)
                {
                    _startNextRaceCommand = new CommandStub();
                    _startNextRaceCommand.OnExecuting += startNextRaceCommand_OnExecuting;
                }

                return _startNextRaceCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void startNextRaceCommand_OnExecuting(object parameter)
        {
            // Starting the next race is left entirely to StartNextRace.
            StartNextRace();
        }
        #endregion // Start Next Race Command

        #region False Start Next Race Command

        /// <summary>
        /// Gets False Start Next Race Command.
        /// </summary>
        public ICommand FalseStartNextRaceCommand
        {
            get
            {
                if (_falseStartNextRaceCommand == null)
                {
                    _falseStartNextRaceCommand = new CommandStub();
                    _falseStartNextRaceCommand.OnExecuting += falseStartNextRaceCommand_OnExecuting;
                }

                return _falseStartNextRaceCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void falseStartNextRaceCommand_OnExecuting(object parameter)
        {
            //Check if next race false start possible
            if (!IsNextRaceFalseStartable()) return;

            // The current race's position in the selection list tells which race comes next.
            int currentIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);

            // -1 means the current race is not in the list, so there is no next race to reset.
            if (currentIndex == -1) return;

            // The last race has no successor. With five races, index 4 stops here, and index 2
            // resets the race at index 3.
            if (currentIndex == _raceSelectionRaceViewModels.Count - 1) return;

            // The race immediately after the current one is the one whose pending start is
            // cleared.
            RaceSelectionRaceViewModel raceSelectionRaceViewModel = _raceSelectionRaceViewModels[currentIndex + 1];

            // The pre-trigger flag and start time are both cleared before saving, so the stored
            // race no longer records a start.
            raceSelectionRaceViewModel.IsStartPreTriggered = false;
            raceSelectionRaceViewModel.StartMicrosecondsUTC = null;
            // The change is saved before the button states change or the child is told.
            ScoringEngineGlobal.DataManager.UpdateRace(raceSelectionRaceViewModel.Race);

            // Starting the next race is enabled again and another false start is disabled, so the
            // two buttons stay exclusive.
            IsStartNextRaceEnabled = true;
            IsFalseStartNextRaceEnabled = false;
            // The child side receives the same false start once the local state has been saved.
            ServiceHelper.SendChildForceFalseStartNextRaceRequest();
        }
        #endregion // False Start Next Race Command

        #region Test Start Audio Command

        /// <summary>
        /// Gets Test Start Audio Command.
        /// </summary>
        public ICommand TestStartAudioCommand
        {
            get
            {
                if (_testStartAudioCommand == null)
                {
                    _testStartAudioCommand = new CommandStub();
                    _testStartAudioCommand.OnExecuting += testStartAudioCommand_OnExecuting;
                }

                return _testStartAudioCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void testStartAudioCommand_OnExecuting(object parameter)
        {
            // Not awaited, so the button stays responsive while the test audio plays.
            TestStartAudioAsync(); //not awaited intentionally to allow immediate system responsiveness
        }
        #endregion // Test Start Audio Command

        #region Announce Race Information Command

        /// <summary>
        /// Gets Announce Race Information Command.
        /// </summary>
        public ICommand AnnounceRaceInformationCommand
        {
            get
            {
                if (_announceRaceInformationCommand == null)
                {
                    _announceRaceInformationCommand = new CommandStub();
                    _announceRaceInformationCommand.OnExecuting += announceRaceInformationCommand_OnExecuting;
                }

                return _announceRaceInformationCommand;
            }
        }

        /// <summary>
        /// Called when [execute] Command is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void announceRaceInformationCommand_OnExecuting(object parameter)
        {
            // Without a current race there is no RaceLID to announce.
            if (_currentRaceSelectionRaceViewModel == null) return;
            // The announcement starts with "Currently up" and reads the global announcement type
            // and race-order settings at the moment the command runs.
            TextToSpeechHelper.AnnounceRaceInformation("Currently up", true, ScoringEngineGlobal.RaceInformationAnnouncementType, ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced, ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType, _currentRaceSelectionRaceViewModel.RaceLID);
        }

        #endregion // Announce Race Information Command

        #region Flag Color Options

        #region No Flag Command

        /// <summary>
        /// Each flag command follows one pattern: it does nothing unless flag options are visible,
        /// takes one UTC timestamp, applies the flag locally, then sends the same type and time to
        /// the child.
        /// </summary>
        public ICommand NoFlagCommand
        {
            get
            {
                if (_noFlagCommand == null)
                {
                    _noFlagCommand = new CommandStub();
                    _noFlagCommand.OnExecuting += noFlagCommand_OnExecuting;
                }

                return _noFlagCommand;
            }
        }

        /// <summary>
        /// The timestamp is taken once, so the local change and the child request record the same
        /// moment.
        /// </summary>
        private void noFlagCommand_OnExecuting(object parameter)
        {
            //If no flag options are visible nothing to do
            if (!ScoringEngineGlobal.IsFlagOptionsVisible) return;

            //Turn Flag Options Off = No Flag Triggered
            long flaggingTimeMicroseconds = TimeHelper.MicrosecondsUTCNow;

            //Flag Change
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.NoFlagTriggered, flaggingTimeMicroseconds, true);

            // The child request carries the time used locally, so both sides agree on when the
            // flag changed.
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.NoFlagTriggered, flaggingTimeMicroseconds);
        }

        #endregion

        #region Purple Flag Command

        /// <summary>
        /// Setting the purple flag follows the same visibility check and shared timestamp as the
        /// other flag commands.
        /// </summary>
        public ICommand PurpleFlagCommand
        {
            get
            {
                if (_purpleFlagCommand == null)
                {
                    _purpleFlagCommand = new CommandStub();
                    _purpleFlagCommand.OnExecuting += purpleFlagCommand_OnExecuting;
                }

                return _purpleFlagCommand;
            }
        }

        private void purpleFlagCommand_OnExecuting(object parameter)
        {
            //If no flag options are visible nothing to do
            if (!ScoringEngineGlobal.IsFlagOptionsVisible) return;

            //Turn Flag Options On = Purple Flag Triggered
            long flaggingTimeMicroseconds = TimeHelper.MicrosecondsUTCNow;

            //Flag Change
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.PurpleFlagTriggered, flaggingTimeMicroseconds, true);

            // The same timestamp as the local purple change is sent to the child.
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.PurpleFlagTriggered, flaggingTimeMicroseconds);
        }

        #endregion

        #region Green Flag Command

        /// <summary>
        /// The green flag command uses the same visibility check, single timestamp and
        /// local-then-child order.
        /// </summary>
        public ICommand GreenFlagCommand
        {
            get
            {
                if (_greenFlagCommand == null)
                {
                    _greenFlagCommand = new CommandStub();
                    _greenFlagCommand.OnExecuting += greenFlagCommand_OnExecuting;
                }

                return _greenFlagCommand;
            }
        }

        private void greenFlagCommand_OnExecuting(object parameter)
        {
            //If no flag options are visible nothing to do
            if (!ScoringEngineGlobal.IsFlagOptionsVisible) return;

            //Turn Flag Options On = Green Flag Triggered
            long flaggingTimeMicroseconds = TimeHelper.MicrosecondsUTCNow;

            //Flag Change
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.GreenFlagTriggered, flaggingTimeMicroseconds, true);

            // The local green change is applied before the child request, and both carry the same
            // time.
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.GreenFlagTriggered, flaggingTimeMicroseconds);
        }

        #endregion

        #region Yellow Flag Command

        /// <summary>
        /// The yellow flag command is built lazily like the others, wiring
        /// yellowFlagCommand_OnExecuting the first time it is read.
        /// </summary>
        public ICommand YellowFlagCommand
        {
            get
            {
                if (_yellowFlagCommand == null)
                {
                    _yellowFlagCommand = new CommandStub();
                    _yellowFlagCommand.OnExecuting += yellowFlagCommand_OnExecuting;
                }

                return _yellowFlagCommand;
            }
        }
        #endregion

        #endregion
    }
}
