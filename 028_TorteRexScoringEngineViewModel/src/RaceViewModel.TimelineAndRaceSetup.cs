/*
 * Loads a selected race into the race screen and resets the race controls to match it. The
 * timeline is rebuilt from three sources: stored flag and light records, entries for the race
 * start and finish times, and, if requested, decoder passings matched against the race entries.
 * LoadSettingsClearUnknownTransponders sets the controls for one of three cases: no race loaded, a
 * completed race, or a race not yet run. It then refreshes the flyouts, the announcements and the
 * device-center broadcasts. The methods share _currentRaceSelectionRaceViewModel, _currentRound
 * and _eventRaceClassSetting. _eventRaceClassSetting must be loaded before
 * LoadEventRaceClassMainSetting or LoadRaceSplitSettingLiveViewModels reads it. The next-race
 * checks find the next race by its position in _raceSelectionRaceViewModels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Windows;
using TorteRex.Decoder.Manager;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using SoftwareEdition = TorteRex.ScoringEngine.Model.Enums.SoftwareEdition;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel;

#nullable enable
public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    /// <summary>
    /// Rebuilds RaceTimelineRecordLiveViewModels for the current race and then refreshes the
    /// filtered view. Entries are added in source order (stored records, then start, finish and
    /// passings) and are not sorted here. Lap-change markers go through
    /// AddRaceTimelineRecordLiveViewModel, while the other entries are added to the collection
    /// directly.
    /// </summary>
    private void LoadRaceTimelineRecordLiveViewModels(bool loadPassingRecords)
    {
        // The collection and the announcements are cleared before the null check. With no race
        // selected, the timeline is left empty rather than showing the previous race.
        RaceTimelineRecordLiveViewModels.Clear();

        ClearRaceAnnouncements();

        if (_currentRaceSelectionRaceViewModel?.Race is null)
        {
            return;
        }

        foreach (RaceTimelineRecord raceTimelineRecord in ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLID(_currentRaceSelectionRaceViewModel.Race.LID))
        {
            // One stored record can produce two timeline entries: a flag entry when FlagType is
            // set, and a light entry when both LightType and LaneNumber are set.
            if (raceTimelineRecord.FlagType.HasValue)
            {
                RaceTimelineRecordLiveViewModel flagRaceTimelineRecordLiveViewModel = new(raceTimelineRecord, this, raceTimelineRecord.FlagType.Value, raceTimelineRecord.MicrosecondsUTC);
                RaceTimelineRecordLiveViewModels.Add(flagRaceTimelineRecordLiveViewModel);
            }

            // A light record without a lane number is skipped, because the light entry needs the
            // lane.
            if (raceTimelineRecord.LightType.HasValue && raceTimelineRecord.LaneNumber.HasValue)
            {
                RaceTimelineRecordLiveViewModel lightRaceTimelineRecordLiveViewModel = new(raceTimelineRecord, this, raceTimelineRecord.LightType.Value, raceTimelineRecord.LaneNumber.Value, raceTimelineRecord.MicrosecondsUTC);
                RaceTimelineRecordLiveViewModels.Add(lightRaceTimelineRecordLiveViewModel);
            }
        }

        // The start and finish entries are built from the selection view model's timestamps, not
        // from stored timeline records. Their driver, colour and transponder fields are all null,
        // and they are labelled with fixed text.
        if (_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.HasValue)
        {
            RaceTimelineRecordLiveViewModel raceStartRaceTimelineRecordLiveViewModel = new(this,
                                                                    TimelineRecordType.RaceStart,
                                                                    _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value,
                                                                    true,
                                                                    true,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    false,
                                                                    "Race Start",
                                                                    decoderOrderNumber: null,
                                                                    sectorOrderNumberAfter: null);
            RaceTimelineRecordLiveViewModels.Add(raceStartRaceTimelineRecordLiveViewModel);
        }

        if (_currentRaceSelectionRaceViewModel.EndMicrosecondsUTC.HasValue)
        {
            RaceTimelineRecordLiveViewModel raceFinishRaceTimelineRecordLiveViewModel = new(this,
                                                                            TimelineRecordType.RaceFinish,
                                                                            _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC.Value,
                                                                            true,
                                                                            true,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            null,
                                                                            false,
                                                                            "Race Finish",
                                                                            decoderOrderNumber: null,
                                                                            sectorOrderNumberAfter: null);
            RaceTimelineRecordLiveViewModels.Add(raceFinishRaceTimelineRecordLiveViewModel);
        }

        // Passings are loaded only when the Race has both a start and an end time, so a race
        // without an end time gets no passing entries. The records in that time range are first
        // filtered through the decoder manager and then converted to view models.
        if (loadPassingRecords)
        {
            if (_currentRaceSelectionRaceViewModel?.Race.StartMicrosecondsUTC is not null &&
                _currentRaceSelectionRaceViewModel?.Race.EndMicrosecondsUTC is not null)
            {
                foreach (PassingRecordViewModel passingRecordViewModel in TimingEngineHelper.ConvertPassingRecordsToPassingRecordViewModels(DecoderHelper.GetDecoderManagerFilteredPassingRecords(ScoringEngineGlobal.DataManager.GetPassingRecordsWithinMicrosecondsUTCRange(_currentRaceSelectionRaceViewModel.Race.StartMicrosecondsUTC.Value, _currentRaceSelectionRaceViewModel.Race.EndMicrosecondsUTC.Value))))
                {
                    bool foundDriver = false;

                    // The passing is attributed to the first entry that IsPassingRecordMatch
                    // accepts. The break below stops the search there, so a passing can never be
                    // credited to two entries.
                    foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels)
                    {
                        if (TimingEngineManager.IsPassingRecordMatch(raceEntryLiveViewModel, passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber))
                        {
                            foundDriver = true;

                            // Finds the number of the latest valid lap at or before the passing
                            // time. Example: valid laps 1 and 2 at 10 s and 20 s give 2 for a
                            // passing at 20 s, because the comparison is <=. A passing at 15 s
                            // gives 1, and a passing before any valid lap gives 0.
                            long completedLapNumber = raceEntryLiveViewModel.RaceLapViewModels.Where(x => x.MicrosecondsUTC <= passingRecordViewModel.MicrosecondsUTC && x.IsValid).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault()?.LapNumber ?? 0;

                            // start of lap
                            if (PlanTypeHelper.IsRaceTimelineLapChangeShown() && !RaceTimelineRecordLiveViewModels.Where(x => x.CompletedLapsAfter == completedLapNumber).Any())
                            {
                                // A lap-change marker is added only when no existing record has
                                // CompletedLapsAfter equal to this count. The passing entry below
                                // stores this count, so later passings at the same count, from any
                                // driver, add no second marker. The marker is labelled with the
                                // next lap, for example 3 after 2 completed laps. It is
                                // timestamped one microsecond before the passing that revealed it.
                                // No marker is added before the first completed lap.
                                if (completedLapNumber != 0)
                                {
                                    RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new(this, completedLapNumber + 1, passingRecordViewModel.MicrosecondsUTC - 1);
                                    AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);
                                }
                            }

                            // The matched passing entry carries the entry's number, colours,
                            // driver name and class, plus completedLapsAfter, which the marker
                            // check above relies on.
                            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel1 = new(this,
                                                                       TimelineHelper.ConvertLapTypeToTimelineRecordType(passingRecordViewModel.Type),
                                                                       passingRecordViewModel.MicrosecondsUTC,
                                                                       passingRecordViewModel.IsStartTrigger,
                                                                       passingRecordViewModel.IsLapCounter,
                                                                       raceEntryLiveViewModel.Number,
                                                                       raceEntryLiveViewModel.PrimaryColor,
                                                                       raceEntryLiveViewModel.SecondaryColor,
                                                                       passingRecordViewModel.ManualNumber,
                                                                       passingRecordViewModel.TransponderType,
                                                                       passingRecordViewModel.TransponderNumber,
                                                                       passingRecordViewModel.CarID,
                                                                       passingRecordViewModel.VideoFrequency,
                                                                       passingRecordViewModel.LaneNumber,
                                                                       true,
                                                                       raceEntryLiveViewModel.DriverName,
                                                                       raceEntryLiveViewModel.RaceClassColor,
                                                                       raceEntryLiveViewModel.RaceClassName,
                                                                       decoderOrderNumber: passingRecordViewModel.DecoderOrderNumber,
                                                                       sectorOrderNumberAfter: passingRecordViewModel.SectorOrderNumberAfter,
                                                                       completedLapsAfter: completedLapNumber);
                            RaceTimelineRecordLiveViewModels.Add(raceTimelineRecordLiveViewModel1);
                            break;
                        }
                    }

                    // Passings that match no entry are still shown. They get "?" as the number,
                    // fixed black and white colours, and the transponder number as the name text,
                    // which is null when the passing has no transponder.
                    if (!foundDriver)
                    {
                        RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new(this,
                                                                   TimelineHelper.ConvertLapTypeToTimelineRecordType(passingRecordViewModel.Type),
                                                                   passingRecordViewModel.MicrosecondsUTC,
                                                                   passingRecordViewModel.IsStartTrigger,
                                                                   passingRecordViewModel.IsLapCounter,
                                                                   "?",
                                                                   "#000000",
                                                                   "#FFFFFF",
                                                                   passingRecordViewModel.ManualNumber,
                                                                   passingRecordViewModel.TransponderType,
                                                                   passingRecordViewModel.TransponderNumber,
                                                                   passingRecordViewModel.CarID,
                                                                   passingRecordViewModel.VideoFrequency,
                                                                   passingRecordViewModel.LaneNumber,
                                                                   false,
                                                                   passingRecordViewModel.TransponderNumber?.ToString(),
                                                                   decoderOrderNumber: passingRecordViewModel.DecoderOrderNumber,
                                                                   sectorOrderNumberAfter: passingRecordViewModel.SectorOrderNumberAfter);
                        RaceTimelineRecordLiveViewModels.Add(raceTimelineRecordLiveViewModel);
                    }
                }
            }
        }

        // TotalCautionMicroseconds is notified again because the rebuilt flag entries may change
        // it.
        RefreshFilteredRaceTimelineRecordLiveViewModels();

        NotifyPropertyChanged(nameof(TotalCautionMicroseconds));
    }

    /// <summary>
    /// Returns the race whose OrderNumber is one greater than the current race's. This assumes
    /// order numbers run from 1 to Count. Example: with 5 races and the current race at order 3, it
    /// looks for order 4. At order 5, or with only one race, it returns null without searching.
    /// </summary>
    private RaceSelectionRaceViewModel? GetNextRaceSelectionRaceViewModel()
    {
        if (_raceSelectionRaceViewModels.Count > 1 &&
            _currentRaceSelectionRaceViewModel?.RaceOrderNumber != _raceSelectionRaceViewModels.Count)
        {
            return _raceSelectionRaceViewModels.Where(x => x.Race.OrderNumber == _currentRaceSelectionRaceViewModel.RaceOrderNumber + 1).FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Sets every control and view flag for the current selection, in one of three cases: no race,
    /// a completed race, or a race still to run. Each case sets _raceState and updates the flag
    /// display. The shared tail then reloads the estimated-position data, refreshes the flyouts and
    /// broadcasts the full race state to device center.
    /// </summary>
    private void LoadSettingsClearUnknownTransponders()
    {
        // Reset here and set again only by the completed-race branch (for qualifying and final
        // rounds) or the not-yet-run branch. In every other case it stays 0.
        _topQualiyingNumberOfDrivers = 0;

        IsLiveRaceView = false;
        IsBumpUpsView = false;
        IsLadderMainBumpUpsView = false;
        IsDragRaceView = false;
        IsRaceControlVisible = true;
        IsBumpUpsVisible = false;
        IsRaceCompleteButtonsVisible = false;
        IsGetNextZippyQVisible = false;
        // Unlike the other flags reset here, this one is calculated from the current data rather
        // than set to false.
        IsAddMainRaceVisible = IsAddMainRaceAvailable();
        IsReplayButtonsVisible = false;


        // No race selected: every race action is disabled, the clock and laps are zeroed, and the
        // flag is set to None at the current time.
        if (_currentRaceSelectionRaceViewModel is null)
        {
            IsStartEnabled = false;
            StartRaceFlagType = FlagType.Green;

            IsStartQueuedStaggeredStartsEnabled = false;

            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;

            IsStartNextRaceEnabled = false;
            IsFalseStartNextRaceEnabled = false;

            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;

            IsSettingsFlyoutTabsEnabled = false;

            // In all three branches, the Race and Test editions show the drag race view, and every
            // other edition shows the live race view; the two are never both set.
            IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Race && ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Test;
            IsBumpUpsView = false;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Race || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Test;
            UpdateDragRaceResultVisibility();

            // The remaining time and its last-known copy are reset together, so both hold the same
            // value afterwards.
            _raceTimeRemaining = TimeSpan.Zero;
            _lastRaceTimeRemaining = _raceTimeRemaining;
            NotifyPropertyChanged(nameof(TimeElapsed));
            NotifyPropertyChanged(nameof(TimeLeft));

            _lapsLeft = 0;
            NotifyPropertyChanged(nameof(LapsLeft));

            NotifyPropertyChanged(nameof(TotalCautionMicroseconds));

            _raceState = RaceState.NoRaceLoaded;
            UpdateRaceState();

            ScoringEngineGlobal.OnFlagTypeChange(FlagType.None, TimeHelper.MicrosecondsUTCNow, false);
        }
        else if (_currentRaceSelectionRaceViewModel.IsComplete)
        {
            IsStartEnabled = false;
            StartRaceFlagType = FlagType.Green;

            IsStartQueuedStaggeredStartsEnabled = false;

            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;

            // Even after the current race is complete, the next race can be started or
            // false-started, if the next race passes the checks below.
            IsStartNextRaceEnabled = IsNextRaceStartable();
            IsFalseStartNextRaceEnabled = IsNextRaceFalseStartable();

            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;

            IsSettingsFlyoutTabsEnabled = false;

            IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Race && ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Test;
            IsBumpUpsView = false;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Race || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Test;
            UpdateDragRaceResultVisibility();

            // The class setting is reloaded for the completed race's class, so the settings, main
            // setting and splits shown are that class's own.
            _eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_currentRound.EventLID, _currentRaceSelectionRaceViewModel.RaceClassLID);
            RefreshSettings();
            LoadEventRaceClassMainSetting();

            LoadRaceSplitSettingLiveViewModels();

            _raceTimeRemaining = TimeSpan.Zero;
            _lastRaceTimeRemaining = _raceTimeRemaining;
            NotifyPropertyChanged(nameof(TimeElapsed));
            NotifyPropertyChanged(nameof(TimeLeft));

            _lapsLeft = 0;
            NotifyPropertyChanged(nameof(LapsLeft));

            NotifyPropertyChanged(nameof(TotalCautionMicroseconds));
            NotifyPropertyChanged(nameof(LengthSeconds));
            NotifyPropertyChanged(nameof(LengthLaps));

            // The top-qualifying driver count comes from main "A"'s NumberOfDrivers if that main
            // setting exists, or else from the class's MainDefaultNumberOfDrivers. This branch
            // sets it only for Qualifying, Final and Qualifying30 rounds.
            if (_currentRound.Type == RoundType.Qualifying || _currentRound.Type == RoundType.Final || _currentRound.Type == RoundType.Qualifying30)
            {
                EventRaceClassMainSetting? eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(_eventRaceClassSetting.LID, "A");
                if (eventRaceClassMainSetting is not null)
                {
                    _topQualiyingNumberOfDrivers = eventRaceClassMainSetting.NumberOfDrivers;
                }
                else
                {
                    _topQualiyingNumberOfDrivers = _eventRaceClassSetting.MainDefaultNumberOfDrivers;
                }
            }

            _raceState = RaceState.RaceFinished;
            UpdateRaceState();

            // The finish flag is stamped with the race's end time rather than the current time.
            // The null-forgiving operator means a completed race must have EndMicrosecondsUTC;
            // Value throws if it does not.
            ScoringEngineGlobal.OnFlagTypeChange(FlagType.Finish, _currentRaceSelectionRaceViewModel.EndMicrosecondsUTC!.Value, false);
        }
        else
        {
            // The class setting must be loaded before RefreshSettings and before the remaining
            // time and laps are calculated below.
            _eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_currentRound.EventLID, _currentRaceSelectionRaceViewModel.RaceClassLID);
            RefreshSettings();


            // Only dragstrip rounds reload the main setting here, before the remaining time and
            // laps are calculated. For other rounds, _eventRaceClassMainSetting is not refreshed
            // on this path; instead the top-qualifying count is read from main "A", whatever the
            // round type.
            if (_currentRound.Type == RoundType.Dragstrip)
            {
                LoadEventRaceClassMainSetting();
                _raceTimeRemaining = CalculateRaceTimeRemaining();
                _lastRaceTimeRemaining = _raceTimeRemaining;
                _lapsLeft = CalculateLapsLeft();
                NotifyPropertyChanged(nameof(TimeElapsed));
                NotifyPropertyChanged(nameof(TimeLeft));
                NotifyPropertyChanged(nameof(LapsLeft));
                NotifyPropertyChanged(nameof(TotalCautionMicroseconds));
                NotifyPropertyChanged(nameof(LengthSeconds));
                NotifyPropertyChanged(nameof(LengthLaps));
            }
            else
            {
                _raceTimeRemaining = CalculateRaceTimeRemaining();
                _lastRaceTimeRemaining = _raceTimeRemaining;
                _lapsLeft = CalculateLapsLeft();
                NotifyPropertyChanged(nameof(TimeElapsed));
                NotifyPropertyChanged(nameof(TimeLeft));
                NotifyPropertyChanged(nameof(LapsLeft));
                NotifyPropertyChanged(nameof(TotalCautionMicroseconds));
                NotifyPropertyChanged(nameof(LengthSeconds));
                NotifyPropertyChanged(nameof(LengthLaps));

                EventRaceClassMainSetting? eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(_eventRaceClassSetting.LID, "A");
                if (eventRaceClassMainSetting is not null)
                {
                    _topQualiyingNumberOfDrivers = eventRaceClassMainSetting.NumberOfDrivers;
                }
                else
                {
                    _topQualiyingNumberOfDrivers = _eventRaceClassSetting.MainDefaultNumberOfDrivers;
                }
            }

            LoadRaceSplitSettingLiveViewModels();

            // A race that has not yet run can only be started. False start, finish, cautions and
            // lights stay disabled until it starts.
            IsStartEnabled = true;
            StartRaceFlagType = FlagType.Green;

            IsStartQueuedStaggeredStartsEnabled = false;

            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;

            IsStartNextRaceEnabled = IsNextRaceStartable();
            IsFalseStartNextRaceEnabled = IsNextRaceFalseStartable();

            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;

            // This is the only branch that enables the settings flyout tabs; a completed race or
            // no race leaves them disabled.
            IsSettingsFlyoutTabsEnabled = true;

            IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Race && ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.Test;
            IsBumpUpsView = false;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Race || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.Test;
            UpdateDragRaceResultVisibility();

            // This is the only branch that announces the race information, which
            // AnnounceRaceInformation limits further.
            AnnounceRaceInformation();

            _raceState = RaceState.WaitingForDriversToCheckIn;
            UpdateRaceState();

            // The plan type decides whether loading a race sets the WaitingForDriversToCheckIn
            // flag at once or leaves the flag at None.
            ScoringEngineGlobal.OnFlagTypeChange(PlanTypeHelper.IsAutomaticPurpleFlagOnRaceLoad() ? FlagType.WaitingForDriversToCheckIn : FlagType.None, TimeHelper.MicrosecondsUTCNow, false);
        }

        // The shared tail runs for all three cases, after the branch has set the race state and
        // settings.
        LoadEventEstimatedPositionData();
        LoadSeriesEventEstimatedPositionData();
        ShowTimeUntilStartIfAvailable();

        NotifyPropertyChanged(nameof(IsRaceLapsFlyoutEnabled));
        NotifyPropertyChanged(nameof(IsRaceAdjustmentFlyoutEnabled));
        NotifyPropertyChanged(nameof(IsRaceLineupFlyoutEnabled));
        NotifyPropertyChanged(nameof(IsRaceTimelineFlyoutEnabled));
        // Flyout availability is updated before LoadFlyouts, which hides the estimated-position
        // flyout if it is no longer enabled.
        UpdateEstimatedPositionFlyoutAvailability();

        LoadFlyouts();

        // DeviceCenter
        DeviceCenterRMontiorModuleInitRecord();
        // The passing display is cleared with empty text and zero times, so the previous race's
        // last passing is not shown.
        DeviceCenterRMonitorPassingInformation(string.Empty, TimeSpan.Zero, TimeSpan.Zero);
        BroadcastAllRaceData();
        BroadcastEstimatedPositionDataHeader();
        BroadcastClockData();
        BroadcastAllDriverData();
        BroadcastEstimatedPositionDataDriverChanges(true);
        BroadcastSeriesPointsDataChanges();
        DeviceCenterBroadcastLiveRaceState();
        DeviceCenterBroadcastLiveRaceTimeSync();
        DeviceCenterBroadcastLiveRaceEntries();
        DeviceCenterBroadcastLiveEstimatedPosition();
        // Unknown transponders are cleared last, after the broadcasts.
        ClearUnknownTransponders();
    }

    /// <summary>
    /// Picks the main setting by main letter first, then by ladder fraction, and clears it when the
    /// race has neither. It requires a selected race and a loaded _eventRaceClassSetting; the
    /// null-forgiving operators throw if either is missing.
    /// </summary>
    private void LoadEventRaceClassMainSetting()
    {
        if (_currentRaceSelectionRaceViewModel!.MainLetter is not null)
        {
            _eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(_eventRaceClassSetting!.LID, _currentRaceSelectionRaceViewModel.MainLetter);
        }
        else if (_currentRaceSelectionRaceViewModel.MainLadderFraction is not null)
        {
            _eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLadderFraction(_eventRaceClassSetting!.LID, _currentRaceSelectionRaceViewModel.MainLadderFraction.Value);
        }
        else
        {
            _eventRaceClassMainSetting = null;
        }
    }

    /// <summary>
    /// Rebuilds the split-setting view models from the class setting's splits, in sector-number
    /// order.
    /// </summary>
    private void LoadRaceSplitSettingLiveViewModels()
    {
        // Reset to empty first, so when no class setting is loaded the list is empty rather than
        // left over from the previous race.
        RaceSplitSettingLiveViewModels = [];

        if (_eventRaceClassSetting is null)
        {
            return;
        }

        List<EventRaceClassSplitSetting> eventRaceClassSplitSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(_eventRaceClassSetting.LID);
        ObservableCollection<RaceSplitSettingLiveViewModel> raceSplitSettingLiveViewModels = [];
        foreach (EventRaceClassSplitSetting eventRaceClassSplitSetting in eventRaceClassSplitSettings)
        {
            RaceSplitSettingLiveViewModel raceSplitSettingLiveViewModel = new(this, eventRaceClassSplitSetting);
            raceSplitSettingLiveViewModels.Add(raceSplitSettingLiveViewModel);
        }

        // The property is assigned a complete collection once, rather than being filled item by
        // item.
        RaceSplitSettingLiveViewModels = new(raceSplitSettingLiveViewModels);
    }


    /// <summary>
    /// Looks up the next race by its position in the list, not by order number. It reads the Race
    /// from the data manager, so the check uses stored values rather than the selection view
    /// model's. The next race qualifies only if it exists, is not start-pre-triggered and has no
    /// start time.
    /// </summary>
    private bool IsNextRaceStartable()
    {
        if (_raceSelectionRaceViewModels is null)
        {
            return false;
        }

        if (_currentRaceSelectionRaceViewModel is null)
        {
            return false;
        }

        int currentRaceSelectionRaceViewModelIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);
        if (currentRaceSelectionRaceViewModelIndex == -1)
        {
            return false;
        }

        if (currentRaceSelectionRaceViewModelIndex == _raceSelectionRaceViewModels.Count - 1)
        {
            return false;
        }

        Race? nextRace = ScoringEngineGlobal.DataManager.GetRace(_raceSelectionRaceViewModels[currentRaceSelectionRaceViewModelIndex + 1].RaceLID);
        if (nextRace is null)
        {
            return false;
        }

        if (nextRace.IsStartPreTriggered)
        {
            return false;
        }

        if (nextRace.StartMicrosecondsUTC is not null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The reverse of IsNextRaceStartable. The next race qualifies only if it is
    /// start-pre-triggered, already has a start time and is not complete. These flags are read from
    /// the selection view model, not reloaded from the data manager.
    /// </summary>
    private bool IsNextRaceFalseStartable()
    {
        if (_raceSelectionRaceViewModels is null)
        {
            return false;
        }

        if (_currentRaceSelectionRaceViewModel is null)
        {
            return false;
        }

        int currentRaceSelectionRaceViewModelIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);
        if (currentRaceSelectionRaceViewModelIndex == -1)
        {
            return false;
        }

        if (currentRaceSelectionRaceViewModelIndex == _raceSelectionRaceViewModels.Count - 1)
        {
            return false;
        }

        RaceSelectionRaceViewModel nextRaceSelectionRaceViewModel = _raceSelectionRaceViewModels[currentRaceSelectionRaceViewModelIndex + 1];
        if (!nextRaceSelectionRaceViewModel.IsStartPreTriggered)
        {
            return false;
        }

        if (nextRaceSelectionRaceViewModel.StartMicrosecondsUTC is null)
        {
            return false;
        }

        if (nextRaceSelectionRaceViewModel.IsComplete)
        {
            return false;
        }

        return true;
    }

    private void AnnounceRaceInformation()
    {
        // Continues if either announcement setting is on, though only the race-information setting
        // produces speech below.
        if (!ScoringEngineGlobal.IsRaceInformationAnnounced && !ScoringEngineGlobal.IsRaceStartInitialCountdownTimeAnnounced)
        {
            return;
        }

        if (_currentRaceSelectionRaceViewModel is null)
        {
            return;
        }

        if (ScoringEngineGlobal.IsRaceRunning)
        {
            return;
        }

        if (_currentRaceSelectionRaceViewModel.IsComplete)
        {
            return;
        }

        // Until the first callout has been made (_lastRaceLIDCallout is 0), announcements need the
        // view to be visible; after that they are made even when it is hidden.
        if (_lastRaceLIDCallout == 0 && !_isVisible)
        {
            return;
        }

        // Each race is announced at most once in a row: reloading the same race says nothing. The
        // race LID is recorded even when only the countdown setting allowed execution to reach
        // this point, so that race will not be announced later.
        if (_lastRaceLIDCallout != _currentRaceSelectionRaceViewModel.RaceLID)
        {
            _lastRaceLIDCallout = _currentRaceSelectionRaceViewModel.RaceLID;


            if (ScoringEngineGlobal.IsRaceInformationAnnounced)
            {
                TextToSpeechHelper.AnnounceRaceInformation("Up next", true, ScoringEngineGlobal.RaceInformationAnnouncementType, ScoringEngineGlobal.IsRaceInformationRaceOrderAnnounced, ScoringEngineGlobal.RaceInformationRaceOrderAnnouncedType, _currentRaceSelectionRaceViewModel.RaceLID);
            }
        }
    }

    /// <summary>
    /// Resets the flyouts for the newly loaded race. The drivers flyout is closed, the race browser
    /// is pointed at the race, and the estimated-position flyout is hidden if it is no longer
    /// enabled. Last, the tool configured for race selection is shown.
    /// </summary>
    private void LoadFlyouts()
    {
        if (IsDriversFlyoutVisible)
        {
            IsDriversFlyoutVisible = false;
        }

        LoadRaceBrowserRace();

        if (!IsEstimatedPositionFlyoutEnabled && IsEstimatedPositionFlyoutVisible)
        {
            IsEstimatedPositionFlyoutVisible = false;
        }

        ShowRaceTool(_raceSetting.ToolWhenRaceSelected);
    }
}
#nullable restore
