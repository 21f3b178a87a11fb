/*
 * Finishes the selected race and produces its results. CompleteRace always notifies the decoder
 * manager first, then only if the selected race is not yet complete it: marks it complete,
 * finishes every live entry in one database context, assigns finishing positions, copies this view
 * model's race settings onto both the selection view model and the global selected race, and
 * persists the race. It then updates round, event and points data and, depending on global flags,
 * prints, archives, prints a receipt, sends SMS and queues cloud uploads. The print methods build
 * report data on the calling thread and hand rendering to background work. Any exception in
 * CompleteRace is logged and not rethrown.
 */
using TorteRex.Alvedor.Broadcasting;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq.Expressions;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Ends the race at endMicrosecondsUTC, or at the current UTC time in microseconds when it
        /// is null.
        /// </summary>
        private void CompleteRace(long? endMicrosecondsUTC)
        {
            // One try block covers the whole sequence, so a failure at any step skips every later
            // step. Whatever was already changed stays changed, including IsComplete, so a second
            // call will not rerun the skipped work.
            try
            {
                // This sits outside the IsComplete guard, so the decoder manager is told the race
                // is complete on every call, even a repeated one.
                ScoringEngineGlobal.DecoderManager.CompleteRace();
                // The guard makes the rest of the method run at most once per race; a repeated
                // call only repeats the decoder notification above.
                if (!_currentRaceSelectionRaceViewModel.IsComplete)
                {
                    // The flag is set on the selection view model and on the global selected race
                    // so the two stay in step; it is set first so that re-entry is blocked by the
                    // guard above.
                    _currentRaceSelectionRaceViewModel.IsComplete = true;
                    ScoringEngineGlobal.SelectedRace.IsComplete = true;
                    // The announcement only happens when the global option is on, and it is queued
                    // with other speech rather than spoken at once.
                    if (ScoringEngineGlobal.IsRaceCompleteAnnounced)
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("The race is completed");
                    // Decoder records are saved before the per-entry finishing pass below opens
                    // its own context.
                    DecoderHelper.SaveRecordsToDatabase();
                    // One context is shared by every entry's RaceFinish, so all their changes are
                    // committed by a single SaveChanges; the using block disposes the context even
                    // if saving throws.
                    using (ScoringEngineDbContext ctx = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        // ToArray iterates a snapshot, so changes to the live collection during
                        // the loop cannot break the enumeration.
                        foreach (RaceEntryLiveViewModel REVM in _raceEntryLiveViewModels.ToArray())
                            REVM.RaceFinish(ctx);
                        // Lets the UI catch up after the finishing pass and before the save, which
                        // may take a while for a large field.
                        AllowUIToUpdate();
                        // If this save throws, the catch below logs it and the race stays marked
                        // complete with nothing after this point done.
                        ctx.SaveChanges();
                    }
                    // Finishing positions are assigned only after the finish data is saved, and
                    // lap positions are recalculated from the stored race after that.
                    SortAndAssignRaceEntryLiveViewModelFinishingPositions(true);
                    AllowUIToUpdate();
                    RaceHelper.UpdateRaceLapPositions(_currentRaceSelectionRaceViewModel.RaceLID);
                    // Split, sector and segment counts come from the decoder manager, not from
                    // this view model.
                    _currentRaceSelectionRaceViewModel.SplitCount = ScoringEngineGlobal.DecoderManager.SplitCount;
                    ScoringEngineGlobal.SelectedRace.SplitCount = ScoringEngineGlobal.DecoderManager.SplitCount;
                    _currentRaceSelectionRaceViewModel.SectorCount = ScoringEngineGlobal.DecoderManager.SectorCount;
                    ScoringEngineGlobal.SelectedRace.SectorCount = ScoringEngineGlobal.DecoderManager.SectorCount;
                    _currentRaceSelectionRaceViewModel.SegmentCount = ScoringEngineGlobal.DecoderManager.SegmentCount;
                    ScoringEngineGlobal.SelectedRace.SegmentCount = ScoringEngineGlobal.DecoderManager.SegmentCount;
                    // From here to LengthLaps each setting is copied in pairs from this view model
                    // to the selection view model and to the global selected race; a new race
                    // setting needs both lines added here or the two copies will differ.
                    _currentRaceSelectionRaceViewModel.LapMode = LapMode;
                    ScoringEngineGlobal.SelectedRace.LapMode = LapMode;
                    _currentRaceSelectionRaceViewModel.MinimumLapTimeSeconds = MinimumLapTimeSeconds;
                    ScoringEngineGlobal.SelectedRace.MinimumLapTimeSeconds = MinimumLapTimeSeconds;
                    _currentRaceSelectionRaceViewModel.MaximumLapTimeSeconds = MaximumLapTimeSeconds;
                    ScoringEngineGlobal.SelectedRace.MaximumLapTimeSeconds = MaximumLapTimeSeconds;
                    _currentRaceSelectionRaceViewModel.HeadsUpFirstLapType = HeadsUpFirstLapType;
                    ScoringEngineGlobal.SelectedRace.HeadsUpFirstLapType = HeadsUpFirstLapType;
                    _currentRaceSelectionRaceViewModel.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
                    ScoringEngineGlobal.SelectedRace.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
                    _currentRaceSelectionRaceViewModel.IsHeadsUpHoleShotTimeCalculated = IsHeadsUpHoleShotTimeCalculated;
                    ScoringEngineGlobal.SelectedRace.IsHeadsUpHoleShotTimeCalculated = IsHeadsUpHoleShotTimeCalculated;
                    _currentRaceSelectionRaceViewModel.IsClockPausedUnderCaution = IsClockPausedUnderCaution;
                    ScoringEngineGlobal.SelectedRace.IsClockPausedUnderCaution = IsClockPausedUnderCaution;
                    _currentRaceSelectionRaceViewModel.IsPassingAllowedDuringYellowFlag = IsPassingAllowedDuringYellowFlag;
                    ScoringEngineGlobal.SelectedRace.IsPassingAllowedDuringYellowFlag = IsPassingAllowedDuringYellowFlag;
                    _currentRaceSelectionRaceViewModel.IsPassingAllowedDuringRedFlag = IsPassingAllowedDuringRedFlag;
                    ScoringEngineGlobal.SelectedRace.IsPassingAllowedDuringRedFlag = IsPassingAllowedDuringRedFlag;
                    _currentRaceSelectionRaceViewModel.IsStaggeredStartFirstLapAllowedInStatistics = IsStaggeredStartFirstLapAllowedInStatistics;
                    ScoringEngineGlobal.SelectedRace.IsStaggeredStartFirstLapAllowedInStatistics = IsStaggeredStartFirstLapAllowedInStatistics;
                    _currentRaceSelectionRaceViewModel.IsHeadsUpFirstLapAllowedInStatistics = IsHeadsUpFirstLapAllowedInStatistics;
                    ScoringEngineGlobal.SelectedRace.IsHeadsUpFirstLapAllowedInStatistics = IsHeadsUpFirstLapAllowedInStatistics;
                    _currentRaceSelectionRaceViewModel.IsCautionLapsAllowedInStatistics = IsCautionLapsAllowedInStatistics;
                    ScoringEngineGlobal.SelectedRace.IsCautionLapsAllowedInStatistics = IsCautionLapsAllowedInStatistics;
                    _currentRaceSelectionRaceViewModel.IsAutoCompleteEnabled = IsAutoCompleteEnabled;
                    ScoringEngineGlobal.SelectedRace.IsAutoCompleteEnabled = IsAutoCompleteEnabled;
                    _currentRaceSelectionRaceViewModel.IsAutoIsDidNotStart = IsAutoIsDidNotStart;
                    ScoringEngineGlobal.SelectedRace.IsAutoIsDidNotStart = IsAutoIsDidNotStart;
                    _currentRaceSelectionRaceViewModel.IsAutoIsDidNotFinish = IsAutoIsDidNotFinish;
                    ScoringEngineGlobal.SelectedRace.IsAutoIsDidNotFinish = IsAutoIsDidNotFinish;
                    _currentRaceSelectionRaceViewModel.IsLapLimit = IsLapLimit;
                    ScoringEngineGlobal.SelectedRace.IsLapLimit = IsLapLimit;
                    _currentRaceSelectionRaceViewModel.LapLimitCount = LapLimitCount;
                    ScoringEngineGlobal.SelectedRace.LapLimitCount = LapLimitCount;
                    _currentRaceSelectionRaceViewModel.IsAllowLapsAfterTimeExpires = IsAllowLapsAfterTimeExpires;
                    ScoringEngineGlobal.SelectedRace.IsAllowLapsAfterTimeExpires = IsAllowLapsAfterTimeExpires;
                    _currentRaceSelectionRaceViewModel.AllowLapsAfterTimeExpiresCount = AllowLapsAfterTimeExpiresCount;
                    ScoringEngineGlobal.SelectedRace.AllowLapsAfterTimeExpiresCount = AllowLapsAfterTimeExpiresCount;
                    _currentRaceSelectionRaceViewModel.IsFinalLapAfterLeaderFinishes = IsFinalLapAfterLeaderFinishes;
                    ScoringEngineGlobal.SelectedRace.IsFinalLapAfterLeaderFinishes = IsFinalLapAfterLeaderFinishes;
                    _currentRaceSelectionRaceViewModel.SplitEnforcementType = SplitEnforcementType;
                    ScoringEngineGlobal.SelectedRace.SplitEnforcementType = SplitEnforcementType;
                    _currentRaceSelectionRaceViewModel.IsOnlyCountSectorsAfterHoleshot = IsOnlyCountSectorsAfterHoleshot;
                    ScoringEngineGlobal.SelectedRace.IsOnlyCountSectorsAfterHoleshot = IsOnlyCountSectorsAfterHoleshot;
                    _currentRaceSelectionRaceViewModel.IsJokerLaneCountedImmediately = IsJokerLaneCountedImmediately;
                    ScoringEngineGlobal.SelectedRace.IsJokerLaneCountedImmediately = IsJokerLaneCountedImmediately;
                    _currentRaceSelectionRaceViewModel.JokerLaneMaximumCountsPerLap = JokerLaneMaximumCountsPerLap;
                    ScoringEngineGlobal.SelectedRace.JokerLaneMaximumCountsPerLap = JokerLaneMaximumCountsPerLap;
                    _currentRaceSelectionRaceViewModel.JokerLaneMinimumLapTimeSeconds = JokerLaneMinimumLapTimeSeconds;
                    ScoringEngineGlobal.SelectedRace.JokerLaneMinimumLapTimeSeconds = JokerLaneMinimumLapTimeSeconds;
                    _currentRaceSelectionRaceViewModel.IsInvalidAfterJokerLane = IsInvalidAfterJokerLane;
                    ScoringEngineGlobal.SelectedRace.IsInvalidAfterJokerLane = IsInvalidAfterJokerLane;
                    _currentRaceSelectionRaceViewModel.InvalidAfterJokerLaneCount = InvalidAfterJokerLaneCount;
                    ScoringEngineGlobal.SelectedRace.InvalidAfterJokerLaneCount = InvalidAfterJokerLaneCount;
                    _currentRaceSelectionRaceViewModel.AllowJokerLaneLapAsFastestLap = AllowJokerLaneLapAsFastestLap;
                    ScoringEngineGlobal.SelectedRace.AllowJokerLaneLapAsFastestLap = AllowJokerLaneLapAsFastestLap;
                    _currentRaceSelectionRaceViewModel.PitLaneMinimumTimeSeconds = PitLaneMinimumTimeSeconds;
                    ScoringEngineGlobal.SelectedRace.PitLaneMinimumTimeSeconds = PitLaneMinimumTimeSeconds;
                    _currentRaceSelectionRaceViewModel.PitLaneFinishLineTimeoutSeconds = PitLaneFinishLineTimeoutSeconds;
                    ScoringEngineGlobal.SelectedRace.PitLaneFinishLineTimeoutSeconds = PitLaneFinishLineTimeoutSeconds;
                    _currentRaceSelectionRaceViewModel.IsSpeedTrapMaximumEnabled = IsSpeedTrapMaximumEnabled;
                    ScoringEngineGlobal.SelectedRace.IsSpeedTrapMaximumEnabled = IsSpeedTrapMaximumEnabled;
                    _currentRaceSelectionRaceViewModel.SpeedTrapMaximumSpeedKPH = SpeedTrapMaximumSpeedKPH;
                    ScoringEngineGlobal.SelectedRace.SpeedTrapMaximumSpeedKPH = SpeedTrapMaximumSpeedKPH;
                    _currentRaceSelectionRaceViewModel.IsGPSSpeedDisqualifyEnabled = IsGPSSpeedDisqualifyEnabled;
                    ScoringEngineGlobal.SelectedRace.IsGPSSpeedDisqualifyEnabled = IsGPSSpeedDisqualifyEnabled;
                    _currentRaceSelectionRaceViewModel.GPSSpeedDisqualifyKPH = GPSSpeedDisqualifyKPH;
                    ScoringEngineGlobal.SelectedRace.GPSSpeedDisqualifyKPH = GPSSpeedDisqualifyKPH;
                    _currentRaceSelectionRaceViewModel.RaceClassSortingType = RaceClassSortingType;
                    ScoringEngineGlobal.SelectedRace.RaceClassSortingType = RaceClassSortingType;
                    _currentRaceSelectionRaceViewModel.IsUsingFinishRaceClassSorting = IsUsingFinishRaceClassSorting;
                    ScoringEngineGlobal.SelectedRace.IsUsingFinishRaceClassSorting = IsUsingFinishRaceClassSorting;
                    _currentRaceSelectionRaceViewModel.FinishRaceClassSortingType = FinishRaceClassSortingType;
                    ScoringEngineGlobal.SelectedRace.FinishRaceClassSortingType = FinishRaceClassSortingType;
                    _currentRaceSelectionRaceViewModel.SortingType = SortingType;
                    ScoringEngineGlobal.SelectedRace.SortingType = SortingType;
                    _currentRaceSelectionRaceViewModel.IsUsingFinishSorting = IsUsingFinishSorting;
                    ScoringEngineGlobal.SelectedRace.IsUsingFinishSorting = IsUsingFinishSorting;
                    _currentRaceSelectionRaceViewModel.FinishSortingType = FinishSortingType;
                    ScoringEngineGlobal.SelectedRace.FinishSortingType = FinishSortingType;
                    _currentRaceSelectionRaceViewModel.StartType = StartType;
                    ScoringEngineGlobal.SelectedRace.StartType = StartType;
                    _currentRaceSelectionRaceViewModel.IsForcedStart = IsForcedStart;
                    ScoringEngineGlobal.SelectedRace.IsForcedStart = IsForcedStart;
                    _currentRaceSelectionRaceViewModel.LengthType = LengthType;
                    ScoringEngineGlobal.SelectedRace.LengthType = LengthType;
                    _currentRaceSelectionRaceViewModel.IsMultipleTranspondersAllowed = IsMultipleTranspondersAllowed;
                    ScoringEngineGlobal.SelectedRace.IsMultipleTranspondersAllowed = IsMultipleTranspondersAllowed;
                    _currentRaceSelectionRaceViewModel.LengthSeconds = LengthSeconds;
                    ScoringEngineGlobal.SelectedRace.LengthSeconds = LengthSeconds;
                    _currentRaceSelectionRaceViewModel.LengthLaps = LengthLaps;
                    ScoringEngineGlobal.SelectedRace.LengthLaps = LengthLaps;
                    // These three values go the other way: they are read from the selection view
                    // model and copied only to the global selected race.
                    ScoringEngineGlobal.SelectedRace.IsStartPreTriggered = _currentRaceSelectionRaceViewModel.IsStartPreTriggered;
                    ScoringEngineGlobal.SelectedRace.StartMicrosecondsUTC = _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC;
                    ScoringEngineGlobal.SelectedRace.CautionMicroseconds = _currentRaceSelectionRaceViewModel.CautionMicroseconds;
                    // With endMicrosecondsUTC null the current time is used; with a value, that
                    // value is kept. The global race then reads the stored value back, so both
                    // hold the same end time.
                    _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC = endMicrosecondsUTC ?? TimeHelper.MicrosecondsUTCNow;
                    ScoringEngineGlobal.SelectedRace.EndMicrosecondsUTC = _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC;
                    // DateTime.UtcNow is read once and copied, so both objects record exactly the
                    // same update time.
                    _currentRaceSelectionRaceViewModel.ResultsLastUpdatedDateTimeUTC = DateTime.UtcNow;
                    ScoringEngineGlobal.SelectedRace.ResultsLastUpdatedDateTimeUTC = _currentRaceSelectionRaceViewModel.ResultsLastUpdatedDateTimeUTC;
                    // The field's split settings are assigned here, before the race is persisted;
                    // the same collection is assigned again through the
                    // RaceSplitSettingLiveViewModels property further down.
                    _currentRaceSelectionRaceViewModel.RaceSplitSettingLiveViewModels = _raceSplitSettingLiveViewModels;
                    // The race is reloaded from the data manager to get its stored order and class
                    // order numbers, which are copied into the selection view model before the
                    // update.
                    Race race = ScoringEngineGlobal.DataManager.GetRace(_currentRaceSelectionRaceViewModel.RaceLID);
                    _currentRaceSelectionRaceViewModel.RaceOrderNumber = race.OrderNumber;
                    _currentRaceSelectionRaceViewModel.RaceClassOrderNumber = race.RaceClassOrderNumber;
                    _currentRaceSelectionRaceViewModel.RaceClassTotalNumber = race.RaceClassTotalNumber;
                    // Persists the selection view model's Race after all settings, times and order
                    // numbers above have been copied onto it.
                    ScoringEngineGlobal.DataManager.UpdateRace(_currentRaceSelectionRaceViewModel.Race);
                    // When the event is set to make results official automatically, this view
                    // model's IsOfficial is set and the event's automatic signature is used as the
                    // official signature.
                    if (ScoringEngineGlobal.SelectedEvent.IsAutoIsOfficial)
                    {
                        IsOfficial = true;
                        OfficialSignature = ScoringEngineGlobal.SelectedEvent.IsAutoOfficialSignature;
                    }
                    _currentRaceSelectionRaceViewModel.RaceSplitSettingLiveViewModels = RaceSplitSettingLiveViewModels;
                    // One split setting record is created per live split setting, carrying its
                    // sector number and both minimum lap-to-sector times; an empty collection
                    // creates none.
                    foreach (RaceSplitSettingLiveViewModel RSSLVM in _raceSplitSettingLiveViewModels)
                        ScoringEngineGlobal.DataManager.CreateRaceSplitSetting(_currentRaceSelectionRaceViewModel.RaceLID, RSSLVM.SectorNumber, RSSLVM.FirstLapMinimumLapToSectorTimeSeconds, RSSLVM.MinimumLapToSectorTimeSeconds);
                    // Round completion is checked after this race is stored as complete, and the
                    // event completion result is written back onto the global selected event.
                    RoundHelper.UpdateRoundCheckIsComplete(_currentRound.LID);
                    ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);
                    // Points are recalculated for the race in the database first, then each entry
                    // reloads its points from those records, again over a snapshot of the
                    // collection.
                    PointsHelper.UpdateRace(_currentRaceSelectionRaceViewModel.RaceLID);
                    foreach (var REVM in _raceEntryLiveViewModels.ToArray())
                        REVM.RefreshPointsFromDatabaseRecords();
                    // Output steps: the normal print and archive run only for non-drag-race
                    // starts, the receipt only for drag races, and SMS for any start type. Print
                    // and archive return after scheduling background work, so completion does not
                    // wait for them.
                    if (ScoringEngineGlobal.IsRaceResultAutoPrinting && StartType != StartType.Dragrace)
                        PrintRaceResult();
                    if (ScoringEngineGlobal.IsRaceResultArchived && StartType != StartType.Dragrace)
                        ArchiveRaceResult();
                    if (ScoringEngineGlobal.IsReceiptRaceResultAutoPrinting && StartType == StartType.Dragrace)
                        PrintReceiptRaceResult();
                    if (ScoringEngineGlobal.IsAutomaticSMSOnRaceFinish)
                        SMSRaceResult();
                    // The race result is queued for the cloud every time. The multi-main result is
                    // queued only when there is more than one main and a main letter is set.
                    CloudHelper.QueueRaceResult(_currentRaceSelectionRaceViewModel.RaceLID);
                    if (_currentRaceSelectionRaceViewModel.MultiMainCount > 1 && _currentRaceSelectionRaceViewModel.MainLetter != null)
                        CloudHelper.QueueMultiMainResult(_currentRaceSelectionRaceViewModel.RaceLID);
                    // The qualifying check uses this view model's current round, but the queued
                    // list uses the global selected round's LID.
                    if (_currentRound.Type == RoundType.Qualifying)
                        CloudHelper.QueueTopQualifyingList(ScoringEngineGlobal.SelectedRound.LID);
                    // Estimated position data for the event and the series is reloaded now that
                    // points have changed.
                    LoadEventEstimatedPositionData();
                    LoadSeriesEventEstimatedPositionData();
                    // Either RaceServerRaceControl edition switches to the drag race view, and
                    // every other edition switches to the live race view; the two flags are always
                    // opposite. Both bump-up views are cleared in every edition.
                    IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.RaceServerRaceControl && ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.RaceServerRaceControlDoNotUse;
                    IsBumpUpsView = false;
                    IsLadderMainBumpUpsView = false;
                    IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.RaceServerRaceControl || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.RaceServerRaceControlDoNotUse;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and sent but not rethrown, so the caller gets no signal
                // that completion failed partway.
                Logger.LogAndSend("CompleteRace Error", ex.ToString(), "ErrorLog.txt");
            }
        }
        #region Print
        /// <summary>
        /// The report data is built on the calling thread from the global result options; only the
        /// printing runs on the STA thread task, and both printers print that same report data.
        /// </summary>
        private void PrintRaceResult()
        {
            ReportData reportData = ReportHelper.GetRaceResultReportData(CurrentRaceSelectionRaceViewModel.RaceLID, ScoringEngineGlobal.IsRaceResultSplitPerClass, ScoringEngineGlobal.RaceResultColumn1StatisticType,
                 ScoringEngineGlobal.RaceResultColumn2StatisticType, ScoringEngineGlobal.RaceResultColumn3StatisticType, ScoringEngineGlobal.RaceResultColumn4StatisticType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations,
                ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults, ScoringEngineGlobal.IsTQListInRaceResults, ScoringEngineGlobal.IsLapsInRaceResults, ScoringEngineGlobal.IsSectorsInRaceResults, ScoringEngineGlobal.TQListInRaceResultsCount, ScoringEngineGlobal.IsTQIndicatorVisible, ScoringEngineGlobal.IsHSIndicatorVisible);
            ThreadHelper.StartSTAThreadTask(() =>
            {
                // Printing runs only on Windows 7 (version 6.1) or later; on anything else the
                // task does nothing and raises no error.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    // The primary printer always prints, using its configured page size and copy
                    // count, with the copy count cast to short for the reporting call.
                    RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.PrimaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), (short)ScoringEngineGlobal.PrimaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                    // The secondary printer prints only when one is configured and its copy count
                    // is above zero.
                    if (ScoringEngineGlobal.SecondaryPrinter != null && ScoringEngineGlobal.SecondaryPrinterNumberOfCopies > 0)
                        RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.SecondaryPrinter, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.SecondaryPrinterPageSize), (short)ScoringEngineGlobal.SecondaryPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
                }
            });
        }
        /// <summary>
        /// The report data is built with exactly the same arguments as for printing. The exports
        /// then run on a thread pool task, not an STA thread.
        /// </summary>
        private void ArchiveRaceResult()
        {
            ReportData reportData = ReportHelper.GetRaceResultReportData(CurrentRaceSelectionRaceViewModel.RaceLID, ScoringEngineGlobal.IsRaceResultSplitPerClass, ScoringEngineGlobal.RaceResultColumn1StatisticType,
                 ScoringEngineGlobal.RaceResultColumn2StatisticType, ScoringEngineGlobal.RaceResultColumn3StatisticType, ScoringEngineGlobal.RaceResultColumn4StatisticType, ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations,
                ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults, ScoringEngineGlobal.IsTQListInRaceResults, ScoringEngineGlobal.IsLapsInRaceResults, ScoringEngineGlobal.IsSectorsInRaceResults, ScoringEngineGlobal.TQListInRaceResultsCount, ScoringEngineGlobal.IsTQIndicatorVisible, ScoringEngineGlobal.IsHSIndicatorVisible);
            Task.Run(() =>
            {
                // As with printing, no file is written unless the system is Windows 7 or later.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                {
                    // Each format has its own flag and folder, and each folder is combined with
                    // the selected event through AddEventFolder. Every export uses the primary
                    // printer's page size and the report's own export file name, so enabled
                    // formats differ only in type and folder.
                    if (ScoringEngineGlobal.IsPDFCreated)
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PDF, ReportHelper.AddEventFolder(ScoringEngineGlobal.PDFFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    if (ScoringEngineGlobal.IsPNGCreated)
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.PNG, ReportHelper.AddEventFolder(ScoringEngineGlobal.PNGFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    if (ScoringEngineGlobal.IsWordCreated)
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Word, ReportHelper.AddEventFolder(ScoringEngineGlobal.WordFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                    if (ScoringEngineGlobal.IsExcelCreated)
                        RdlcReportingManager.ExportReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize), ExportType.Excel, ReportHelper.AddEventFolder(ScoringEngineGlobal.ExcelFolder, ScoringEngineGlobal.SelectedEvent), reportData.ExportFileName);
                }
            });
        }
        /// <summary>
        /// Drag race receipt: builds drag race report data using the configured first-row display
        /// type, then prints on an STA thread task like the main result.
        /// </summary>
        private void PrintReceiptRaceResult()
        {
            ReportData reportData = ReportHelper.GetDragRaceResultReportData(CurrentRaceSelectionRaceViewModel.RaceLID, ScoringEngineGlobal.DragRaceResultFirstRowDisplayType);
            ThreadHelper.StartSTAThreadTask(() =>
            {
                // The page size is always the three-inch receipt size, whatever page sizes are
                // configured for the other printers; the copy count comes from the receipt printer
                // setting.
                if (OperatingSystem.IsWindowsVersionAtLeast(6, 1))
                    RdlcReportingManager.PrintReport(reportData, ScoringEngineGlobal.ReceiptPrinter, Reporting.Objects.Enums.PageSize.ThreeInchReceipt, (short)ScoringEngineGlobal.ReceiptPrinterNumberOfCopies, ScoringEngineGlobal.IsUsingMinimumInk);
            });
        }
        #endregion
    }
}
