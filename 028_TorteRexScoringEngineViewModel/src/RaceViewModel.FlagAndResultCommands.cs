/*
 * Runs the race screen's command buttons: race-control flags and lights, finishing bump-ups,
 * clearing results, jumping to the race editor or a GPS replay, viewing, printing or texting
 * results, showing round results, and fetching the next ZippyQ round. Each ICommand property
 * builds its CommandStub on first read and subscribes a private handler, so every later binding
 * gets the same instance. Most handlers act on the race held in _currentRaceSelectionRaceViewModel
 * and the round in _currentRound, dereferencing them directly, so a race and round are expected to
 * be selected before a command runs. Report and SMS handlers call OnWaitingRequest before their
 * work and OnAvailableRequest after it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using TorteRex.TimingEngine.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Rdlc;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Alvedor.Broadcasting;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, Interfaces.IScoringEngineViewModel, Interfaces.IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
    {
        #region Flag & Light Commands
        /// <summary>
        /// Does nothing while flag options are hidden; otherwise raises a yellow flag locally and
        /// sends a force-flag request to children.
        /// </summary>
        private void yellowFlagCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.IsFlagOptionsVisible)
                return;

            // The clock is read once, so the local flag change and the child request carry the
            // identical microsecond timestamp; reading it per call could leave the two records a
            // few microseconds apart.
            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.Yellow, microsecondsUTCNow, true);
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.Yellow, microsecondsUTCNow);
        }

        #region RedFlagCommand

        public ICommand RedFlagCommand
        {
            get
            {
                // The stub is created and its handler subscribed only on the first read; later
                // reads return the cached field, so the handler is never subscribed twice on this
                // instance.
                if (_redFlagCommand == null)
                {
                    _redFlagCommand = new CommandStub();
                    _redFlagCommand.OnExecuting += redFlagCommand_OnExecuting;
                }
                return _redFlagCommand;
            }
        }

        #endregion

        /// <summary>
        /// Same gate and shared-timestamp sequence as the yellow flag handler, with FlagType.Red.
        /// </summary>
        private void redFlagCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.IsFlagOptionsVisible)
                return;

            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.Red, microsecondsUTCNow, true);
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.Red, microsecondsUTCNow);
        }

        #region WhiteFlagCommand

        public ICommand WhiteFlagCommand
        {
            get
            {
                if (_whiteFlagCommand == null)
                {
                    _whiteFlagCommand = new CommandStub();
                    _whiteFlagCommand.OnExecuting += whiteFlagCommand_OnExecuting;
                }
                return _whiteFlagCommand;
            }
        }

        #endregion

        /// <summary>
        /// The white flag button maps to FlagType.ThreeLapsWhite, which is the value sent both
        /// locally and to children.
        /// </summary>
        private void whiteFlagCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.IsFlagOptionsVisible)
                return;

            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.ThreeLapsWhite, microsecondsUTCNow, true);
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.ThreeLapsWhite, microsecondsUTCNow);
        }

        #region CheckeredFlagCommand

        public ICommand CheckeredFlagCommand
        {
            get
            {
                if (_checkeredFlagCommand == null)
                {
                    _checkeredFlagCommand = new CommandStub();
                    _checkeredFlagCommand.OnExecuting += checkeredFlagCommand_OnExecuting;
                }
                return _checkeredFlagCommand;
            }
        }

        #endregion

        /// <summary>
        /// Same gate and shared-timestamp sequence as the other flag handlers, with
        /// FlagType.Checkered.
        /// </summary>
        private void checkeredFlagCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.IsFlagOptionsVisible)
                return;

            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.Checkered, microsecondsUTCNow, true);
            ServiceHelper.SendChildForceFlagAddRequest(FlagType.Checkered, microsecondsUTCNow);
        }

        #region GreenLightCommand

        public ICommand GreenLightCommand
        {
            get
            {
                if (_greenLightCommand == null)
                {
                    _greenLightCommand = new CommandStub();
                    _greenLightCommand.OnExecuting += greenLightCommand_OnExecuting;
                }
                return _greenLightCommand;
            }
        }

        #endregion

        /// <summary>
        /// Lights are gated by IsLightOptionsAvailable rather than the flag-options flag, and
        /// unlike the flag handlers no request is sent to children.
        /// </summary>
        private void greenLightCommand_OnExecuting(object parameter)
        {
            if (!IsLightOptionsAvailable)
                return;

            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            // The same light type is applied with the second argument set to 1 and then 2, both
            // using the single timestamp read above.
            ScoringEngineGlobal.OnLightTypeChange(LightType.Green, 1, microsecondsUTCNow, true);
            ScoringEngineGlobal.OnLightTypeChange(LightType.Green, 2, microsecondsUTCNow, true);
        }

        #region YellowLightCommand

        public ICommand YellowLightCommand
        {
            get
            {
                if (_yellowLightCommand == null)
                {
                    _yellowLightCommand = new CommandStub();
                    _yellowLightCommand.OnExecuting += yellowLightCommand_OnExecuting;
                }
                return _yellowLightCommand;
            }
        }

        #endregion

        /// <summary>
        /// Same two-call sequence as the green light handler, with LightType.Yellow.
        /// </summary>
        private void yellowLightCommand_OnExecuting(object parameter)
        {
            if (!IsLightOptionsAvailable)
                return;

            long microsecondsUTCNow = TimeHelper.MicrosecondsUTCNow;
            ScoringEngineGlobal.OnLightTypeChange(LightType.Yellow, 1, microsecondsUTCNow, true);
            ScoringEngineGlobal.OnLightTypeChange(LightType.Yellow, 2, microsecondsUTCNow, true);
        }

        #region FinishBumpUpsCommand

        public ICommand FinishBumpUpsCommand
        {
            get
            {
                if (_finishBumpUpsCommand == null)
                {
                    _finishBumpUpsCommand = new CommandStub();
                    _finishBumpUpsCommand.OnExecuting += finishBumpUpsCommand_OnExecuting;
                }
                return _finishBumpUpsCommand;
            }
        }
        /// <summary>
        /// Public, unlike the other handlers, so code outside the command can also trigger it; it
        /// only forwards to FinishBumpUps with false.
        /// </summary>
        public void finishBumpUpsCommand_OnExecuting(object parameter)
        {
            FinishBumpUps(false);
        }

        #endregion

        #region ClearResultsCommand
        public ICommand ClearResultsCommand
        {
            get
            {
                if (_clearResultsCommand == null)
                {
                    _clearResultsCommand = new CommandStub();
                    _clearResultsCommand.OnExecuting += clearResultsCommand_OnExecuting;
                }
                return _clearResultsCommand;
            }
        }
        /// <summary>
        /// Results are removed from the selected race's model first and the race is then reloaded,
        /// so the view rebuilds from the cleared data; swapping the two steps would redisplay the
        /// old results.
        /// </summary>
        private void clearResultsCommand_OnExecuting(object parameter)
        {
            RaceHelper.ClearRaceOfRaceResults(_currentRaceSelectionRaceViewModel.Race);
            LoadRace(_currentRaceSelectionRaceViewModel);
        }
        #endregion
        #region EditorCommand

        public ICommand EditorCommand
        {
            get
            {
                if (_editorCommand == null)
                {
                    _editorCommand = new CommandStub();
                    _editorCommand.OnExecuting += editorCommand_OnExecuting;
                }
                return _editorCommand;
            }
        }

        #endregion

        /// <summary>
        /// Packs the current round and race LIDs into RaceEditor navigation options and asks the
        /// global navigator to switch to the editor view.
        /// </summary>
        private void editorCommand_OnExecuting(object parameter)
        {
            EditorViewNavigationOptions editorViewNavigationOptions = new EditorViewNavigationOptions
            {
                Type = EditorViewNavigationOptionType.RaceEditor,
                RoundLID = _currentRound.LID,
                RaceLID = _currentRaceSelectionRaceViewModel.RaceLID
            };

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.Editor, editorViewNavigationOptions);
        }

        #region GPSReplayCommand

        public ICommand GPSReplayCommand
        {
            get
            {
                if (_gpsReplayCommand == null)
                {
                    _gpsReplayCommand = new CommandStub();
                    _gpsReplayCommand.OnExecuting += gpsReplayCommand_OnExecuting;
                }
                return _gpsReplayCommand;
            }
        }

        #endregion

        /// <summary>
        /// The replay window runs from the selected race's start to its end time in UTC
        /// microseconds, handed to the GPS view through navigation options.
        /// </summary>
        private void gpsReplayCommand_OnExecuting(object parameter)
        {
            GPSViewNavigationOptions gpsViewNavigationOptions = new GPSViewNavigationOptions
            {
                Type = GPSViewNavigationOptionType.Replay,
                ReplayFromMicrosecondsUTC = _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC,
                ReplayToMicrosecondsUTC = _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC
            };

            ScoringEngineGlobal.OnViewNavigation(ScoringEngineViewType.GPS, gpsViewNavigationOptions);
        }

        #region ViewResultsCommand

        public ICommand ViewResultsCommand
        {
            get
            {
                if (_viewResultsCommand == null)
                {
                    _viewResultsCommand = new CommandStub();
                    _viewResultsCommand.OnExecuting += viewResultsCommand_OnExecuting;
                }
                return _viewResultsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Shows the result report for the selected race between the waiting and available
        /// notifications.
        /// </summary>
        private void viewResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            // Drag races have their own report; every other start type uses the standard race
            // result report.
            if (StartType != StartType.Drag)
                ScoringEngineGlobal.ReportViewModel.DisplayRaceResultReport(_currentRaceSelectionRaceViewModel.RaceLID);
            else
                ScoringEngineGlobal.ReportViewModel.DisplayDragRaceResultReport(_currentRaceSelectionRaceViewModel.RaceLID);
            ScoringEngineGlobal.OnAvailableRequest();
        }

        #region PrintResultsCommand

        public ICommand PrintResultsCommand
        {
            get
            {
                if (_printResultsCommand == null)
                {
                    _printResultsCommand = new CommandStub();
                    _printResultsCommand.OnExecuting += printResultsCommand_OnExecuting;
                }
                return _printResultsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Prints one copy of the selected race's result. Standard races build report data from the
        /// global race-result settings and print on the primary printer; drag races print on the
        /// receipt printer.
        /// </summary>
        private void printResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            if (StartType != StartType.Drag)
            {
                // The report's contents are driven by global options: the per-class split, four
                // statistic columns, country flags, pace after each lap, the TQ list and its
                // count, laps, sectors and the TQ and HS indicators.
                ReportData raceResultReportData = ReportHelper.GetRaceResultReportData(
                            _currentRaceSelectionRaceViewModel.RaceLID,
                            ScoringEngineGlobal.IsRaceResultSplitPerClass,
                            ScoringEngineGlobal.RaceResultColumn1StatisticType,
                            ScoringEngineGlobal.RaceResultColumn2StatisticType,
                            ScoringEngineGlobal.RaceResultColumn3StatisticType,
                            ScoringEngineGlobal.RaceResultColumn4StatisticType,
                            ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations,
                            ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults,
                            ScoringEngineGlobal.IsTQListInRaceResults,
                            ScoringEngineGlobal.IsLapsInRaceResults,
                            ScoringEngineGlobal.IsSectorsInRaceResults,
                            ScoringEngineGlobal.TQListInRaceResultsCount,
                            ScoringEngineGlobal.IsTQIndicatorVisible,
                            ScoringEngineGlobal.IsHSIndicatorVisible);
                // OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0) is true on Windows 7 or
                // later; elsewhere the report data is built but nothing is printed. The configured
                // page size is converted to the reporting type, and (short)1 is the copy count.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
                    RdlcReportingManager.PrintReport(raceResultReportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)(1), ScoringEngineGlobal.IsUsingMinimumInk);
            }
            else // Is Drag Race
            {
                ReportData dragRaceResultReportData = ReportHelper.GetDragRaceResultReportData(
                            _currentRaceSelectionRaceViewModel.RaceLID,
                            ScoringEngineGlobal.DragRaceResultFirstRowDisplayType);
                // Same platform check as above; drag results ignore the configured page size and
                // always use PageSize.Custom41H_x_300L on the receipt printer.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1, 0, 0))
                    RdlcReportingManager.PrintReport(dragRaceResultReportData, ScoringEngineGlobal.ReceiptPrinter, PageSize.Custom41H_x_300L, (short)(1), ScoringEngineGlobal.IsUsingMinimumInk);
            }
            ScoringEngineGlobal.OnAvailableRequest();
        }

        #region SMSResultsCommand

        public ICommand SMSResultsCommand
        {
            get
            {
                if (_smsResultsCommand == null)
                {
                    _smsResultsCommand = new CommandStub();
                    _smsResultsCommand.OnExecuting += smsResultsCommand_OnExecuting;
                }
                return _smsResultsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Sends the selected race's result by SMS, choosing the drag or standard sender by start
        /// type and passing null as the second argument.
        /// </summary>
        private void smsResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();
            if (StartType == StartType.Drag)
                SMSHelper.SendDragRaceResult(_currentRaceSelectionRaceViewModel.RaceLID, null);
            else
                SMSHelper.SendRaceResult(_currentRaceSelectionRaceViewModel.RaceLID, null);
            ScoringEngineGlobal.OnAvailableRequest();
        }

        #region ViewRoundResultsCommand

        public ICommand ViewRoundResultsCommand
        {
            get
            {
                if (_viewRoundResultsCommand == null)
                {
                    _viewRoundResultsCommand = new CommandStub();
                    _viewRoundResultsCommand.OnExecuting += viewRoundResultsCommand_OnExecuting;
                }
                return _viewRoundResultsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Shows the current round's results for the selected event, generated Raw and ordered by
        /// position; unlike the other report handlers it makes no waiting or available calls.
        /// </summary>
        private void viewRoundResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.ReportViewModel.DisplayRoundResultReport(ScoringEngineGlobal.SelectedEvent.LID, _currentRound.LID, MainRoundResultGenerateType.Raw, RoundResultOrderType.Position);
        }

        #region GetNextZippyQCommand

        public ICommand GetNextZippyQCommand
        {
            get
            {
                if (_getNextZippyQCommand == null)
                {
                    _getNextZippyQCommand = new CommandStub();
                    _getNextZippyQCommand.OnExecuting += getNextZippyQCommand_OnExecuting;
                }
                return _getNextZippyQCommand;
            }
        }

        #endregion

        /// <summary>
        /// Stops early when IsGetNetxZippyQAvailable reports false; otherwise asks CalneVoHelper
        /// for the next ZippyQ round for _getNextZippyQRaceClass, passing false.
        /// </summary>
        private void getNextZippyQCommand_OnExecuting(object parameter)
        {
            if (!IsGetNetxZippyQAvailable())
                return;

            CalneVoHelper.GetNextZippyQRoundForCurrentEvent(_getNextZippyQRaceClass, false);

            // Rounds are reloaded before selection so the list reflects what the helper changed;
            // the last entry is then selected, and LastOrDefault gives null if the list is empty.
            LoadRounds();
            CurrentRound = Rounds.LastOrDefault();
        }

        #region AddMainRaceCommand

        /// <summary>
        /// Built and wired lazily like the other commands; reads after the first return the cached
        /// stub.
        /// </summary>
        public ICommand AddMainRaceCommand
        {
            get
            {
                if (_addMainRaceCommand == null)
                {
                    _addMainRaceCommand = new CommandStub();
                    _addMainRaceCommand.OnExecuting += addMainRaceCommand_OnExecuting;
                }
                return _addMainRaceCommand;
            }
        }

        #endregion
        #endregion
    }
}
