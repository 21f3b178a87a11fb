/*
 * Holds the race editor's save path and its commands. The save command confirms first if the race
 * was recalculated, then re-sorts the results. Without a recalculation it stores only the
 * official, sorting and notes fields. With one, it also rewrites all race settings, split settings
 * and every per-entry timing record. It then saves manual passings and entries, updates lap
 * positions, points and event completion, and reloads the race. Optional print, archive and SMS
 * steps, plus cloud sync, start on background tasks. Small lazily built commands toggle flyouts,
 * reload, push, text results and add split sectors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Editor;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EditorRaceEditorViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Copies only the official status, both sorting choices and notes onto the selected race,
        /// stamps the update time and stores the race. It leaves the timing and lap settings as
        /// they are stored, so it suits edits that changed only the order or the official mark.
        /// </summary>
        private void SaveRaceSortSettings()
        {
            // With no race selected there is nothing to write, so the method returns before
            // touching the data manager.
            Race selectedEditorRace = _selectedEditorRaceViewModel.Race;
            if (selectedEditorRace == null)
            {
                return;
            }

            selectedEditorRace.IsOfficial = IsOfficial;
            selectedEditorRace.OfficialUTCDateTime = OfficialUTCDateTime;
            selectedEditorRace.OfficialSignature = OfficialSignature;
            selectedEditorRace.RaceClassSortingType = RaceClassSortingType;
            selectedEditorRace.IsUsingFinishRaceClassSorting = IsUsingFinishRaceClassSorting;
            selectedEditorRace.FinishRaceClassSortingType = FinishRaceClassSortingType;
            selectedEditorRace.SortingType = SortingType;
            selectedEditorRace.IsUsingFinishSorting = IsUsingFinishSorting;
            selectedEditorRace.FinishSortingType = FinishSortingType;
            selectedEditorRace.Notes = Notes;
            // The timestamp is taken at save time in UTC, whichever fields actually changed.
            selectedEditorRace.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
            ScoringEngineGlobal.DataManager.UpdateRace(selectedEditorRace);

            // Assigns the same instance back to the view model after the store, so any work in the
            // Race setter runs against the saved values.
            _selectedEditorRaceViewModel.Race = selectedEditorRace;
        }

        /// <summary>
        /// Saves the current race settings
        /// </summary>
        private void SaveRaceUpdates()
        {
            // Same guard as the sort-only save: no selected race means no write and no
            // split-setting rewrite below.
            Race selectedEditorRace = _selectedEditorRaceViewModel.Race;
            if (selectedEditorRace == null)
            {
                return;
            }

            // Update race
            selectedEditorRace.IsOfficial = IsOfficial;
            selectedEditorRace.OfficialUTCDateTime = OfficialUTCDateTime;
            selectedEditorRace.OfficialSignature = OfficialSignature;
            selectedEditorRace.LapMode = LapMode;
            selectedEditorRace.MinimumLapTimeSeconds = MinimumLapTimeSeconds;
            selectedEditorRace.MaximumLapTimeSeconds = MaximumLapTimeSeconds;
            selectedEditorRace.HeadsUpFirstLapType = HeadsUpFirstLapType;
            selectedEditorRace.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            selectedEditorRace.IsHeadsUpHoleShotTimeCalculated = IsHeadsUpHoleShotTimeCalculated;
            selectedEditorRace.IsClockPausedUnderCaution = IsClockPausedUnderCaution;
            selectedEditorRace.IsPassingAllowedDuringYellowFlag = IsPassingAllowedDuringYellowFlag;
            selectedEditorRace.IsPassingAllowedDuringRedFlag = IsPassingAllowedDuringRedFlag;
            selectedEditorRace.IsStaggeredStartFirstLapAllowedInStatistics = IsStaggeredStartFirstLapAllowedInStatistics;
            selectedEditorRace.IsHeadsUpFirstLapAllowedInStatistics = IsHeadsUpFirstLapAllowedInStatistics;
            selectedEditorRace.IsCautionLapsAllowedInStatistics = IsCautionLapsAllowedInStatistics;
            selectedEditorRace.IsAutoCompleteEnabled = IsAutoCompleteEnabled;
            selectedEditorRace.IsAutoIsDidNotStart = IsAutoIsDidNotStart;
            selectedEditorRace.IsAutoIsDidNotFinish = IsAutoIsDidNotFinish;
            selectedEditorRace.IsLapLimit = IsLapLimit;
            selectedEditorRace.LapLimitCount = LapLimitCount;
            selectedEditorRace.IsAllowLapsAfterTimeExpires = IsAllowLapsAfterTimeExpires;
            selectedEditorRace.AllowLapsAfterTimeExpiresCount = AllowLapsAfterTimeExpiresCount;
            selectedEditorRace.IsFinalLapAfterLeaderFinishes = IsFinalLapAfterLeaderFinishes;
            selectedEditorRace.SplitEnforcementType = SplitEnforcementType;
            selectedEditorRace.IsOnlyCountSectorsAfterHoleshot = IsOnlyCountSectorsAfterHoleshot;
            selectedEditorRace.IsJokerLaneCountedImmediately = IsJokerLaneCountedImmediately;
            selectedEditorRace.JokerLaneMaximumCountsPerLap = JokerLaneMaximumCountsPerLap;
            selectedEditorRace.JokerLaneMinimumLapTimeSeconds = JokerLaneMinimumLapTimeSeconds;
            selectedEditorRace.IsInvalidAfterJokerLane = IsInvalidAfterJokerLane;
            selectedEditorRace.InvalidAfterJokerLaneCount = InvalidAfterJokerLaneCount;
            selectedEditorRace.AllowJokerLaneLapAsFastestLap = AllowJokerLaneLapAsFastestLap;
            selectedEditorRace.PitLaneMinimumTimeSeconds = PitLaneMinimumTimeSeconds;
            selectedEditorRace.PitLaneFinishLineTimeoutSeconds = PitLaneFinishLineTimeoutSeconds;
            selectedEditorRace.IsSpeedTrapMaximumEnabled = IsSpeedTrapMaximumEnabled;
            selectedEditorRace.SpeedTrapMaximumSpeedKPH = SpeedTrapMaximumSpeedKPH;
            selectedEditorRace.IsGPSSpeedDisqualifyEnabled = IsGPSSpeedDisqualifyEnabled;
            selectedEditorRace.GPSSpeedDisqualifyKPH = GPSSpeedDisqualifyKPH;
            selectedEditorRace.RaceClassSortingType = RaceClassSortingType;
            selectedEditorRace.IsUsingFinishRaceClassSorting = IsUsingFinishRaceClassSorting;
            selectedEditorRace.FinishRaceClassSortingType = FinishRaceClassSortingType;
            selectedEditorRace.SortingType = SortingType;
            selectedEditorRace.IsUsingFinishSorting = IsUsingFinishSorting;
            selectedEditorRace.FinishSortingType = FinishSortingType;
            selectedEditorRace.StartType = StartType;
            selectedEditorRace.IsForcedStart = IsForcedStart;
            selectedEditorRace.LengthType = LengthType;
            selectedEditorRace.LengthSeconds = LengthSeconds;
            selectedEditorRace.LengthLaps = LengthLaps;
            selectedEditorRace.StartMicrosecondsUTC = StartMicrosecondsUTC;
            // The race's single caution value takes the editor's accumulated
            // TotalCautionMicroseconds, not a per-period value.
            selectedEditorRace.CautionMicroseconds = TotalCautionMicroseconds;
            selectedEditorRace.EndMicrosecondsUTC = EndMicrosecondsUTC;
            selectedEditorRace.Notes = Notes;
            selectedEditorRace.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
            ScoringEngineGlobal.DataManager.UpdateRace(selectedEditorRace);

            _selectedEditorRaceViewModel.Race = selectedEditorRace;

            // delete all split settings and save new ones
            List<RaceSplitSetting> raceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDOrderBySectorNumber(_selectedEditorRaceViewModel.Race.LID);
            // Split settings are replaced wholesale rather than matched. Every stored row for the
            // race is deleted, then one row is created per editor sector. If the editor list is
            // empty, the race ends up with no split settings.
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSplitSettings(raceSplitSettings);

            foreach (EditorRaceSplitSettingViewModel editorRaceSplitSettingViewModel in _editorRaceSplitSettingViewModels)
            {
                // Each new row carries the race LID, the sector number from the editor and both
                // minimum times. With sectors 1 and 2 in the editor, exactly two rows are written,
                // whatever existed before.
                ScoringEngineGlobal.DataManager.CreateRaceSplitSetting(_selectedEditorRaceViewModel.Race.LID, editorRaceSplitSettingViewModel.SectorNumber, editorRaceSplitSettingViewModel.FirstLapMinimumLapToSectorTimeSeconds, editorRaceSplitSettingViewModel.MinimumLapToSectorTimeSeconds);
            }
        }

        /// <summary>
        /// Queues the cloud result, the multi-main result and the top-qualifying list for the
        /// round, and pushes the result to CalneVo when the event is linked to it. Nothing is
        /// queued unless an event, a race and a round are all selected.
        /// </summary>
        private void Sync()
        {
            // All three selections are needed: the event for the external push check, the race for
            // its LID and the round for the top-qualifying list. A missing one ends the call
            // quietly.
            if (_selectedEvent == null)
            {
                return;
            }

            if (_selectedEditorRaceViewModel?.Race == null)
            {
                return;
            }

            if (_selectedRound == null)
            {
                return;
            }

            // Do Sync
            Task.Run(() =>
            {
                // Records a cloud-sync entry of type RaceResult for the race before queuing the
                // result itself. This runs on a pool thread, so the caller does not wait for it.
                ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.RaceResult, _selectedEditorRaceViewModel.Race.LID);

                TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueRaceResult(_selectedEditorRaceViewModel.Race.LID);

                // A multi-main result is queued only for split mains. For example, MultiMainCount
                // 3 with a MainLetter set queues it, but MultiMainCount 1 skips it.
                if (_selectedEditorRaceViewModel.Race.MultiMainCount > 1 && _selectedEditorRaceViewModel.Race.MainLetter != null)
                {
                    TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueMultiMainResult(_selectedEditorRaceViewModel.Race.LID);
                }

                // The top-qualifying list is keyed by the round LID, not the race, so the whole
                // round's list is queued again.
                TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelper.QueueTopQualifyingList(_selectedRound.LID);
            });

            // The external result push is a second, independent task that starts only when the
            // event has a CalneVoRaceID. It does not wait for the cloud queueing above.
            if (_selectedEvent.CalneVoRaceID != null)
            {
                // Push Result to CalneVo
                Task.Run(() =>
                {
                    TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelper.QueueRaceResultsToCalneVo(_selectedEditorRaceViewModel.Race.LID);
                });
            }
        }

        /// <summary>
        /// Builds the race result report on the calling thread from the race LID and the global
        /// result-layout settings, then sends it to the primary printer in the background. The copy
        /// count is narrowed to short for the reporting call.
        /// </summary>
        private void Print()
        {
            ReportData reportData = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetRaceResultReportData(
                _selectedEditorRaceViewModel.Race.LID,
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
            // The task is not awaited, so the save flow goes on to archive and SMS while printing
            // runs.
            Task.Run(() =>
            {
                // Printing runs only when the OS reports Windows 6.1 or later. Otherwise the task
                // ends without printing or reporting anything.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    // Print in background
                    RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                }
            });
        }

        /// <summary>
        /// Builds the same report data as Print with the same global column and indicator settings,
        /// then writes files instead of printing.
        /// </summary>
        private void Archive()
        {
            ReportData reportData = TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.GetRaceResultReportData(
                _selectedEditorRaceViewModel.Race.LID,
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
            Task.Run(() =>
            {
                // The same Windows version guard as printing applies, so on other systems no
                // archive files are written.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    // Archive Result in background
                    if (ScoringEngineGlobal.IsPDFCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), TorteRex.Reporting.Objects.Enums.ExportType.PDF, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, _selectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsPNGCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), TorteRex.Reporting.Objects.Enums.ExportType.PNG, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, _selectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsWordCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), TorteRex.Reporting.Objects.Enums.ExportType.WORDOPENXML, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, _selectedEvent), reportData.ExportFileName);
                    }

                    if (ScoringEngineGlobal.IsExcelCreated)
                    {
                        RdlcReportingManager.ExportReport(reportData, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), TorteRex.Reporting.Objects.Enums.ExportType.EXCELOPENXML, TorteRex.ScoringEngine.ViewModel.Helpers.ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, _selectedEvent), reportData.ExportFileName);
                    }
                }                    
            });
        }

        /// <summary>
        /// Sends the race result by SMS on a background task and picks the drag-race sender when
        /// StartType is Drag. The second argument is passed as null in both branches.
        /// </summary>
        private void SMSRaceResult()
        {
            Task.Run(() =>
            {
                if (StartType == StartType.Drag)
                {
                    TorteRex.ScoringEngine.ViewModel.Helpers.SMSHelper.SendDragRaceResult(SelectedEditorRaceViewModel.Race.LID, null);
                }
                else
                {
                    TorteRex.ScoringEngine.ViewModel.Helpers.SMSHelper.SendRaceResult(SelectedEditorRaceViewModel.Race.LID, null);
                }
            });
        }

        /// <summary>
        /// Each command property builds its CommandStub on first access and wires the handler once,
        /// so later reads return the same instance with a single subscription.
        /// </summary>
        public ICommand SettingsFlyoutToggleCommand
        {
            get
            {
                if (_settingsFlyoutToggleCommand == null)
                {
                    _settingsFlyoutToggleCommand = new CommandStub();
                    _settingsFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(settingsFlyoutToggleCommand_OnExecuting);
                }

                return _settingsFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// Flips the settings flyout and always closes the notes flyout. Together with the notes
        /// handler, this keeps at most one of the two open.
        /// </summary>
        private void settingsFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = !IsSettingsFlyoutVisible;
            IsNotesFlyoutVisible = false;
        }

        public ICommand NotesFlyoutToggleCommand
        {
            get
            {
                if (_notesFlyoutToggleCommand == null)
                {
                    _notesFlyoutToggleCommand = new CommandStub();
                    _notesFlyoutToggleCommand.OnExecuting += new CommandStub.ExecutingEventHandler(notesFlyoutToggleCommand_OnExecuting);
                }

                return _notesFlyoutToggleCommand;
            }
        }

        /// <summary>
        /// The mirror of the settings toggle: it closes settings and flips notes.
        /// </summary>
        private void notesFlyoutToggleCommand_OnExecuting(object parameter)
        {
            IsSettingsFlyoutVisible = false;
            IsNotesFlyoutVisible = !IsNotesFlyoutVisible;
        }

        public ICommand SaveEditsCommand
        {
            get
            {
                if (_saveEditsCommand == null)
                {
                    _saveEditsCommand = new CommandStub();
                    _saveEditsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(saveEditsCommand_OnExecuting);
                }

                return _saveEditsCommand;
            }
        }

        /// <summary>
        /// Runs the whole save. The steps are ordered: sort, then race fields, then record rewrite,
        /// passings, entries, positions, points, event completion, outputs, reload and sync. The
        /// busy state is released only at the end.
        /// </summary>
        private void saveEditsCommand_OnExecuting(object parameter)
        {
            // Only a recalculated race asks for confirmation, because that path deletes and
            // rewrites all laps. Answering no returns before the waiting state is raised, so no
            // matching release is needed.
            if (_isRecalculated && !ScoringEngineGlobal.ShowYesNoWarningMessage("Save Edits", "This race has been recalculated.  Updated results, as well as all laps, will be saved and resynced.  Continue?"))
            {
                return;
            }

            // Paired with OnAvailableRequest near the end of the method, which clears the waiting
            // state once the save is finished.
            ScoringEngineGlobal.OnWaitingRequest();

            // The result rows are ordered by the current sorting type before anything is written.
            SortEditorRaceResultViewModelsBySortingType();

            // Save Race Sort Settings if nothing else is being saved
            if (!_isRecalculated)
            {
                // Without a recalculation only the official, sort and notes fields are stored, so
                // the race's timing settings stay untouched.
                SaveRaceSortSettings();
            }

            // Save race updates in DB
            if (_isRecalculated)
            {
                // A recalculation stores every race setting and rebuilds the split settings before
                // the per-entry records are cleared.
                SaveRaceUpdates();

                // delete all transponders, laps, sectors, pit stops and save them
                List<RaceTransponder> raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceTransponders(raceTransponders);

                List<RaceLap> raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceLaps(raceLaps);

                List<RaceSector> raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceSectors(raceSectors);

                List<RaceSegment> raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceSegments(raceSegments);

                List<RacePitStop> racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRacePitStops(racePitStops);

                List<RaceSpeedTrap> raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceSpeedTraps(raceSpeedTraps);

                List<RaceJokerLane> raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceJokerLanes(raceJokerLanes);

                List<RaceAdjustment> raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(_editorRaceEntryViewModels.Select(x => x.RaceEntryLID).ToList());
                ScoringEngineGlobal.DataManager.BulkDeleteRaceAdjustments(raceAdjustments);

                // Delete Race Timeline Entries
                List<RaceTimelineRecord> raceTimelineRecordsToDelete = ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(_selectedEditorRaceViewModel.Race.LID);
                ScoringEngineGlobal.DataManager.BulkDeleteRaceTimelineRecords(raceTimelineRecordsToDelete);

                // These can't be deleted because they can contain manual entries, add back
                using (ScoringEngineDbContext db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // Only HourClockAdjustment and Manual timeline records are written back.
                    // Records of any other type deleted above are not re-created in this loop.
                    foreach (EditorRaceTimelineRecordViewModel editorRaceTimelineRecordViewModel in _editorRaceTimelineRecordViewModels)
                    {
                        if (editorRaceTimelineRecordViewModel.TimelineRecordType == TimelineRecordType.HourClockAdjustment || editorRaceTimelineRecordViewModel.TimelineRecordType == TimelineRecordType.Manual)
                        {
                            // Each record is added through the shared context, and the single
                            // SaveChanges below commits the whole batch at once.
                            ScoringEngineGlobal.DataManager.CreateRaceTimelineRecord(_selectedEditorRaceViewModel.Race.LID, editorRaceTimelineRecordViewModel.FlagType, editorRaceTimelineRecordViewModel.LightType, editorRaceTimelineRecordViewModel.LaneNumber, editorRaceTimelineRecordViewModel.MicrosecondsUTC, db);
                        }
                    }
                        
                    db.SaveChanges();
                }
            }

            // Save the race
            TorteRex.ScoringEngine.ViewModel.Helpers.DecoderHelper.SavePassingRecordViewModelsToDatabase(_manualPassingRecordViewModelsTempBank);
            _manualPassingRecordViewModelsTempBank = new List<PassingRecordViewModel>();

            using (ScoringEngineDbContext db = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Save the race entires (laps etc.)
                foreach (EditorRaceEntryViewModel editorRaceEntryViewModel in _editorRaceEntryViewModels)
                {
                    // Passes the recalculation flag so each entry knows whether its timing records
                    // were cleared above.
                    editorRaceEntryViewModel.Save(db, _isRecalculated);
                }

                // One commit for every entry's changes, made after the loop so all entries are
                // written through the same context.
                db.SaveChanges();
            }

            // Update lap posiitons
            TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.UpdateRaceLapPositions(_selectedEditorRaceViewModel.Race.LID);

            // Update points
            TorteRex.ScoringEngine.ViewModel.Helpers.PointsHelper.UpdateRace(_selectedRound, _selectedEditorRaceViewModel.Race);

            // Sets the view model's displayed update time, separate from the timestamp stored on
            // the race.
            _selectedEditorRaceViewModel.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;

            // Update Event Check Is Complete
            TorteRex.ScoringEngine.ViewModel.Helpers.EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

            // Print
            if (ScoringEngineGlobal.IsRaceResultEditorAutoPrinting && StartType != StartType.Drag)
            {
                Print();
            }

            // Archive
            if (ScoringEngineGlobal.IsRaceResultEditorArchived && StartType != StartType.Drag)
            {
                Archive();
            }

            // SMS
            if (ScoringEngineGlobal.IsAutomaticSMSOnRaceEditSave)
            {
                SMSRaceResult();
            }

            // Reload race
            LoadSelectedRace();

            Sync();

            // Raises the race-edit change with the race LID after the reload.
            ScoringEngineGlobal.OnRaceEditChange(_selectedEditorRaceViewModel.Race.LID);

            // Clears the waiting state before the message box, so the message is not shown while
            // the view is still busy.
            ScoringEngineGlobal.OnAvailableRequest();

            ScoringEngineGlobal.ShowInformationMessage("Save Edits", "Race has been saved.");
        }

        public ICommand ReloadRaceCommand
        {
            get
            {
                if (_reloadRaceCommand == null)
                {
                    _reloadRaceCommand = new CommandStub();
                    _reloadRaceCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reloadRaceCommand_OnExecuting);
                }

                return _reloadRaceCommand;
            }
        }

        /// <summary>
        /// Runs the same LoadSelectedRace step the save performs at its end, without writing
        /// anything first.
        /// </summary>
        private void reloadRaceCommand_OnExecuting(object parameter)
        {
            LoadSelectedRace();
        }

        public ICommand PushResultCommand
        {
            get
            {
                if (_pushResultCommand == null)
                {
                    _pushResultCommand = new CommandStub();
                    _pushResultCommand.OnExecuting += new CommandStub.ExecutingEventHandler(pushResultCommand_OnExecuting);
                }

                return _pushResultCommand;
            }
        }

        /// <summary>
        /// The confirmation shows even when Sync returned early because no event, race or round was
        /// selected.
        /// </summary>
        private void pushResultCommand_OnExecuting(object parameter)
        {
            Sync();

            ScoringEngineGlobal.ShowInformationMessage("Push Result", "Race has been queued up to be pushed.");
        }

        public ICommand SMSResultsCommand
        {
            get
            {
                if (_smsResultsCommand == null)
                {
                    _smsResultsCommand = new CommandStub();
                    _smsResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(smsResultsCommand_OnExecuting);
                }

                return _smsResultsCommand;
            }
        }

        /// <summary>
        /// Sends the SMS on the calling thread inside the waiting and available requests. The
        /// automatic send after saving runs on a background task instead.
        /// </summary>
        private void smsResultsCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            if (StartType == StartType.Drag)
            {
                TorteRex.ScoringEngine.ViewModel.Helpers.SMSHelper.SendDragRaceResult(SelectedEditorRaceViewModel.Race.LID, null);
            }
            else
            {
                TorteRex.ScoringEngine.ViewModel.Helpers.SMSHelper.SendRaceResult(SelectedEditorRaceViewModel.Race.LID, null);
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        public ICommand OverrideWithEventClassSettingsCommand
        {
            get
            {
                if (_overrideWithEventClassSettingsCommand == null)
                {
                    _overrideWithEventClassSettingsCommand = new CommandStub();
                    _overrideWithEventClassSettingsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(overrideWithEventClassSettingsCommand_OnExecuting);
                }

                return _overrideWithEventClassSettingsCommand;
            }
        }

        /// <summary>
        /// Overwrites the editor's race settings with the current event class settings. Nothing is
        /// stored until edits are saved.
        /// </summary>
        private void overrideWithEventClassSettingsCommand_OnExecuting(object parameter)
        {
            LoadRaceSettingsWithCurrentEventClassSettings();
        }

        public ICommand AddSectorCommand
        {
            get
            {
                if (_addSectorCommand == null)
                {
                    _addSectorCommand = new CommandStub();
                    _addSectorCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addSectorCommand_OnExecuting);
                }

                return _addSectorCommand;
            }
        }

        /// <summary>
        /// The new sector number is one above the current highest. With sectors 1, 2 and 4 the new
        /// one is 5, and with none it is 1. Both minimum times start at 0.
        /// </summary>
        private void addSectorCommand_OnExecuting(object parameter)
        {
            long sectorNumber = 0;
            if (_editorRaceSplitSettingViewModels.Count > 0)
            {
                sectorNumber = _editorRaceSplitSettingViewModels.Max(x => x.SectorNumber);
            }
            EditorRaceSplitSettingViewModel newEditorRaceSplitSettingViewModel = new EditorRaceSplitSettingViewModel(this, (sectorNumber + 1), 0, 0);

            // The sector is added through the public EditorRaceSplitSettingViewModels property,
            // while the highest number above is read from the private field.
            EditorRaceSplitSettingViewModels.Add(newEditorRaceSplitSettingViewModel);
        }

        /// <summary>
        /// Built lazily like the other commands. Its handler is wired once on first access.
        /// </summary>
        public ICommand RemoveHighestSectorCommand
        {
            get
            {
                if (_removeHighestSectorCommand == null)
                {
                    _removeHighestSectorCommand = new CommandStub();
                    _removeHighestSectorCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeHighestSectorCommand_OnExecuting);
                }

                return _removeHighestSectorCommand;
            }
        }
    }
}
