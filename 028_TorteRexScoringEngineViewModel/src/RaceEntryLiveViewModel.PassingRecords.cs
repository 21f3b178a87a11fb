/*
 * Feeds live timing passings into a race entry, updates its laps, sectors, segments, pit stops,
 * speed traps and joker lanes, and keeps its finish state and statistics current.
 * AddPassingRecordViewModel is the main path: it writes the passing to the race timeline, hands it
 * with the race settings to TimingEngineManager.ProcessPassingRecord, wraps each result in a live
 * view model and appends it to the entry's collections. It then refreshes statistics, runs
 * CheckForComplete, raises property notifications, plays sounds or announcements and queues device
 * messages. CheckForComplete and RefreshStatistics are also public on their own and always read
 * the current state of the shared race view model. Manual lap add and delete go through the race
 * view model, which recalculates the race instead of editing laps here.
 */
namespace TorteRex.ScoringEngine.ViewModel;

using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using global::TorteRex.TimingEngine;
using global::TorteRex.TimingEngine.Helpers;
using global::TorteRex.TimingEngine.ViewModels;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Windows.Media.Devices;

public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
{
    #region Public Methods

    /// <summary>
    /// Handles one passing for this entry. The timeline record is written before the early returns,
    /// so every non-null passing reaches the race timeline even when the entry has no lap list or
    /// is already complete. Lap, sector and other results are appended before statistics and
    /// completion are refreshed, because both read those collections.
    /// </summary>
    public void AddPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
    {
        // A null passing is ignored completely: no timeline record, no telemetry update and no
        // device message.
        if (passingRecordViewModel == null)
        {
            return;
        }
        
        // When the plan shows lap changes, no ProjectedLap record exists yet and at least one lap
        // is completed, a lap-change record for the next lap is added first. For example, 3
        // completed laps gives lap 4, stamped one microsecond before the passing so it comes just
        // ahead of the passing's own record in time.
        if (PlanTypeHelper.IsRaceTimelineLapChangeShown() && !_raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TorteRex.TimingEngine.Enums.TimelineRecordType.ProjectedLap).Any() && CompletedLaps != 0)
        {
            RaceTimelineRecordLiveViewModel raceTimelineRecordViewModel = new RaceTimelineRecordLiveViewModel(_raceViewModel, CompletedLaps + 1, passingRecordViewModel.MicrosecondsUTC - 1);
            _raceViewModel.AddRaceTimelineRecordLiveViewModel(raceTimelineRecordViewModel);
        }

        // CompletedLaps is read here before the passing is processed, so the record holds the lap
        // count from before this passing. UpdateCompletedLapsAfter fills in the count afterwards
        // for lap-counter passings.
        RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel =
            new RaceTimelineRecordLiveViewModel(_raceViewModel, TimelineHelper.ConvertLapTypeToTimelineRecordType(passingRecordViewModel.Type), passingRecordViewModel.MicrosecondsUTC, passingRecordViewModel.IsStartTrigger, passingRecordViewModel.IsLapCounter, Number, PrimaryColor, SecondaryColor, 
                passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber,
                                                true, DriverName, RaceClassColor, RaceClassName, passingRecordViewModel.DecoderOrderNumber, passingRecordViewModel.SectorOrderNumberAfter, CompletedLaps);
        _raceViewModel.AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

        // Each of the four telemetry values below is copied only when the passing's SignalStrength
        // is non-null. A passing without one leaves all four values as they were.
        if (passingRecordViewModel.SignalStrength != null)
        {
            SignalStrength = passingRecordViewModel.SignalStrength;
        }

        if (passingRecordViewModel.SignalStrength != null)
        {
            NumberOfHits = passingRecordViewModel.NumberOfHits;
        }

        if (passingRecordViewModel.SignalStrength != null)
        {
            Voltage = passingRecordViewModel.Voltage;
        }

        if (passingRecordViewModel.SignalStrength != null)
        {
            TemperatureCelcius = passingRecordViewModel.TemperatureCelcius;
        }

        // These returns come after the timeline and telemetry updates. A completed entry still
        // logs its passings and shows live telemetry, but they no longer change its laps or
        // results.
        if (RaceLapViewModels == null)
        {
            return;
        }

        if (IsComplete)
        {
            return;
        }

        // The entry counts as checked in only once a passing gets this far, which means it has a
        // lap list and is not complete.
        _isDriverTransponderCheckedIn = true;
        
        bool forceBreakout = false;
        // In a heads-up start whose hole-shot time is already calculated, the engine is told to
        // force a breakout for this passing.
        if (_raceViewModel.StartType == global::TorteRex.TimingEngine.Enums.StartType.HeadsUp && _raceViewModel.IsHeadsUpHoleShotTimeCalculated)
        {
            forceBreakout = true;
        }
        
        // The engine returns at most one new item of each kind. Any of them may be null when the
        // passing produced nothing of that kind. forceUIRefresh chooses the short exit path
        // further down.
        var (forceUIRefresh, newRaceLapViewModel, newRaceSectorViewModel, newRaceSegmentViewModel,  newRacePitStopViewModel,  newRaceSpeedTrapViewModel,  newRaceJokerLaneViewModel) = TimingEngineManager.ProcessPassingRecord
            (
                this,
                passingRecordViewModel,
                forceBreakout,
                ScoringEngineGlobal.SelectedTrack.LengthMeters,
                _raceViewModel.LapMode,
                _raceViewModel.MinimumLapTimeSeconds,
                _raceViewModel.MaximumLapTimeSeconds,
                _raceViewModel.HeadsUpFirstLapType,
                _raceViewModel.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds,
                _raceViewModel.SplitEnforcementType,
                _raceViewModel.IsOnlyCountSectorsAfterHoleshot,
                _raceViewModel.RaceSplitSettingLiveViewModels.Cast<RaceSplitSettingViewModel>().ToList(),
                _raceViewModel.IsJokerLaneCountedImmediately,
                _raceViewModel.JokerLaneMaximumCountsPerLap,
                _raceViewModel.JokerLaneMinimumLapTimeSeconds,
                _raceViewModel.IsInvalidAfterJokerLane,
                _raceViewModel.InvalidAfterJokerLaneCount,
                _raceViewModel.PitLaneMinimumTimeSeconds,
                _raceViewModel.PitLaneFinishLineTimeoutSeconds,
                _raceViewModel.IsSpeedTrapMaximumEnabled,
                _raceViewModel.SpeedTrapMaximumSpeedKPH,
                _raceViewModel.LengthType,
                _raceViewModel.LengthSeconds,
                _raceViewModel.LengthLaps,
                _raceViewModel.IsLapLimit,
                _raceViewModel.LapLimitCount,
                _raceViewModel.IsAllowLapsAfterTimeExpires,
                _raceViewModel.AllowLapsAfterTimeExpiresCount,
                _raceViewModel.StartType,
                _raceViewModel.StartMicrosecondsUTC,
                _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
                _raceViewModel.IsPassingAllowedDuringYellowFlag,
                _raceViewModel.IsPassingAllowedDuringRedFlag,
                _raceViewModel.TotalCautionMicroseconds
            );

        if (newRaceLapViewModel != null)
        {
            // A valid lap flashes the lap-crossed color. An invalid lap flashes the invalid-lap
            // color below.
            if (newRaceLapViewModel.IsValid)
            {
                _hitTimerColor = _raceViewModel.ColorLapCrossed;
                ShowVisualHit();
            }
            
            if (!newRaceLapViewModel.IsValid)
            {
                // The invalid-lap sound is skipped in heads-up and heads-up false starts until the
                // entry has at least one non-breakout lap. The invalid color flash still happens.
                if ((_raceViewModel.StartType != global::TorteRex.TimingEngine.Enums.StartType.HeadsUp && _raceViewModel.StartType != global::TorteRex.TimingEngine.Enums.StartType.HeadsUpFalseStart) || RaceLapViewModels.Where(x => !x.IsBreakout).Count() != 0)
                { 
                    if (ScoringEngineGlobal.RaceSoundsInvalidLap)
                    {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsInvalidLap);
                    }
                }

                _hitTimerColor = _raceViewModel.ColorInvalidLap;
                ShowVisualHit();

                // An invalid breakout lap clears the entry's current joker-lane, pit-lane and
                // invalid-joker flags.
                if (newRaceLapViewModel.IsBreakout)
                {
                    IsJokerLaneLap = false;
                    IsPitLaneLap = false;
                    IsInvalidJokerLaneLap = false;
                }
            }
        }

        //THE CODE BELOW UPDATES THE RACE VIEWS
        if (newRaceLapViewModel != null)
        {
            // The engine's lap result is copied into a live view model bound to this entry. Any
            // property not listed here keeps the live model's default value.
            RaceLapLiveViewModel newRaceLapLiveViewModel = new(this)
            {
                LapType = newRaceLapViewModel.LapType,
                IsForced = newRaceLapViewModel.IsForced,
                IsValid = newRaceLapViewModel.IsValid,
                IsBreakout = newRaceLapViewModel.IsBreakout,
                IsEdited = newRaceLapViewModel.IsEdited,
                IsJokerLaneLap = newRaceLapViewModel.IsJokerLaneLap,
                IsPitLaneLap = newRaceLapViewModel.IsPitLaneLap,
                IsCautionLap = newRaceLapViewModel.IsCautionLap,
                MicrosecondsUTC = newRaceLapViewModel.MicrosecondsUTC,
                SignalStrength = newRaceLapViewModel.SignalStrength,
                LapNumber = newRaceLapViewModel.LapNumber,
                LapTimeSeconds = newRaceLapViewModel.LapTimeSeconds,
                ElapsedTimeSeconds = newRaceLapViewModel.ElapsedTimeSeconds,
                PaceLaps = newRaceLapViewModel.PaceLaps,
                PaceTotalTimeSeconds = newRaceLapViewModel.PaceTotalTimeSeconds,
                RaceLineKPH = newRaceLapViewModel.RaceLineKPH,
                Position = newRaceLapViewModel.Position,
            };

            RaceLapViewModels.Add(newRaceLapLiveViewModel);
        }

        if (newRaceSectorViewModel != null)
        {
            RaceSectorLiveViewModel newRaceSectorLiveViewModel = new(this)
            {
                IsEdited = newRaceSectorViewModel.IsEdited,
                IsValid = newRaceSectorViewModel.IsValid,
                MicrosecondsUTC = newRaceSectorViewModel.MicrosecondsUTC,
                SectorNumber = newRaceSectorViewModel.SectorNumber,
                SectorTimeSeconds = newRaceSectorViewModel.SectorTimeSeconds,
                LapNumberStart = newRaceSectorViewModel.LapNumberStart,
                LapNumberFinish = newRaceSectorViewModel.LapNumberFinish,
                StartToSectorMicroseconds = newRaceSectorViewModel.StartToSectorMicroseconds,
                IsSectorTimeSinceLastLapBeforeAdjustmentsValid = newRaceSectorViewModel.IsSectorTimeSinceLastLapBeforeAdjustmentsValid,
                SectorTimeSinceLastLapBeforeAdjustments = newRaceSectorViewModel.SectorTimeSinceLastLapBeforeAdjustments,
            };

            RaceSectorViewModels.Add(newRaceSectorLiveViewModel);

            // Every new sector is also queued for the multi-loop timing module, together with the
            // passing that produced it. Segments at the end of the next block follow the same
            // path.
            _raceViewModel.DeviceCenterMultiLoopTimingModuleQueueSectionResults(this, passingRecordViewModel, newRaceSectorLiveViewModel);
        }

        if (newRaceSegmentViewModel != null)
        {
            RaceSegmentLiveViewModel newRaceSegmentLiveViewModel = new(this)
            {
                IsEdited = newRaceSegmentViewModel.IsEdited,
                IsValid = newRaceSegmentViewModel.IsValid,
                MicrosecondsUTC = newRaceSegmentViewModel.MicrosecondsUTC,
                SegmentNumber = newRaceSegmentViewModel.SegmentNumber,
                SegmentTimeSeconds = newRaceSegmentViewModel.SegmentTimeSeconds,
                LapNumberStart = newRaceSegmentViewModel.LapNumberStart,
                LapNumberFinish = newRaceSegmentViewModel.LapNumberFinish,
            };

            RaceSegmentViewModels.Add(newRaceSegmentLiveViewModel);

            _raceViewModel.DeviceCenterMultiLoopTimingModuleQueueSectionResults(this, passingRecordViewModel, newRaceSegmentLiveViewModel);
        }

        if (newRacePitStopViewModel != null)
        {
            // Earlier valid pit stops are marked invalid before the new one is appended, so only
            // the newest can stay valid. Joker lanes below and ProcessNewRaceSpeedTrapViewModel
            // follow the same rule.
            foreach (var racePitStopViewModel in RacePitStopViewModels.Where(x => x.IsValid).ToList())
            {
                racePitStopViewModel.IsValid = false;
            }

            RacePitStopViewModels.Add(newRacePitStopViewModel);
        }

        if (newRaceSpeedTrapViewModel != null)
        {
            // This returns early if the entry is complete. That cannot happen here, because the
            // method already returned when IsComplete was true.
            ProcessNewRaceSpeedTrapViewModel(newRaceSpeedTrapViewModel);
        }

        if (newRaceJokerLaneViewModel != null)
        {
            foreach (var raceJokerLaneViewModel in RaceJokerLaneViewModels.Where(x => x.IsValid).ToList())
            {
                raceJokerLaneViewModel.IsValid = false;
            }

            RaceJokerLaneViewModels.Add(newRaceJokerLaneViewModel);
        }

        // The list notifications and the speed-trap color update come before RefreshStatistics, so
        // statistics are computed on collections that already contain this passing's results.
        NotifyRaceLapLiveViewModelLists();

        NotifyPropertyChanged(nameof(SpeedTrapBackgroundColor));
        
        // This is used for statistics refresh after the processing of the passing record so important to be here
        RefreshStatistics();

        // Lap-change records are checked again after processing. The first check may have been
        // skipped because CompletedLaps was 0, and a lap-counter passing may have raised it. For
        // example, going from 0 to 1 completed laps adds a record for lap 2 here.
        if (passingRecordViewModel.IsLapCounter)
        {
            if (PlanTypeHelper.IsRaceTimelineLapChangeShown() && !_raceViewModel.RaceTimelineRecordLiveViewModels.Where(x => x.TimelineRecordType == TorteRex.TimingEngine.Enums.TimelineRecordType.ProjectedLap).Any() && CompletedLaps != 0)
            {
                RaceTimelineRecordLiveViewModel raceTimelineRecordViewModel = new RaceTimelineRecordLiveViewModel(_raceViewModel, CompletedLaps + 1, passingRecordViewModel.MicrosecondsUTC - 1);
                _raceViewModel.AddRaceTimelineRecordLiveViewModel(raceTimelineRecordViewModel);
            }

            raceTimelineRecordLiveViewModel.UpdateCompletedLapsAfter(CompletedLaps);
        }

        // On a forced UI refresh, only the staggered-start UI and the completion check run.
        // Everything below is skipped: clearing IsBroken, the notifications, the announcements and
        // both device messages.
        if (forceUIRefresh)
        {
            ForceStaggeredStartUI();

            CheckForComplete();

            return;
        }

        IsBroken = false;

        NotifyPropertyChanged(nameof(HoleShotTime));
        NotifyPropertyChanged(nameof(PitLaneLast));
        NotifyPropertyChanged(nameof(PitLaneBackgroundColor));

        if (passingRecordViewModel.IsLapCounter)
        {
            // Every non-breakout lap is checked again against the entry's current fastest lap,
            // because the new lap may have changed which lap is fastest.
            foreach (var raceLapLiveViewModel in RaceLapLiveViewModels.Where(x => !x.IsBreakout).ToList())
            {
                raceLapLiveViewModel.CheckForBadLapMarkFastestLap(base.FastestLap);
            }

            NotifyPropertyChanged(nameof(IsJokerLanePassed));
            NotifyPropertyChanged(nameof(JokerLaneBackgroundColor));
            NotifyPropertyChanged(nameof(JokerLanePassedCount));

            NotifyPropertyChanged(nameof(PitLaneLast));
            NotifyPropertyChanged(nameof(PitLaneBackgroundColor));

            NotifyAllRacingItems();

            ShowIfDriverIsOnTQPace();

            // A null lap result counts as invalid, so every lap-counter passing raises exactly one
            // of the two announcement flags.
            if (newRaceLapViewModel?.IsValid ?? false)
            {
                _isValidLapAddedAnnouncementTriggered = true;
            }
            else
            {
                _isInvalidLapAddedAnnouncementTriggered = true;
            }
        }

        if (passingRecordViewModel.IsJokerLaneTrigger)
        {
            NotifyPropertyChanged(nameof(IsJokerLanePassed));
            NotifyPropertyChanged(nameof(JokerLaneBackgroundColor));
            NotifyPropertyChanged(nameof(JokerLanePassedCount));

            if (ScoringEngineGlobal.IsRaceAnnounceJokerLane)
            {
                // Any announcement type not listed here says nothing. The sound below plays
                // regardless of the announcement setting.
                switch (ScoringEngineGlobal.RaceJokerLaneAnnouncementType)
                {
                    case Model.Enums.JokerLaneAnnouncementType.Joker:
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Joker");
                        break;
                    case Model.Enums.JokerLaneAnnouncementType.Bonus:
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Bonus");
                        break;
                    case Model.Enums.JokerLaneAnnouncementType.Ninja:
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Ninja");
                        break;
                    case Model.Enums.JokerLaneAnnouncementType.Shortcut:
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately("Shortcut");
                        break;
                }
            }

            if (ScoringEngineGlobal.RaceSoundsJokerLaneCrossed)
            {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsJokerLaneCrossed);
            }
        }

        // The pit-lane order number changes only when this passing moved the entry through the pit
        // lane, and only then is the pit-lane time refreshed.
        if (passingRecordViewModel.PitLaneOrderNumberBefore != passingRecordViewModel.PitLaneOrderNumberAfter)
        {
            NotifyPropertyChanged(nameof(PitLaneTime));
        }

        // Completion is checked after the lap notifications and before the sector and segment
        // notifications and the device messages, so those see the entry's finished or unfinished
        // state.
        CheckForComplete();

        if (passingRecordViewModel.SectorOrderNumberBefore != passingRecordViewModel.SectorOrderNumberAfter)
        {
            NotifyPropertyChanged(nameof(SectorTimeSinceLastLap));
            NotifySectorIsActiveAndBackgroundColorIndicators();
        }

        if (newRaceSectorViewModel != null)
        {
            // The property name is built at run time. Sector 2 raises "S2LastLap" and segment 3
            // raises "SG3LastLap", so a property with that exact name must exist for the binding
            // to update.
            NotifyPropertyChanged($"S{newRaceSectorViewModel.SectorNumber}LastLap");
        }

        if (passingRecordViewModel.SegmentOrderNumberBefore != passingRecordViewModel.SegmentOrderNumberAfter)
        {
            NotifySegmentIsActiveAndBackgroundColorIndicators();
        }

        if (newRaceSegmentViewModel != null)
        {
            NotifyPropertyChanged($"SG{newRaceSegmentViewModel.SegmentNumber}LastLap");
        }

        decimal raceMicroseconds = 0;
        if (_raceViewModel.CurrentRaceSelectionRaceViewModel?.StartMicrosecondsUTC != null)
        {
            // The race-relative time uses the currently selected race's start, not this race's
            // StartMicrosecondsUTC, and stays 0 when that start is null; the value is in
            // milliseconds here and rounded to the millisecond for the RMonitor call below.
            raceMicroseconds = (passingRecordViewModel.MicrosecondsUTC - _raceViewModel.CurrentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value).ConvertMicrosecondsToMilliseconds();
        }

        // The line-crossing message carries the decoder's passing number, the entry number, the
        // stacking position and the race-relative time computed above.
        _raceViewModel.DeviceCenterMultiLoopTimingModuleQueueLineCrossingMessage(
            passingRecordViewModel.PassingNumber,
            Number,
            StackingPosition,
            passingRecordViewModel,
            raceMicroseconds);

        // A SortLapTime of -1 is sent as zero. Otherwise seconds become whole milliseconds,
        // rounded away from zero. For example, 12.3456 s becomes 12345.6, which is sent as 12346
        // ms, and a race time of 12345.5 becomes 12346 ms.
        _raceViewModel.DeviceCenterRMonitorPassingInformation(
            Number,
            SortLapTime == -1m ? TimeSpan.Zero : TimeSpan.FromMilliseconds((long)Math.Round(SortLapTime * 1000m, MidpointRounding.AwayFromZero)),
            TimeSpan.FromMilliseconds((long)Math.Round(raceMicroseconds, MidpointRounding.AwayFromZero)));
    }

    /// <summary>
    /// Records how many places the overall position changed since the previous call, with a gain
    /// counted as positive. For example, going from 5th to 3rd gives (3 - 5) * -1 = 2. The current
    /// position then becomes the baseline for the next call, and a null position leaves both values
    /// unchanged.
    /// </summary>
    public void UpdateFinalPositionOverallChangeSinceLastLap()
    {
        if (FinalPositionOverall == null)
        {
            return;
        }

        _finalPositionOverallChangeSinceLastLap = (FinalPositionOverall.Value - _finalPositionOverallLastLap) * -1;

        _finalPositionOverallLastLap = FinalPositionOverall.Value;
    }

    /// <summary>
    /// Stamps the entry's current overall position, which may be null, onto its latest lap. Nothing
    /// happens if the entry has no laps.
    /// </summary>
    public void UpdateLastRaceLapViewModelPosition()
    {
        RaceLapViewModel? lastRaceLapViewModel = RaceLapViewModels.LastOrDefault();
        if (lastRaceLapViewModel == null)
        {
            return;
        }

        lastRaceLapViewModel.Position = FinalPositionOverall;
    }

    /// <summary>
    /// Recomputes sector time differences across every live entry, for the lap and sector of this
    /// entry's latest sector. An entry without sectors triggers nothing.
    /// </summary>
    public void UpdateLastRaceSectorViewModelPositionTimeDifference()
    {
        RaceSectorViewModel? lastRaceSectorViewModel = RaceSectorViewModels.LastOrDefault();
        if (lastRaceSectorViewModel == null)
        {
            return;
        }
        TimingEngineManager.AssignRaceSectorViewModelTimeDifferences(_raceViewModel.RaceEntryLiveViewModels.ToArray().Cast<RaceEntryViewModel>().ToList(), lastRaceSectorViewModel.LapNumberFinish, lastRaceSectorViewModel.SectorNumber);
    }

    /// <summary>
    /// Adds a speed-trap result unless the entry is complete. Earlier valid results are invalidated
    /// first, so SpeedTrapKPH is based on the newest one. Speech is queued behind other
    /// announcements and only for a valid result.
    /// </summary>
    public void ProcessNewRaceSpeedTrapViewModel(RaceSpeedTrapViewModel newRaceSpeedTrapViewModel)
    {
        if (IsComplete)
        {
            return;
        }

        foreach (var raceSpeedTrapViewModel in RaceSpeedTrapViewModels.Where(x => x.IsValid).ToList())
        {
            raceSpeedTrapViewModel.IsValid = false;
        }

        RaceSpeedTrapViewModels.Add(newRaceSpeedTrapViewModel);

        NotifyPropertyChanged(nameof(SpeedTrapKPH));

        if (ScoringEngineGlobal.IsRaceAnnounceSpeedTrap && newRaceSpeedTrapViewModel.IsValid)
        {
            ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(TextToSpeechHelper.GenerateSpeedTrapSpeechText(newRaceSpeedTrapViewModel.SpeedTrapKPH));
        }
            
        NotifyPropertyChanged(nameof(RaceSpeedTrapViewModels));
    }

    /// <summary>
    /// The leader and the heads-up lap target are worked out from all live entries every time this
    /// runs. The engine's answer then either finishes or un-finishes this entry, so calling it
    /// again after a lap edit can reverse an earlier finish. The results adjustment runs before
    /// DriverFinish or DriverUnFinish, and both are given a snapshot of the timeline.
    /// </summary>
    public void CheckForComplete()
    {
        var leaderRaceEntryViewModel = TimingEngineManager.GetLeaderRaceEntryViewModel(_raceViewModel.RaceEntryLiveViewModels.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(), _raceViewModel.LengthType, _raceViewModel.LengthLaps);

        var headsUpAllowLapsAfterTimeExpiresTotalLapTarget = TimingEngineManager.GetHeadsUpAllowLapsAfterTimeExpiresTotalLapTarget(
            _raceViewModel.RaceEntryLiveViewModels.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(),
            _raceViewModel.IsAllowLapsAfterTimeExpires,
            _raceViewModel.AllowLapsAfterTimeExpiresCount,
            _raceViewModel.LengthType,
            _raceViewModel.StartType,
            _raceViewModel.LengthSeconds,
            _raceViewModel.TotalCautionMicroseconds,
            _raceViewModel.IsClockPausedUnderCaution);

        if (TimingEngineManager.IsComplete(this,
                    _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
                    _raceViewModel.IsAutoCompleteEnabled,
                    leaderRaceEntryViewModel,
                    _raceViewModel.TotalCautionMicroseconds,
                    _raceViewModel.IsClockPausedUnderCaution,
                    _raceViewModel.IsLapLimit,
                    _raceViewModel.LapLimitCount,
                    _raceViewModel.IsAllowLapsAfterTimeExpires,
                    _raceViewModel.AllowLapsAfterTimeExpiresCount,
                    _raceViewModel.IsFinalLapAfterLeaderFinishes,
                    _raceViewModel.StartType,
                    _raceViewModel.LengthType,
                    _raceViewModel.LengthSeconds,
                    _raceViewModel.LengthLaps,
                    headsUpAllowLapsAfterTimeExpiresTotalLapTarget))
        {
            TimingEngineManager.PerformDriverFinishRaceResultsAdjustments(this, _raceViewModel.RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType);

            DriverFinish();

            // Only a finish flashes a color. Un-finishing leaves the current flash color
            // unchanged.
            _hitTimerColor = _raceViewModel.ColorLapCrossedForFinish;
            ShowVisualHit();
        }
        else
        {
            TimingEngineManager.PerformDriverUnFinishRaceResultsAdjustments(this, _raceViewModel.RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType);

            DriverUnFinish();
        }

        // This code needs to be here since it updates the processed laps that are actually needed to determine these highlights
        _raceViewModel.UpdateDragRaceResultVisibility();
    }

    /// <summary>
    /// Rebuilds this entry's statistics from the race timeline and settings, then refreshes the
    /// adjustment indicators, which depend on the updated figures.
    /// </summary>
    public void RefreshStatistics()
    {
        // The first lap is left out of statistics only for staggered, heads-up and heads-up false
        // starts whose setting disallows it. Heads-up and heads-up false starts share one setting,
        // and every other start type always includes it.
        bool checkFirstLap = true;

        if (_raceViewModel.StartType == global::TorteRex.TimingEngine.Enums.StartType.Staggered && _raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics == false)
        {
            checkFirstLap = false;
        }
        if (_raceViewModel.StartType == global::TorteRex.TimingEngine.Enums.StartType.HeadsUp && _raceViewModel.IsHeadsUpFirstLapAllowedInStatistics == false)
        {
            checkFirstLap = false;
        }
        if (_raceViewModel.StartType == global::TorteRex.TimingEngine.Enums.StartType.HeadsUpFalseStart && _raceViewModel.IsHeadsUpFirstLapAllowedInStatistics == false)
        {
            checkFirstLap = false;
        }

        TimingEngineManager.UpdateRaceEntryStatistics(this,
             _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(),
             _raceViewModel.StartType,
             _raceViewModel.TotalCautionMicroseconds,
             _raceViewModel.LengthType,
             _raceViewModel.LengthSeconds,
             _raceViewModel.LengthLaps,
             _raceViewModel.IsLapLimit,
             _raceViewModel.LapLimitCount,
             _raceViewModel.IsAllowLapsAfterTimeExpires,
             _raceViewModel.AllowLapsAfterTimeExpiresCount,
             _raceViewModel.StartMicrosecondsUTC,
             checkFirstLap,
             _raceViewModel.IsCautionLapsAllowedInStatistics,
             _raceViewModel.AllowJokerLaneLapAsFastestLap);

        RefreshAdjustmentIndicators();
    }

    /// <summary>
    /// Manual laps are ignored during bump-up selection and after the race is finished. Otherwise
    /// the race view model records one under this entry's manual number at the current UTC time in
    /// microseconds.
    /// </summary>
    public void AddManualLap()
    {
        if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
        {
            return;
        }

        if (_raceViewModel.RaceState == RaceState.RaceFinished)
        {
            return;
        }

        _raceViewModel.AddManualLap(ManualNumber, TimeHelper.MicrosecondsUTCNow, true);
    }

    public void DeleteLastLap()
    {
        // Nothing can be deleted before the race has a start time, during bump-up selection, after
        // the race is finished, or when the entry has no lap list.
        if (_raceViewModel.StartMicrosecondsUTC == null)
        {
            return;
        }

        if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
        {
            return;
        }

        if (_raceViewModel.RaceState == RaceState.RaceFinished)
        {
            return;
        }

        if (RaceLapViewModels == null)
        {
            return;
        }

        // Only the last valid lap is deleted, whether it is a breakout lap or an ordinary
        // lap.
        var raceLapViewModel = RaceLapViewModels.Where((x) => x.IsValid).LastOrDefault();
        if (raceLapViewModel == null)
        {
            // If no last lap and there is a wait time
            if (StaggeredStartMicrosecondsUTC == null)
            {
                return;
            }

            // With no valid lap left, the only thing to undo is the staggered-start wait, so it is
            // invalidated instead.
            InvalidateStaggeredStart();
        }
        else
        {
            // The lap stays in the list but is marked edited and invalid with its breakout flag
            // cleared. Raising the race's recalculate flag then leaves the rebuilding of laps and
            // results to the race view model.
            raceLapViewModel.IsEdited = true;
            raceLapViewModel.IsValid = false;
            raceLapViewModel.IsBreakout = false;

            Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {$"Recalculate Race Triggered (in RaceEntry): DeleteLastLap"}{Environment.NewLine}", "WorkerLog.txt");

            _raceViewModel.IsRecalculateRaceTriggered = true;
        }

        // Driver data is broadcast after both branches, so clearing a staggered start is broadcast
        // just like deleting a lap.
        _raceViewModel.BroadcastDriverDataChanges();
    }
    #endregion
}
