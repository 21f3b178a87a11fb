/*
 * Keeps the live display of one race entry current: a periodic Tick advances the pit-lane and
 * staggered-start elapsed times, counts down the hit timer, refreshes the progress bar and
 * background colour, and raises change notifications so bound views re-read computed properties.
 * The other public methods attach a seeding view model, change the car number, and raise groups of
 * change notifications for sector and segment indicators, lap and event lists, or every racing
 * value at once. Initialize copies the stored race-entry values into view-model properties and
 * resets the per-run state. Timing values are copied after Clear() runs, so they are the values
 * left in place.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Interfaces;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        /// <summary>
        /// Meant to be called repeatedly. Each call measures the real time since the previous call
        /// and uses it for the hit-timer countdown. Clocks and the progress bar are only advanced
        /// while the entry is not complete. The hit timer and background colour are updated on
        /// every call.
        /// </summary>
        public void Tick()
        {
            // The span is measured from _lastTick, which is then moved to now. For example, with
            // calls every 100 ms, each span is about 100 ms no matter how much race time has
            // passed.
            TimeSpan span = DateTime.Now.Subtract(_lastTick);
            _lastTick = DateTime.Now;

            // Once the entry is complete, the pit-lane time, clocks and progress bar stop
            // changing. The hit timer and background colour below still run.
            if (!IsComplete)
            {
                // Pit-lane time only runs while a pit-lane order number is active and an entry
                // timestamp exists. Otherwise the last computed value stays as it was.
                if (PitLaneOrderNumberActive != null)
                {
                    if (PitLaneInMicrosecondsUTC != null)
                    {
                        // Both values are in microseconds UTC, so dividing the difference by 1000
                        // gives milliseconds. For example, now 10,000,000 and in at 7,500,000
                        // gives 2,500,000 µs, which is 2500 ms, or 2.5 s in the pit lane. The cast
                        // is safe because the null check above has passed.
                        _pitLaneTimeElapsed = TimeSpan.FromMilliseconds((TimeHelper.MicrosecondsUTCNow - (long)PitLaneInMicrosecondsUTC) / 1000d);
                        NotifyPropertyChanged(nameof(PitLaneTime));
                    }
                }

                // Without a staggered start timestamp the staggered elapsed time is left alone, so
                // it keeps its reset value of zero from Initialize.
                if (StaggeredStartMicrosecondsUTC != null)
                {
                    // Same microsecond-to-millisecond conversion as the pit-lane time, counted
                    // from this entry's own staggered start instead of a shared race start.
                    _staggeredRaceTimeElapsed = TimeSpan.FromMilliseconds((TimeHelper.MicrosecondsUTCNow - (long)StaggeredStartMicrosecondsUTC) / 1000d);
                    // Only adjustments that are time-type and carry a value field are added up.
                    // LINQ Sum over nullable decimals skips null values and yields 0 for an empty
                    // list, so entries with no adjustments add nothing.
                    decimal? timePenalties = RaceAdjustmentViewModels
                        .Where(x => x.AdjustmentType == AdjustmentType.Time && x.AdjustmentFieldType == AdjustmentFieldType.AdjustmentValue)
                        .Sum(x => x.DecimalNumber);

                    // The summed seconds are added to the elapsed time. For example, 60 s elapsed
                    // with adjustments of 5 and 2.5 gives 67.5 s. The adjustment is reapplied to a
                    // freshly computed base on each tick, so it never accumulates.
                    if (timePenalties != null)
                        _staggeredRaceTimeElapsed += TimeSpan.FromSeconds((double)timePenalties);
                }

                // Both clock properties are raised on every tick of an incomplete entry, even when
                // neither elapsed field was recomputed, so bound clocks keep moving.
                NotifyPropertyChanged(nameof(ClockUp));
                NotifyPropertyChanged(nameof(ClockDown));

                UpdateProgressBar();
            }

            // The countdown only runs while time remains. The last subtraction can leave a small
            // negative value, after which the check stops further subtraction. For example, 0.05 s
            // left minus a 0.1 s span gives -0.05 s.
            if (_hitTimerSecondsRemaining.TotalSeconds > 0)
            {
                _hitTimerSecondsRemaining = _hitTimerSecondsRemaining.Subtract(span);
            }

            // Runs on every tick, complete or not, so a colour that depends on the hit timer or on
            // completion updates after either changes.
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Stores the seeding view model and then raises every bump-up property, so any binding to
        /// them refreshes after the reference changes. No notification is raised if the same
        /// instance is attached again, other than these eight.
        /// </summary>
        public void AttachEventMultiMainSeedingViewModel(EventMultiMainSeedingViewModel eventMultiMainSeedingViewModel)
        {
            _eventMultiMainSeedingViewModel = eventMultiMainSeedingViewModel;
            NotifyPropertyChanged(nameof(BumpUpSingleResult));
            NotifyPropertyChanged(nameof(BumpUpSinglePoints));
            NotifyPropertyChanged(nameof(BumpUpDoubleResult));
            NotifyPropertyChanged(nameof(BumpUpDoublePoints));
            NotifyPropertyChanged(nameof(BumpUpTripleResult));
            NotifyPropertyChanged(nameof(BumpUpTriplePoints));
            NotifyPropertyChanged(nameof(BumpUpResult));
            NotifyPropertyChanged(nameof(BumpUpTieBreaker));
        }

        /// <summary>
        /// Only stores the flag. No property change is raised, so bound values see it on the next
        /// notification that re-reads them.
        /// </summary>
        public void SetLadderMainIsOdd(bool ladderMainIsOdd)
        {
            _ladderMainIsOdd = ladderMainIsOdd;
        }

        /// <summary>
        /// Writes the number both to the view-model's ManualNumber and to the underlying race
        /// entry, so the two stay in step. Update then runs, and a full notification pass follows,
        /// which includes CarNumber.
        /// </summary>
        public void UpdateCarNumber(long carNumber)
        {
            ManualNumber = carNumber;
            _raceEntry.CarNumber = carNumber;
            Update(null);
            NotifyAllRacingItems();
        }

        /// <summary>
        /// Refreshes only the active flag and background colour of sectors 1 to 20. It is a lighter
        /// subset of NotifyAllRacingItems, which also raises each sector's last-lap value.
        /// </summary>
        public void NotifySectorIsActiveAndBackgroundColorIndicators()
        {
            NotifyPropertyChanged(nameof(S1IsActive));
            NotifyPropertyChanged(nameof(S2IsActive));
            NotifyPropertyChanged(nameof(S3IsActive));
            NotifyPropertyChanged(nameof(S4IsActive));
            NotifyPropertyChanged(nameof(S5IsActive));
            NotifyPropertyChanged(nameof(S6IsActive));
            NotifyPropertyChanged(nameof(S7IsActive));
            NotifyPropertyChanged(nameof(S8IsActive));
            NotifyPropertyChanged(nameof(S9IsActive));
            NotifyPropertyChanged(nameof(S10IsActive));
            NotifyPropertyChanged(nameof(S11IsActive));
            NotifyPropertyChanged(nameof(S12IsActive));
            NotifyPropertyChanged(nameof(S13IsActive));
            NotifyPropertyChanged(nameof(S14IsActive));
            NotifyPropertyChanged(nameof(S15IsActive));
            NotifyPropertyChanged(nameof(S16IsActive));
            NotifyPropertyChanged(nameof(S17IsActive));
            NotifyPropertyChanged(nameof(S18IsActive));
            NotifyPropertyChanged(nameof(S19IsActive));
            NotifyPropertyChanged(nameof(S20IsActive));
            NotifyPropertyChanged(nameof(S1BackgroundColor));
            NotifyPropertyChanged(nameof(S2BackgroundColor));
            NotifyPropertyChanged(nameof(S3BackgroundColor));
            NotifyPropertyChanged(nameof(S4BackgroundColor));
            NotifyPropertyChanged(nameof(S5BackgroundColor));
            NotifyPropertyChanged(nameof(S6BackgroundColor));
            NotifyPropertyChanged(nameof(S7BackgroundColor));
            NotifyPropertyChanged(nameof(S8BackgroundColor));
            NotifyPropertyChanged(nameof(S9BackgroundColor));
            NotifyPropertyChanged(nameof(S10BackgroundColor));
            NotifyPropertyChanged(nameof(S11BackgroundColor));
            NotifyPropertyChanged(nameof(S12BackgroundColor));
            NotifyPropertyChanged(nameof(S13BackgroundColor));
            NotifyPropertyChanged(nameof(S14BackgroundColor));
            NotifyPropertyChanged(nameof(S15BackgroundColor));
            NotifyPropertyChanged(nameof(S16BackgroundColor));
            NotifyPropertyChanged(nameof(S17BackgroundColor));
            NotifyPropertyChanged(nameof(S18BackgroundColor));
            NotifyPropertyChanged(nameof(S19BackgroundColor));
            NotifyPropertyChanged(nameof(S20BackgroundColor));
        }

        /// <summary>
        /// Segment counterpart of the sector method above, covering segments 1 to 20 with the
        /// SG-prefixed properties. Last-lap values for segments are not raised here.
        /// </summary>
        public void NotifySegmentIsActiveAndBackgroundColorIndicators()
        {
            NotifyPropertyChanged(nameof(SG1IsActive));
            NotifyPropertyChanged(nameof(SG2IsActive));
            NotifyPropertyChanged(nameof(SG3IsActive));
            NotifyPropertyChanged(nameof(SG4IsActive));
            NotifyPropertyChanged(nameof(SG5IsActive));
            NotifyPropertyChanged(nameof(SG6IsActive));
            NotifyPropertyChanged(nameof(SG7IsActive));
            NotifyPropertyChanged(nameof(SG8IsActive));
            NotifyPropertyChanged(nameof(SG9IsActive));
            NotifyPropertyChanged(nameof(SG10IsActive));
            NotifyPropertyChanged(nameof(SG11IsActive));
            NotifyPropertyChanged(nameof(SG12IsActive));
            NotifyPropertyChanged(nameof(SG13IsActive));
            NotifyPropertyChanged(nameof(SG14IsActive));
            NotifyPropertyChanged(nameof(SG15IsActive));
            NotifyPropertyChanged(nameof(SG16IsActive));
            NotifyPropertyChanged(nameof(SG17IsActive));
            NotifyPropertyChanged(nameof(SG18IsActive));
            NotifyPropertyChanged(nameof(SG19IsActive));
            NotifyPropertyChanged(nameof(SG20IsActive));
            NotifyPropertyChanged(nameof(SG1BackgroundColor));
            NotifyPropertyChanged(nameof(SG2BackgroundColor));
            NotifyPropertyChanged(nameof(SG3BackgroundColor));
            NotifyPropertyChanged(nameof(SG4BackgroundColor));
            NotifyPropertyChanged(nameof(SG5BackgroundColor));
            NotifyPropertyChanged(nameof(SG6BackgroundColor));
            NotifyPropertyChanged(nameof(SG7BackgroundColor));
            NotifyPropertyChanged(nameof(SG8BackgroundColor));
            NotifyPropertyChanged(nameof(SG9BackgroundColor));
            NotifyPropertyChanged(nameof(SG10BackgroundColor));
            NotifyPropertyChanged(nameof(SG11BackgroundColor));
            NotifyPropertyChanged(nameof(SG12BackgroundColor));
            NotifyPropertyChanged(nameof(SG13BackgroundColor));
            NotifyPropertyChanged(nameof(SG14BackgroundColor));
            NotifyPropertyChanged(nameof(SG15BackgroundColor));
            NotifyPropertyChanged(nameof(SG16BackgroundColor));
            NotifyPropertyChanged(nameof(SG17BackgroundColor));
            NotifyPropertyChanged(nameof(SG18BackgroundColor));
            NotifyPropertyChanged(nameof(SG19BackgroundColor));
            NotifyPropertyChanged(nameof(SG20BackgroundColor));
        }

        /// <summary>
        /// Raises the collection properties for laps, the latest ten laps, sectors, segments, pit
        /// stops, speed traps and joker-lane passes. Bindings then re-read each list as a whole.
        /// </summary>
        public void NotifyRaceLapLiveViewModelLists()
        {
            NotifyPropertyChanged(nameof(RaceLapLiveViewModelsLatestTen));
            NotifyPropertyChanged(nameof(RaceLapLiveViewModels));
            NotifyPropertyChanged(nameof(RaceSectorLiveViewModels));
            NotifyPropertyChanged(nameof(RaceSegmentLiveViewModels));
            NotifyPropertyChanged(nameof(RacePitStopViewModels));
            NotifyPropertyChanged(nameof(RaceSpeedTrapViewModels));
            NotifyPropertyChanged(nameof(RaceJokerLaneViewModels));
        }
        /// <summary>
        /// Raises 170 change notifications in one call: position, status, colours, lap and speed
        /// values, each sector and segment triple of last lap, active flag and background colour,
        /// pit lane, clocks, lap statistics, qualifying estimates, hole shot and position changes.
        /// Tick raises only ClockUp and ClockDown, so this full pass runs on explicit events such
        /// as a car-number change.
        /// </summary>
        public void NotifyAllRacingItems()
        {
            NotifyPropertyChanged(nameof(IsFPVFrequencyChangeAllowed));
            NotifyPropertyChanged(nameof(Position));
            NotifyPropertyChanged(nameof(PositionColor));
            NotifyPropertyChanged(nameof(IsBroken));
            NotifyPropertyChanged(nameof(IsDisqualified));
            NotifyPropertyChanged(nameof(CarNumber));
            NotifyPropertyChanged(nameof(PermanentNumber));
            NotifyPropertyChanged(nameof(PrimaryColor));
            NotifyPropertyChanged(nameof(SecondaryColor));
            NotifyPropertyChanged(nameof(Laps));
            NotifyPropertyChanged(nameof(LapTime));
            NotifyPropertyChanged(nameof(LapTimeBackgroundColor));
            NotifyPropertyChanged(nameof(SpeedTrapBackgroundColor));
            NotifyPropertyChanged(nameof(SpeedTrapKPH));
            NotifyPropertyChanged(nameof(FastestRaceLineKPH));
            NotifyPropertyChanged(nameof(MeasurementUnitType));
            NotifyPropertyChanged(nameof(SpeedTrapKPH));
            NotifyPropertyChanged(nameof(S1LastLap));
            NotifyPropertyChanged(nameof(S1IsActive));
            NotifyPropertyChanged(nameof(S1BackgroundColor));
            NotifyPropertyChanged(nameof(S2LastLap));
            NotifyPropertyChanged(nameof(S2IsActive));
            NotifyPropertyChanged(nameof(S2BackgroundColor));
            NotifyPropertyChanged(nameof(S3LastLap));
            NotifyPropertyChanged(nameof(S3IsActive));
            NotifyPropertyChanged(nameof(S3BackgroundColor));
            NotifyPropertyChanged(nameof(S4LastLap));
            NotifyPropertyChanged(nameof(S4IsActive));
            NotifyPropertyChanged(nameof(S4BackgroundColor));
            NotifyPropertyChanged(nameof(S5LastLap));
            NotifyPropertyChanged(nameof(S5IsActive));
            NotifyPropertyChanged(nameof(S5BackgroundColor));
            NotifyPropertyChanged(nameof(S6LastLap));
            NotifyPropertyChanged(nameof(S6IsActive));
            NotifyPropertyChanged(nameof(S6BackgroundColor));
            NotifyPropertyChanged(nameof(S7LastLap));
            NotifyPropertyChanged(nameof(S7IsActive));
            NotifyPropertyChanged(nameof(S7BackgroundColor));
            NotifyPropertyChanged(nameof(S8LastLap));
            NotifyPropertyChanged(nameof(S8IsActive));
            NotifyPropertyChanged(nameof(S8BackgroundColor));
            NotifyPropertyChanged(nameof(S9LastLap));
            NotifyPropertyChanged(nameof(S9IsActive));
            NotifyPropertyChanged(nameof(S9BackgroundColor));
            NotifyPropertyChanged(nameof(S10LastLap));
            NotifyPropertyChanged(nameof(S10IsActive));
            NotifyPropertyChanged(nameof(S10BackgroundColor));
            NotifyPropertyChanged(nameof(S11LastLap));
            NotifyPropertyChanged(nameof(S11IsActive));
            NotifyPropertyChanged(nameof(S11BackgroundColor));
            NotifyPropertyChanged(nameof(S12LastLap));
            NotifyPropertyChanged(nameof(S12IsActive));
            NotifyPropertyChanged(nameof(S12BackgroundColor));
            NotifyPropertyChanged(nameof(S13LastLap));
            NotifyPropertyChanged(nameof(S13IsActive));
            NotifyPropertyChanged(nameof(S13BackgroundColor));
            NotifyPropertyChanged(nameof(S14LastLap));
            NotifyPropertyChanged(nameof(S14IsActive));
            NotifyPropertyChanged(nameof(S14BackgroundColor));
            NotifyPropertyChanged(nameof(S15LastLap));
            NotifyPropertyChanged(nameof(S15IsActive));
            NotifyPropertyChanged(nameof(S15BackgroundColor));
            NotifyPropertyChanged(nameof(S16LastLap));
            NotifyPropertyChanged(nameof(S16IsActive));
            NotifyPropertyChanged(nameof(S16BackgroundColor));
            NotifyPropertyChanged(nameof(S17LastLap));
            NotifyPropertyChanged(nameof(S17IsActive));
            NotifyPropertyChanged(nameof(S17BackgroundColor));
            NotifyPropertyChanged(nameof(S18LastLap));
            NotifyPropertyChanged(nameof(S18IsActive));
            NotifyPropertyChanged(nameof(S18BackgroundColor));
            NotifyPropertyChanged(nameof(S19LastLap));
            NotifyPropertyChanged(nameof(S19IsActive));
            NotifyPropertyChanged(nameof(S19BackgroundColor));
            NotifyPropertyChanged(nameof(S20LastLap));
            NotifyPropertyChanged(nameof(S20IsActive));
            NotifyPropertyChanged(nameof(S20BackgroundColor));
            NotifyPropertyChanged(nameof(SG1LastLap));
            NotifyPropertyChanged(nameof(SG1IsActive));
            NotifyPropertyChanged(nameof(SG1BackgroundColor));
            NotifyPropertyChanged(nameof(SG2LastLap));
            NotifyPropertyChanged(nameof(SG2IsActive));
            NotifyPropertyChanged(nameof(SG2BackgroundColor));
            NotifyPropertyChanged(nameof(SG3LastLap));
            NotifyPropertyChanged(nameof(SG3IsActive));
            NotifyPropertyChanged(nameof(SG3BackgroundColor));
            NotifyPropertyChanged(nameof(SG4LastLap));
            NotifyPropertyChanged(nameof(SG4IsActive));
            NotifyPropertyChanged(nameof(SG4BackgroundColor));
            NotifyPropertyChanged(nameof(SG5LastLap));
            NotifyPropertyChanged(nameof(SG5IsActive));
            NotifyPropertyChanged(nameof(SG5BackgroundColor));
            NotifyPropertyChanged(nameof(SG6LastLap));
            NotifyPropertyChanged(nameof(SG6IsActive));
            NotifyPropertyChanged(nameof(SG6BackgroundColor));
            NotifyPropertyChanged(nameof(SG7LastLap));
            NotifyPropertyChanged(nameof(SG7IsActive));
            NotifyPropertyChanged(nameof(SG7BackgroundColor));
            NotifyPropertyChanged(nameof(SG8LastLap));
            NotifyPropertyChanged(nameof(SG8IsActive));
            NotifyPropertyChanged(nameof(SG8BackgroundColor));
            NotifyPropertyChanged(nameof(SG9LastLap));
            NotifyPropertyChanged(nameof(SG9IsActive));
            NotifyPropertyChanged(nameof(SG9BackgroundColor));
            NotifyPropertyChanged(nameof(SG10LastLap));
            NotifyPropertyChanged(nameof(SG10IsActive));
            NotifyPropertyChanged(nameof(SG10BackgroundColor));
            NotifyPropertyChanged(nameof(SG11LastLap));
            NotifyPropertyChanged(nameof(SG11IsActive));
            NotifyPropertyChanged(nameof(SG11BackgroundColor));
            NotifyPropertyChanged(nameof(SG12LastLap));
            NotifyPropertyChanged(nameof(SG12IsActive));
            NotifyPropertyChanged(nameof(SG12BackgroundColor));
            NotifyPropertyChanged(nameof(SG13LastLap));
            NotifyPropertyChanged(nameof(SG13IsActive));
            NotifyPropertyChanged(nameof(SG13BackgroundColor));
            NotifyPropertyChanged(nameof(SG14LastLap));
            NotifyPropertyChanged(nameof(SG14IsActive));
            NotifyPropertyChanged(nameof(SG14BackgroundColor));
            NotifyPropertyChanged(nameof(SG15LastLap));
            NotifyPropertyChanged(nameof(SG15IsActive));
            NotifyPropertyChanged(nameof(SG15BackgroundColor));
            NotifyPropertyChanged(nameof(SG16LastLap));
            NotifyPropertyChanged(nameof(SG16IsActive));
            NotifyPropertyChanged(nameof(SG16BackgroundColor));
            NotifyPropertyChanged(nameof(SG17LastLap));
            NotifyPropertyChanged(nameof(SG17IsActive));
            NotifyPropertyChanged(nameof(SG17BackgroundColor));
            NotifyPropertyChanged(nameof(SG18LastLap));
            NotifyPropertyChanged(nameof(SG18IsActive));
            NotifyPropertyChanged(nameof(SG18BackgroundColor));
            NotifyPropertyChanged(nameof(SG19LastLap));
            NotifyPropertyChanged(nameof(SG19IsActive));
            NotifyPropertyChanged(nameof(SG19BackgroundColor));
            NotifyPropertyChanged(nameof(SG20LastLap));
            NotifyPropertyChanged(nameof(SG20IsActive));
            NotifyPropertyChanged(nameof(SG20BackgroundColor));
            // Joker-lane and pit-lane values follow the per-sector and per-segment groups. They
            // are part of the same single pass, so one call refreshes the whole row.
            NotifyPropertyChanged(nameof(IsJokerLanePassed));
            NotifyPropertyChanged(nameof(JokerLaneBackgroundColor));
            NotifyPropertyChanged(nameof(PitLaneTime));
            NotifyPropertyChanged(nameof(PitLaneLast));
            NotifyPropertyChanged(nameof(PitLaneBackgroundColor));
            NotifyPropertyChanged(nameof(Pace));
            NotifyPropertyChanged(nameof(TimeBehindLeader));
            NotifyPropertyChanged(nameof(TimeBehindPreceding));
            NotifyPropertyChanged(nameof(Time));
            NotifyPropertyChanged(nameof(ClockUp));
            NotifyPropertyChanged(nameof(ClockDown));
            NotifyPropertyChanged(nameof(AverageLap));
            NotifyPropertyChanged(nameof(FastestLap));
            NotifyPropertyChanged(nameof(SecondFastestLap));
            NotifyPropertyChanged(nameof(ThirdFastestLap));
            NotifyPropertyChanged(nameof(IsFastestLapInRace));
            NotifyPropertyChanged(nameof(IsLastLapFastestLapInRace));
            NotifyPropertyChanged(nameof(FastestLapBackgroundColor));
            // Both the live and the start qualifying estimates are raised together with the live
            // estimate's colour, so a view comparing them gets consistent values.
            NotifyPropertyChanged(nameof(LiveEstimatedQualifyingPosition));
            NotifyPropertyChanged(nameof(StartEstimatedQualifyingPosition));
            NotifyPropertyChanged(nameof(LiveEstimatedQualifyingPositionBackgroundColor));
            NotifyPropertyChanged(nameof(Top2Consecutive));
            NotifyPropertyChanged(nameof(Top3Consecutive));
            NotifyPropertyChanged(nameof(Top5Average));
            NotifyPropertyChanged(nameof(Top10Average));
            NotifyPropertyChanged(nameof(Top15Average));
            NotifyPropertyChanged(nameof(HoleShotTime));
            NotifyPropertyChanged(nameof(IsFastestHoleShotInRace));
            NotifyPropertyChanged(nameof(HoleShotBackgroundColor));
            NotifyPropertyChanged(nameof(RaceLapLiveViewModelsLatestTen));
            NotifyPropertyChanged(nameof(SectorTimeSinceLastLap));
            NotifyPropertyChanged(nameof(PositionsChanged));
            NotifyPropertyChanged(nameof(PositionsChangedPositionBackgroundColor));
        }

        /// <summary>
        /// Fills the view model from the stored race entry in three stages: identity, transponder
        /// and status fields; then Clear(); then stacking position and timing values. It ends by
        /// resetting every run-local flag, the chase colours, the progress bar and pit-lane time,
        /// and position tracking.
        /// </summary>
        private void Initialize(long initialStackingPosition)
        {
            // Identity and status values are copied before Clear() runs. Whether Clear resets any
            // of them depends on Clear itself, so moving lines across that call can change the
            // result.
            OrderNumber = _raceEntry.OrderNumber;
            ManualNumber = _raceEntry.CarNumber;
            RaceClassLID = _raceClass.LID;
            EventRaceClassSettingsOrderNumber = _eventRaceClassSetting.OrderNumber;
            TransponderRentalColor = _raceEntry.TransponderRentalColor;
            TransponderRentalNumber = _raceEntry.TransponderRentalNumber;
            TransponderRentalTransponderNumber = _raceEntry.TransponderRentalTransponderNumber;
            IsVideoFrequencyChanged = _raceEntry.IsVideoFrequencyChanged;
            VideoFrequency = _raceEntry.VideoFrequency;
            IsDisqualified = _raceEntry.IsDisqualified;
            DisqualifiedReason = _raceEntry.DisqualifiedReason;
            IsDidNotStart = _raceEntry.IsDidNotStart;
            IsFalseStart = _raceEntry.IsFalseStart;
            IsDidNotFinish = _raceEntry.IsDidNotFinish;
            // Every assignment after this line is applied after Clear(), so these values are the
            // ones left in place, whatever Clear resets.
            Clear();

            // The stacking position comes from the caller rather than from the race entry, so the
            // same entry can be placed differently per display.
            StackingPosition = initialStackingPosition;
            IsStaggeredStartForced = _raceEntry.IsStaggeredStartForced;
            StaggeredStartLapType = _raceEntry.StaggeredStartLapType;
            StaggeredStartMicrosecondsUTC = _raceEntry.StaggeredStartMicrosecondsUTC;
            DragRaceStartMicrosecondsUTC = _raceEntry.DragRaceStartMicrosecondsUTC;
            FinalPositionOverall = _raceEntry.FinalPositionOverall;
            FinalPositionInClass = _raceEntry.FinalPositionInClass;
            DialInTime = _raceEntry.DialInTime;
            ReactionTime = _raceEntry.ReactionTime;
            SixtyFootTime = _raceEntry.SixtyFootTime;
            MidElapsedTime = _raceEntry.MidElapsedTime;
            FinalElapsedTime = _raceEntry.FinalElapsedTime;
            // base. targets the RaceEntryViewModel member rather than any same-named member
            // declared in this partial class. HoleShotTime, FastestLap, AverageLap and the Top
            // averages and consecutive values are written this way.
            base.HoleShotTime = _raceEntry.HoleShotTime;
            CompletedLaps = _raceEntry.CompletedLaps;
            CurrentSectorNumber = _raceEntry.CurrentSectorNumber;
            SectorTimeSinceLastLap = _raceEntry.SectorTimeSinceLastLap;
            CurrentSplitNumber = _raceEntry.CurrentSplitNumber;
            SplitTimeSinceLastLap = _raceEntry.SplitTimeSinceLastLap;
            CompletedTime = _raceEntry.CompletedTime;
            base.FastestLap = _raceEntry.FastestLap;
            SecondFastestLap = _raceEntry.SecondFastestLap;
            ThirdFastestLap = _raceEntry.ThirdFastestLap;
            base.AverageLap = _raceEntry.AverageLap;
            base.Top5Average = _raceEntry.Top5Average;
            base.Top10Average = _raceEntry.Top10Average;
            base.Top15Average = _raceEntry.Top15Average;
            base.Top2Consecutive = _raceEntry.Top2Consecutive;
            base.Top3Consecutive = _raceEntry.Top3Consecutive;
            StandardDeviation = _raceEntry.StandardDeviation;
            ConsistencyPercent = _raceEntry.ConsistencyPercent;
            JokerLanePassedCount = _raceEntry.JokerLanePassedCount;
            FastestSpeedTrapKPH = _raceEntry.FastestSpeedTrapKPH;
            FastestRaceLineKPH = _raceEntry.FastestRaceLineKPH;
            LastVoltage = _raceEntry.LastVoltage;
            LastTemperatureCelcius = _raceEntry.LastTemperatureCelcius;
            LapsAheadOfNext = _raceEntry.LapsAheadOfNext;
            // Lap and time gaps to the next entry are restored from the stored entry, so a rebuilt
            // view shows the last known margins before any new crossing.
            TimeAheadOfNext = _raceEntry.TimeAheadofNext;
            // Run-local flags start as false, so every one-shot trigger, such as the start,
            // transponder check-in and each announcement kind, is unfired for this entry.
            _isRacingStarted = false;
            // The staggered elapsed time starts at zero. Tick replaces it only when a staggered
            // start timestamp is present.
            _staggeredRaceTimeElapsed = TimeSpan.Zero;
            _isSoundsAnnouncementQueueTriggered = false;
            _isInvalidLapAddedAnnouncementTriggered = false;
            _isValidLapAddedAnnouncementTriggered = false;
            _isFinishedAnnouncementTriggered = false;
            _isDriverStaggeredStartBegin = false;
            _isDriverTransponderCheckedIn = false;
            // Chase groups are cleared, and their colours are set to the colour name "Transparent"
            // rather than null, so a bound colour always has a usable value.
            _chaseTopGroup = null;
            _chaseTopColor = "Transparent";
            _chaseBottomGroup = null;
            _chaseBottomColor = "Transparent";
            _isTopQualifyingRunIconVisible = false;
            #region progress bar
            // The progress bar starts empty and gray. UpdateProgressBar, called from Tick, changes
            // it afterward.
            ProgressBarPercentage = 0.0M;
            ProgressBarWidth = 0;
            ProgressBarColor = "Gray";
            #endregion
            // Pit-lane elapsed time starts at zero. Tick only recomputes it while an active
            // pit-lane order number and an entry timestamp are both present.
            _pitLaneTimeElapsed = TimeSpan.Zero;
            // The last-lap position is seeded with the initial overall position, and the change is
            // set to zero. The first lap's change is therefore measured from the starting place,
            // for example from 4th to wherever the entry is after lap one.
            _finalPositionOverallLastLap = InitialPositionOverall;
            _finalPositionOverallChangeSinceLastLap = 0;
            // A new DriverDataDetail replaces any previous one, so details from an earlier
            // initialization are not carried forward.
            _driverDataDetail = new DriverDataDetail();
        }
    }
}
