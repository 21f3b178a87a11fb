/*
 * Exposes the race screen's commands for manual scoring adjustments, importing adjustments and
 * status changes, race lineups, rollbacks and resuming a finished race. Each command is an
 * ICommand built lazily on first access, and its execute handler reads and writes state held
 * elsewhere in this partial class, such as the selected entry, the adjustment input fields,
 * BackToLap and the live entry and timeline collections. The lineup commands find a cut-off time
 * in microseconds UTC and pass it to GenerateRaceLineupBeforeMicrosecondsUTC. The apply commands
 * use the same cut-off to delete the lap and sector records stamped at or after it. Long
 * operations are wrapped in OnWaitingRequest and OnAvailableRequest, with the release in a finally
 * block.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;

using Microsoft.Win32;

using TorteRex.Logging;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.Diagnostics;
using System.IO;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel
        : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Command Bindings
        /// <summary>
        /// Built on first read and cached in its backing field, so a view binding to it many times
        /// gets one CommandStub with one handler attached. The other command properties below
        /// follow the same pattern.
        /// </summary>
        public ICommand SubtractAdjustmentCommand
        {
            get
            {
                if (_subtractAdjustmentCommand == null)
                {
                    _subtractAdjustmentCommand = new CommandStub();
                    _subtractAdjustmentCommand.OnExecuting += new CommandStub.ExecutingEventHandler(subtractAdjustmentCommand_OnExecuting);
                }
                return _subtractAdjustmentCommand;
            }
        }
        /// <summary>
        /// Records a subtraction on the entry chosen in the adjustments panel, then resets the
        /// input fields for the next entry.
        /// </summary>
        void subtractAdjustmentCommand_OnExecuting(object parameter)
        {
            if (_selectedRaceAdjustmentsRaceEntryLiveViewModel == null) return;
            // When both amounts are zero the adjustment would change nothing, so none is recorded
            // and the inputs are left as they are.
            if (_adjustmentLongNumber == 0 && _adjustmentDecimalNumber == 0) return;

            // Both amounts are negated here, so the stored adjustment carries its sign. For
            // example, an input of 2 laps and 1.5 seconds is stored as -2 and -1.5 under
            // AdjustmentType.Subtract.
            _selectedRaceAdjustmentsRaceEntryLiveViewModel.AddRaceAdjustment(AdjustmentType.Subtract, _adjustmentFieldType, (_adjustmentLongNumber * -1), (_adjustmentDecimalNumber * -1), _adjustmentNotes);

            // The fields are reset through their properties rather than their backing fields, so
            // the bound inputs are cleared in the view.
            AdjustmentLongNumber = 0;
            AdjustmentDecimalNumber = 0;
            AdjustmentNotes = string.Empty;
        }
        public ICommand DeleteDriverRaceAdjustmentsCommand
        {
            get
            {
                if (_deleteDriverRaceAdjustmentsCommand == null)
                {
                    _deleteDriverRaceAdjustmentsCommand = new CommandStub();
                    _deleteDriverRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteDriverRaceAdjustmentsCommand_OnExecuting);
                }
                return _deleteDriverRaceAdjustmentsCommand;
            }
        }
        /// <summary>
        /// Removes every adjustment of the selected entry only, with no confirmation. The command
        /// for the whole race is handled further down.
        /// </summary>
        void deleteDriverRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (_selectedRaceAdjustmentsRaceEntryLiveViewModel == null) return;

            _selectedRaceAdjustmentsRaceEntryLiveViewModel.DeleteAllRaceAdjustments();
        }

        public ICommand OpenTemplatesFolderCommand
        {
            get
            {
                if (_openTemplatesFolderCommand == null)
                {
                    _openTemplatesFolderCommand = new CommandStub();
                    _openTemplatesFolderCommand.OnExecuting += new CommandStub.ExecutingEventHandler(openTemplatesFolderCommand_OnExecuting);
                }
                return _openTemplatesFolderCommand;
            }
        }
        void openTemplatesFolderCommand_OnExecuting(object parameter)
        {
            // Opens the Imports folder under the process's current directory in Explorer. The
            // import dialog handler below restores that directory after use so this path keeps
            // resolving to the same place.
            Process.Start("explorer.exe", $@"{Path.Combine(Environment.CurrentDirectory, "Imports")}");
        }

        public ICommand ImportRaceAdjustmentsOpenDialog
        {
            get
            {
                if (_importRaceAdjustmentsOpenDialog == null)
                {
                    _importRaceAdjustmentsOpenDialog = new CommandStub();
                    _importRaceAdjustmentsOpenDialog.OnExecuting += new CommandStub.ExecutingEventHandler(importRaceAdjustmentsOpenDialog_OnExecuting);
                }
                return _importRaceAdjustmentsOpenDialog;
            }
        }
        /// <summary>
        /// Lets the user pick a .csv or .txt file and stores its path in
        /// ImportRaceAdjustmentsFilePath. Nothing is read here; the two import commands below use
        /// that path.
        /// </summary>
        void importRaceAdjustmentsOpenDialog_OnExecuting(object parameter)
        {
            // The current directory is saved first because a file dialog may change it while the
            // user browses. The Imports folder command and other relative paths depend on it.
            string dir = Environment.CurrentDirectory;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.FileName = string.Empty;
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = "Import files|*.csv; *.txt";

            // ShowDialog returns a nullable bool, and a null result is treated the same as Cancel,
            // which leaves the stored path unchanged.
            if (openFileDialog.ShowDialog() ?? false)
            {
                ImportRaceAdjustmentsFilePath = openFileDialog.FileName;
            }

            // Runs whether or not a file was chosen, so browsing never leaves the process in
            // another directory.
            Environment.CurrentDirectory = dir;
        }

        public ICommand ImportStatusChangesCommand
        {
            get
            {
                if (_importStatusChangesCommand == null)
                {
                    _importStatusChangesCommand = new CommandStub();
                    _importStatusChangesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importStatusChangesCommand_OnExecuting);
                }
                return _importStatusChangesCommand;
            }
        }
        /// <summary>
        /// Reads status changes from the chosen file and applies them to the live entries.
        /// </summary>
        void importStatusChangesCommand_OnExecuting(object parameter)
        {
            // ValidateProperty returns an empty string when the path passes validation. Any other
            // text is the error shown to the user, and the import is not attempted.
            if (ValidateProperty("ImportRaceAdjustmentsFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", ValidateProperty("ImportRaceAdjustmentsFilePath")); return;
            }

            // The helper gets a snapshot list of the entries. When it reports false, no success
            // message is shown here.
            if (!ImportHelper.AddStatusChangesFromImport(ImportRaceAdjustmentsFilePath, _raceEntryLiveViewModels.ToList())) return;

            ScoringEngineGlobal.ShowInformationMessage("Import Status Chsanges", "Status Changes successfully imported.");
        }

        public ICommand ImportRaceAdjustmentsCommand
        {
            get
            {
                if (_importRaceAdjustmentsCommand == null)
                {
                    _importRaceAdjustmentsCommand = new CommandStub();
                    _importRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(importRaceAdjustmentsCommand_OnExecuting);
                }
                return _importRaceAdjustmentsCommand;
            }
        }
        /// <summary>
        /// Works the same way as the status change import, but the rows in the file become race
        /// adjustments on the matching live entries.
        /// </summary>
        void importRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("ImportRaceAdjustmentsFilePath") != string.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Analyze", ValidateProperty("ImportRaceAdjustmentsFilePath")); return;
            }

            if (!ImportHelper.AddRaceAdjustmentViewModelsFromImport(ImportRaceAdjustmentsFilePath, _raceEntryLiveViewModels.ToList())) return;

            ScoringEngineGlobal.ShowInformationMessage("Import Race Adjustments", "Race adjustments successfully imported.");
        }

        public ICommand DeleteAllRaceAdjustmentsCommand
        {
            get
            {
                if (_deleteAllRaceAdjustmentsCommand == null)
                {
                    _deleteAllRaceAdjustmentsCommand = new CommandStub();
                    _deleteAllRaceAdjustmentsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteAllRaceAdjustmentsCommand_OnExecuting);
                }
                return _deleteAllRaceAdjustmentsCommand;
            }
        }
        /// <summary>
        /// Clears adjustments on every entry in the race after a yes/no confirmation. Answering no
        /// leaves everything unchanged.
        /// </summary>
        void deleteAllRaceAdjustmentsCommand_OnExecuting(object parameter)
        {
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Delete All Race Adjustments", "Are you sure you want to delete all race adjustments for this race?")) return;

            // ToArray iterates over a snapshot, so the live collection is not enumerated while
            // each entry's adjustments are being deleted.
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.DeleteAllRaceAdjustments();
            }

            ScoringEngineGlobal.ShowInformationMessage("Delete All Race Adjustments", "All race adjustments have been deleted.");
        }

        public ICommand ClearGeneratedLineupCommand
        {
            get
            {
                if (_clearGeneratedLineupCommand == null)
                {
                    _clearGeneratedLineupCommand = new CommandStub();
                    _clearGeneratedLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(clearGeneratedLineupCommand_OnExecuting);
                }
                return _clearGeneratedLineupCommand;
            }
        }
        /// <summary>
        /// Discards any lineup produced by the generate commands below.
        /// </summary>
        void clearGeneratedLineupCommand_OnExecuting(object parameter)
        {
            ClearRaceLineup();
        }

        public ICommand GenerateFreezeLineupCommand
        {
            get
            {
                if (_generateFreezeLineupCommand == null)
                {
                    _generateFreezeLineupCommand = new CommandStub();
                    _generateFreezeLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(generateFreezeLineupCommand_OnExecuting);
                }
                return _generateFreezeLineupCommand;
            }
        }
        void generateFreezeLineupCommand_OnExecuting(object parameter)
        {
            // Freezes the lineup at this moment by using the current time as the cut-off.
            GenerateRaceLineupBeforeMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow);
        }

        public ICommand GenerateBackToLastCautionLineupCommand
        {
            get
            {
                if (_generateBackToLastCautionLineupCommand == null)
                {
                    _generateBackToLastCautionLineupCommand = new CommandStub();
                    _generateBackToLastCautionLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(generateBackToLastCautionLineupCommand_OnExecuting);
                }
                return _generateBackToLastCautionLineupCommand;
            }
        }
        /// <summary>
        /// Generates the lineup as it stood just before the most recent caution. Nothing is
        /// deleted.
        /// </summary>
        void generateBackToLastCautionLineupCommand_OnExecuting(object parameter)
        {
            // The latest record with a yellow or red flag gives the cut-off. If the timeline has
            // yellow flags at 100 and 300 and a red at 250, the yellow at 300 is chosen.
            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = _raceTimelineRecordLiveViewModels.Where(x => (x.FlagType == FlagType.Yellow || x.FlagType == FlagType.Red)).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
            // With no caution on the timeline there is no cut-off, so the command does nothing.
            if (raceTimelineRecordLiveViewModel == null) return;

            GenerateRaceLineupBeforeMicrosecondsUTC(raceTimelineRecordLiveViewModel.MicrosecondsUTC);
        }

        public ICommand ApplyBackToLastCautionLineupCommand
        {
            get
            {
                if (_applyBackToLastCautionLineupCommand == null)
                {
                    _applyBackToLastCautionLineupCommand = new CommandStub();
                    _applyBackToLastCautionLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(applyBackToLastCautionLineupCommand_OnExecuting);
                }
                return _applyBackToLastCautionLineupCommand;
            }
        }
        /// <summary>
        /// Rolls the race back to the most recent caution by deleting every lap and sector recorded
        /// at or after it, for every entry.
        /// </summary>
        void applyBackToLastCautionLineupCommand_OnExecuting(object parameter)
        {
            // The same selection as the generate command, so the lineup the user previewed matches
            // what is applied.
            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = _raceTimelineRecordLiveViewModels.Where(x => x.FlagType == FlagType.Yellow || x.FlagType == FlagType.Red).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
            if (raceTimelineRecordLiveViewModel == null) return;

            // The caution is found before the prompt, so the user is never asked when there is
            // nothing to roll back.
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Apply Back to Last Caution", $@"Are you sure you want rollback everyone to the last caution flag?  All laps after that will be deleted.")) return;

            // Signals the UI to show a busy state. The finally block always pairs this with
            // OnAvailableRequest, even if a delete throws.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // OrderByDescending buffers and sorts the laps before the first one is
                    // returned, so laps can be removed by DeleteCommand during the loop without
                    // breaking the enumeration. Newest laps are deleted first.
                    foreach (RaceLapLiveViewModel raceLapLiveViewModel in raceEntryLiveViewModel.RaceLapLiveViewModels.OrderByDescending(x => x.MicrosecondsUTC))
                    {
                        // A lap stamped exactly at the caution time counts as after it and is
                        // deleted.
                        if (raceLapLiveViewModel.MicrosecondsUTC >= raceTimelineRecordLiveViewModel.MicrosecondsUTC)
                        {
                            raceLapLiveViewModel.DeleteCommand.Execute(null);
                        }
                    }

                    // Sectors use the same time cut-off as laps, so partial-lap timing after the
                    // caution is removed too.
                    foreach (RaceSectorLiveViewModel raceSectorLiveViewModel in raceEntryLiveViewModel.RaceSectorLiveViewModels.OrderByDescending(x => x.MicrosecondsUTC))
                    {
                        if (raceSectorLiveViewModel.MicrosecondsUTC >= raceTimelineRecordLiveViewModel.MicrosecondsUTC)
                        {
                            raceSectorLiveViewModel.DeleteCommand.Execute(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part way through leaves the records already deleted in place. The full
                // exception is logged, sent on, and shown to the user.
                Logger.LogAndSend("Apply Back to Last Caution", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.ShowErrorMessage("Apply Back to Last Caution", ex.ToString());
            }

            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        public ICommand GenerateBackToLapLineupCommand
        {
            get
            {
                if (_generateBackToLapLineupCommand == null)
                {
                    _generateBackToLapLineupCommand = new CommandStub();
                    _generateBackToLapLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(generateBackToLapLineupCommand_OnExecuting);
                }
                return _generateBackToLapLineupCommand;
            }
        }
        /// <summary>
        /// Previews the lineup as it stood when the field was on lap BackToLap, without deleting
        /// anything.
        /// </summary>
        void generateBackToLapLineupCommand_OnExecuting(object parameter)
        {
            // Any validation error on BackToLap is shown, and the field is then reset to the
            // highest lap allowed.
            if (!string.IsNullOrWhiteSpace(ValidateProperty("BackToLap")))
            {
                ScoringEngineGlobal.ShowErrorMessage("Back To Lap", ValidateProperty("BackToLap"));
                BackToLap = GetMaxBackToLap();

                return;
            }

            // A lap number above GetMaxBackToLap is rejected the same way, so the preview never
            // targets a lap that has not been run.
            if(BackToLap > GetMaxBackToLap())
            {
                ScoringEngineGlobal.ShowErrorMessage("Back To Lap", $"The lap number selected is invalid.");
                BackToLap = GetMaxBackToLap();

                return;
            }

            // The returns inside the try still pass through finally, so the busy state is always
            // released. There is no catch here, so exceptions reach the caller after that.
            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                long? microsecondsUTC = null;

                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // For each entry this finds its earliest valid lap numbered above the target.
                    // That lap's timestamp is when the entry moved past the target lap.
                    RaceLapViewModel raceLapViewModel = raceEntryLiveViewModel.RaceLapViewModels.Where(x => x.LapNumber > _backToLap && x.IsValid).OrderBy(x => x.MicrosecondsUTC).FirstOrDefault();
                    if (raceLapViewModel != null)
                    {
                        // Keeps the smallest timestamp across all entries. For example, with
                        // BackToLap 10, if entry A completes lap 11 at 5,000,000 and entry B at
                        // 4,800,000, the cut-off is 4,800,000, the first moment anyone passed lap
                        // 10.
                        if(!microsecondsUTC.HasValue || microsecondsUTC.Value > raceLapViewModel.MicrosecondsUTC)
                        {
                            microsecondsUTC = raceLapViewModel.MicrosecondsUTC;
                        }
                    }
                }

                // No entry has a valid lap past the target, so there is nothing to cut and no
                // lineup is generated.
                if (!microsecondsUTC.HasValue) return;

                // Laps recorded before the cut-off shape the lineup, and later laps are ignored.
                GenerateRaceLineupBeforeMicrosecondsUTC(microsecondsUTC.Value);
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        public ICommand ApplyBackToLapLineupCommand
        {
            get
            {
                if (_applyBackToLapLineupCommand == null)
                {
                    _applyBackToLapLineupCommand = new CommandStub();
                    _applyBackToLapLineupCommand.OnExecuting += new CommandStub.ExecutingEventHandler(applyBackToLapLineupCommand_OnExecuting);
                }
                return _applyBackToLapLineupCommand;
            }
        }
        /// <summary>
        /// Makes the back-to-lap rollback permanent. Laps are deleted by time, using the same
        /// cut-off as the preview, and sectors are deleted by lap number.
        /// </summary>
        void applyBackToLapLineupCommand_OnExecuting(object parameter)
        {
            // The prompt shows the current BackToLap. Unlike the preview command, this handler
            // does not run the BackToLap validation first.
            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Apply Back to Lap", $"Are you sure you want to rollback everyone to lap {BackToLap}?  All laps after that will be deleted.")) return;

            ScoringEngineGlobal.OnWaitingRequest();
            try
            {
                // Computed exactly as in generateBackToLapLineupCommand_OnExecuting, the earliest
                // time any entry passed the target lap.
                long? microsecondsUTC = null;

                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    RaceLapViewModel raceLapViewModel = raceEntryLiveViewModel.RaceLapViewModels.Where(x => x.LapNumber > BackToLap && x.IsValid).OrderBy(x => x.MicrosecondsUTC).FirstOrDefault();
                    if (raceLapViewModel != null)
                    {
                        if (!microsecondsUTC.HasValue || microsecondsUTC.Value > raceLapViewModel.MicrosecondsUTC)
                        {
                            microsecondsUTC = raceLapViewModel.MicrosecondsUTC;
                        }
                    }
                }

                // When no entry has passed the target lap, no laps are deleted, but the sector
                // cleanup below still runs.
                if (microsecondsUTC != null)
                {
                    // delete race lap records
                    foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                    {
                        // The sorted sequence is buffered before deletions start, so removing laps
                        // inside the loop is allowed. Every lap at or after the cut-off is deleted
                        // for every entry, whatever its own lap number.
                        foreach (RaceLapLiveViewModel raceLapLiveViewModel in raceEntryLiveViewModel.RaceLapLiveViewModels.OrderByDescending(x => x.MicrosecondsUTC))
                        {
                            if (raceLapLiveViewModel.MicrosecondsUTC >= microsecondsUTC)
                            {
                                raceLapLiveViewModel.DeleteCommand.Execute(null);
                            }
                        }
                    }
                }

                // delete sector records
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Sectors are chosen by LapNumberFinish rather than by time. ToArray takes the
                    // matches first so each DeleteCommand can remove items from the live
                    // collection.
                    foreach (RaceSectorLiveViewModel raceSectorLiveViewModel in raceEntryLiveViewModel.RaceSectorLiveViewModels.Where(x => x.LapNumberFinish > BackToLap).ToArray())
                    {
                        raceSectorLiveViewModel.DeleteCommand.Execute(null);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("Apply Back to Lap Error", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.ShowErrorMessage("Apply Back to Lap Error", ex.ToString());
            }

            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }

        public ICommand SaveStartMicrosecondsUTCChangeCommand
        {
            get
            {
                if (_saveStartMicrosecondsUTCChangeCommand == null)
                {
                    _saveStartMicrosecondsUTCChangeCommand = new CommandStub();
                    _saveStartMicrosecondsUTCChangeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(saveStartMicrosecondsUTCChangeCommand_OnExecuting);
                }
                return _saveStartMicrosecondsUTCChangeCommand;
            }
        }
        /// <summary>
        /// Moves the race start by StartMicrosecondsUTCChange on the timeline. It only runs while
        /// the race is running and already has a start time.
        /// </summary>
        void saveStartMicrosecondsUTCChangeCommand_OnExecuting(object parameter)
        {
            if (!IsRaceRunning) return;
            if (!StartMicrosecondsUTC.HasValue) return;

            TimelineMoveRaceStart(StartMicrosecondsUTCChange);
        }

        public ICommand ScrollLockToggleCommand
        {
            get
            {
                if (_scrollLockToggleCommand == null)
                {
                    _scrollLockToggleCommand = new CommandStub();
                    _scrollLockToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(scrollLockToggleCommand_OnExecuting);
                }
                return _scrollLockToggleCommand;
            }
        }
        /// <summary>
        /// Flips the timeline scroll lock, which the view binds to.
        /// </summary>
        void scrollLockToggleCommand_OnExecuting(object parameter)
        {
            IsTimeLineScrollLock = !IsTimeLineScrollLock;
        }

        public ICommand ResumeRaceCommand
        {
            get
            {
                if (_resumeRaceCommand == null)
                {
                    _resumeRaceCommand = new CommandStub();
                    _resumeRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(resumeRaceCommand_OnExecuting);
                }
                return _resumeRaceCommand;
            }
        }
        /// <summary>
        /// Reopens a finished race. Stored results and all recorded timing data for its entries are
        /// deleted, the race is marked incomplete, and it restarts live from its original start
        /// time.
        /// </summary>
        void resumeRaceCommand_OnExecuting(object parameter)
        {
            // Only a stopped race that was started can be resumed. A running race, or one with no
            // start time, is left alone.
            if (IsRaceRunning) return;
            if (!StartMicrosecondsUTC.HasValue) return;

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Resume Race", $"Clear the finish of this race and resume, live, where the race would be right now?")) return;

            // Entries are loaded from storage by the selected race's id. Their ids then drive
            // every bulk delete below.
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(_currentRaceSelectionRaceViewModel.RaceLID);
            using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Results are cleared and saved in their own short-lived context before the bulk
                // deletes run.
                RaceHelper.ClearRaceEntriesOfRaceResults(raceEntries, scoringEngineDbContext);
                scoringEngineDbContext.SaveChanges();
            }

            // Clear Race Eetries of transponders
            List<RaceTransponder> raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            // Each record type is fetched by entry id and then bulk deleted. After these steps no
            // transponder, lap, sector, segment, pit stop, speed trap or joker lane record remains
            // for these entries.
            ScoringEngineGlobal.DataManager.BulkDeleteRaceTransponders(raceTransponders);

            // Clear Race Eetries laps
            List<RaceLap> raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRaceLaps(raceLaps);

            // Clear Race Eetries sectors
            List<RaceSector> raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSectors(raceSectors);

            // Clear Race Eetries Segments
            List<RaceSegment> raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSegments(raceSegments);

            // Clear Race Eetries Pit Stops
            List<RacePitStop> racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRacePitStops(racePitStops);

            // Clear Race Eetries Speed Traps
            List<RaceSpeedTrap> raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSpeedTraps(raceSpeedTraps);

            // Clear Race Eetries Joker Lanes
            List<RaceJokerLane> raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
            ScoringEngineGlobal.DataManager.BulkDeleteRaceJokerLanes(raceJokerLanes);

            // Both the selection view model and the global selected race are updated, so the two
            // copies agree before the race is saved.
            _currentRaceSelectionRaceViewModel.IsComplete = false;
            ScoringEngineGlobal.SelectedRace.IsComplete = false;

            // Clearing the end time and the results timestamp makes the race look unfinished to
            // code that reads these values.
            _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC = ScoringEngineGlobal.SelectedRace.EndMicrosecondsUTC = null;

            _currentRaceSelectionRaceViewModel.ResultsLastUpdatedDateTimeUTC = ScoringEngineGlobal.SelectedRace.ResultsLastUpdatedDateTimeUTC = null;

            // Split settings are deleted, and the race's own settings are then cleared in memory.
            List<RaceSplitSetting> raceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(_currentRaceSelectionRaceViewModel.RaceLID);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSplitSettings(raceSplitSettings);

            _currentRaceSelectionRaceViewModel.ClearRaceSettings();

            // Saves the completion flag, time and settings changes made above.
            ScoringEngineGlobal.DataManager.UpdateRace(_currentRaceSelectionRaceViewModel.Race);

            // The cast needs the selected race to still hold a start time. The race restarts at
            // that original start, so on-screen timing continues from where the race would be now.
            StartInProgressRace((long)_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC);
        }
        #endregion
    }
}
