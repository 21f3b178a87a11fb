/*
 * Extends the live race entry view model with per-sector and per-segment timing queries,
 * chase-group coloring against the entry ahead, and the end-of-race step that finalizes status and
 * writes the entry's recorded data. The timing queries read this entry's sector and segment
 * collections, and one reads every entry in the owning race, to give the fastest or latest value
 * or a display string. Chase grouping compares this entry's gap to the entry ahead in the race's
 * entry list and writes a matching group and color on both entries. RaceFinish settles DNS/DNF
 * flags before marking the entry complete, then saves each child record through the caller's
 * database context.
 */
using System;
using System.ComponentModel;
using System.Linq;

using TorteRex.ScoringEngine.Model.Enums;

using TorteRex.ScoringEngine.Model;

using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;



namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {

        #region Observable Collections

        /// <summary>
        /// Returns the fastest sector time before adjustments for one sector, skipping the first
        /// lap when the race's start type excludes it from statistics. When nothing matches,
        /// FirstOrDefault gives the default of the projected type.
        /// </summary>
        public decimal? GetFastestSectorTimeSinceLastLapBeforeAdjustments(long sectorNumber)
        {
            // Lap numbering starts at 1, so a threshold of 1 admits every lap.
            long firstLapCounted = 1;
            // Example: a Progressive start with the first lap barred from statistics raises the
            // threshold to 2, so a sector with LapNumberStart 1 is ignored.
            if (_raceViewModel.StartType == StartType.Progressive && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
            {
                firstLapCounted = 2;
            }
            else if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
            {
                firstLapCounted = 2;
            }

            // Sorting ascending and taking the first item gives the minimum among sectors that are
            // valid, have a valid pre-adjustment time and belong to a counted lap.
            return RaceSectorViewModels.Where(x => x.IsValid && x.IsSectorTimeSinceLastLapBeforeAdjustmentsValid && x.SectorNumber == sectorNumber && x.LapNumberStart >= firstLapCounted).Select(x => x.SectorTimeSinceLastLapBeforeAdjustments).OrderBy(x => x).Select(x => x).FirstOrDefault();
        }

        public string GetRaceSectorViewModelLastLapSectorTimeSecondsDisplay(long sectorNumber)
        {
            // Picks the valid sector on the highest finishing lap. Among several on that lap,
            // ThenBy puts the earliest timestamp first, and that one is taken.
            RaceSectorViewModel? lastRaceSectorViewModel = RaceSectorViewModels.ToArray().Where(x => x.IsValid && x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();

            // An entry with no recorded pass for this sector shows a blank cell rather than a
            // zero.
            if (lastRaceSectorViewModel == null)
            {
                return string.Empty;
            }

            return DisplayHelper.ToSecondsString(lastRaceSectorViewModel.SectorTimeSeconds, 3, false, false, 0);
        }

        public string GetRaceSectorViewModelLastLapStartToSectorSecondsDisplay(long sectorNumber)
        {
            // Unlike the sector-time display above, this one does not filter on IsValid, so an
            // invalid pass on the latest lap can still be shown.
            RaceSectorViewModel? lastRaceSectorViewModel = RaceSectorViewModels.ToArray().Where(x => x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();

            if (lastRaceSectorViewModel == null)
            {
                return string.Empty;
            }

            return DisplayHelper.ToSecondsString(TimeHelper.ConvertMicrosecondsToSeconds(lastRaceSectorViewModel.StartToSectorMicroseconds), 3, false, false, 0);
        }

        public string GetRaceSectorViewModelLastLapDateTimeForFenteToBroadcast(long sectorNumber)
        {
            // Same lap and timestamp selection as the start-to-sector display, including invalid
            // sectors.
            RaceSectorViewModel? lastRaceSectorViewModel = RaceSectorViewModels.ToArray().Where(x => x.SectorNumber == sectorNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();

            if (lastRaceSectorViewModel == null)
            {
                return string.Empty;
            }

            // DateTime.ToString() follows the current culture. Slashes in the result become
            // hyphens.
            return TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(lastRaceSectorViewModel.MicrosecondsUTC).ToString().Replace('/', '-');
        }

        /// <summary>
        /// Chooses which lap to look at from the entry's current segment. Example: with
        /// CompletedLaps 3 and CurrentSegmentNumber 4, segment 2 was already crossed on the lap in
        /// progress, so the lap-4 record is searched. For segment 5 the lap-3 record is used.
        /// </summary>
        public RaceSegmentViewModel? GetValidRaceSegmentViewModelLastLap(long segmentNumber)
        {
            if (CurrentSegmentNumber > segmentNumber)
            {
                // Among records on the chosen lap, ThenByDescending takes the latest timestamp,
                // where the other latest-lap queries here take the earliest.
                return RaceSegmentViewModels.ToArray().Where(x => x.IsValid && x.LapNumberFinish == CompletedLaps + 1 && x.SegmentNumber == segmentNumber).OrderByDescending(x => x.LapNumberFinish).ThenByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
            }

            return RaceSegmentViewModels.ToArray().Where(x => x.IsValid && x.LapNumberFinish == CompletedLaps && x.SegmentNumber == segmentNumber).OrderByDescending(x => x.LapNumberFinish).ThenByDescending(x => x.MicrosecondsUTC).FirstOrDefault();
        }

        public decimal? GetFastestOverallSegmentTimeSeconds(long segmentNumber)
        {
            // Gathers valid segment records from every entry in the race, so the result is the
            // race-wide best for the segment, not just this entry's best.
            return _raceViewModel.RaceEntryLiveViewModels.SelectMany(x => x.RaceSegmentViewModels).ToArray().Where(x => x.IsValid && x.SegmentNumber == segmentNumber).Select(x => x.SegmentTimeSeconds).OrderBy(x => x).Select(x => x).FirstOrDefault();
        }

        public decimal? GetLatestSegmentTimeSeconds(long segmentNumber)
        {
            // Chooses the valid record on the highest finishing lap, earliest timestamp first
            // within that lap, and gives null if there is none.
            RaceSegmentViewModel? lastRaceSegmentViewModel = RaceSegmentViewModels.ToArray().Where(x => x.IsValid && x.SegmentNumber == segmentNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();
            if (lastRaceSegmentViewModel != null)
            {
                return lastRaceSegmentViewModel.SegmentTimeSeconds;
            }

            return null;
        }

        public decimal? GetFastestSegmentTime(long segmentNumber)
        {
            // The best segment time for this entry alone. Unlike the race-wide version, it queries
            // the live collection without copying it to an array first.
            return RaceSegmentViewModels.Where(x => x.IsValid && x.SegmentNumber == segmentNumber).Select(x => x.SegmentTimeSeconds).OrderBy(x => x).Select(x => x).FirstOrDefault();
        }


        public string GetRaceSegmentViewModelLastLapSegmentTimeSecondsDisplay(long segmentNumber)
        {
            // Same selection as GetLatestSegmentTimeSeconds, formatted for display. An empty
            // string means no valid record exists.
            RaceSegmentViewModel? lastRaceSegmentViewModel = RaceSegmentViewModels.ToArray().Where(x => x.IsValid && x.SegmentNumber == segmentNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();

            if (lastRaceSegmentViewModel == null)
            {
                return string.Empty;
            }

            return DisplayHelper.ToSecondsString(lastRaceSegmentViewModel.SegmentTimeSeconds, 3, false, false, 0);
        }

        public string GetRaceSegmentViewModelLastLapDateTimeForFenteToBroadcast(long segmentNumber)
        {
            // Does not filter on IsValid, so the timestamp can come from an invalid segment pass.
            RaceSegmentViewModel? lastRaceSegmentViewModel = RaceSegmentViewModels.ToArray().Where(x => x.SegmentNumber == segmentNumber).OrderByDescending(x => x.LapNumberFinish).ThenBy(x => x.MicrosecondsUTC).FirstOrDefault();

            if (lastRaceSegmentViewModel == null)
            {
                return string.Empty;
            }

            return TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(lastRaceSegmentViewModel.MicrosecondsUTC).ToString().Replace('/', '-');
        }

        #endregion Observable Collections

        #region General Functions

        /// <summary>
        /// Raises change notifications so bound views re-read the position and the
        /// positions-changed indicator and its background color.
        /// </summary>
        public void RefreshPosition()
        {
            NotifyPropertyChanged("Position");
            NotifyPropertyChanged("PositionsChanged");
            NotifyPropertyChanged("PositionsChangedPositionBackgroundColor");
        }

        #endregion General Functions

        #region Chase Grouping

        /// <summary>
        /// Only the colors are reset. ChaseTopGroup and ChaseBottomGroup keep their values.
        /// </summary>
        public void ClearChaseGroupings()
        {
            ChaseTopColor = "Transparent";
            ChaseBottomColor = "Transparent";
        }

        /// <summary>
        /// Links this entry with the one directly ahead of it in the race's entry list. Each call
        /// sets this entry's top group and the preceding entry's bottom group to the same value, so
        /// a pair always shows matching colors.
        /// </summary>
        public void SetChaseGroupings()
        {
            try
            {
                // The entry's place in RaceEntryLiveViewModels decides its neighbour, so that list
                // must already be in running order before this is called.
                int raceEntryLiveViewModelsIndex = _raceViewModel.RaceEntryLiveViewModels.IndexOf(this);
                // The leader has nobody ahead, so only its top side is cleared. Its bottom side is
                // set later, when the entry behind it runs this method.
                if (raceEntryLiveViewModelsIndex == 0)
                {
                    ChaseTopGroup = null;
                    ChaseTopColor = "Transparent";
                    return;
                }

                // The last entry has nobody behind, so its bottom side is cleared. It still goes
                // on to group with the entry ahead.
                if (raceEntryLiveViewModelsIndex == _raceViewModel.RaceEntryLiveViewModels.Count - 1)
                {
                    ChaseBottomGroup = null;
                    ChaseBottomColor = "Transparent";
                }

                RaceEntryLiveViewModel raceEntryLiveViewModelPreceding = _raceViewModel.RaceEntryLiveViewModels[raceEntryLiveViewModelsIndex - 1];
                // A broken entry breaks the link in both directions, whatever the gap.
                if (IsBroken)
                {
                    raceEntryLiveViewModelPreceding.ChaseBottomGroup = null;
                    raceEntryLiveViewModelPreceding.ChaseBottomColor = "Transparent";
                    ChaseTopGroup = null;
                    ChaseTopColor = "Transparent";
                    return;
                }

                // Thresholds are checked in order, so the first one wins. Example: with first 1 s
                // and second 3 s, a gap of 0.8 s gives group 1, 2.1 s gives group 2 and 3.0 s
                // gives no group. If the second threshold is not above the first, group 2 can
                // never be chosen.
                if (TimeBehindPreceding < (decimal)_raceViewModel.ChaseGroupingsFirstSeconds)
                {
                    raceEntryLiveViewModelPreceding.ChaseBottomGroup = 1;
                    raceEntryLiveViewModelPreceding.ChaseBottomColor = _raceViewModel.ChaseGroupingsFirstColor;
                    ChaseTopGroup = 1;
                    ChaseTopColor = _raceViewModel.ChaseGroupingsFirstColor;
                }
                else if (TimeBehindPreceding < (decimal)_raceViewModel.ChaseGroupingsSecondSeconds)
                {
                    raceEntryLiveViewModelPreceding.ChaseBottomGroup = 2;
                    raceEntryLiveViewModelPreceding.ChaseBottomColor = _raceViewModel.ChaseGroupingsSecondColor;
                    ChaseTopGroup = 2;
                    ChaseTopColor = _raceViewModel.ChaseGroupingsSecondColor;
                }
                else
                {
                    // A gap past both thresholds removes any group left over from an earlier call.
                    raceEntryLiveViewModelPreceding.ChaseBottomGroup = null;
                    raceEntryLiveViewModelPreceding.ChaseBottomColor = "Transparent";
                    ChaseTopGroup = null;
                    ChaseTopColor = "Transparent";
                }
            }
            catch
            {
            }
        }

        #endregion Chase Grouping

        #region Race Finish

        /// <summary>
        /// Settles the entry's final status and writes its recorded data through the given context.
        /// The caller owns that context and any transaction around it.
        /// </summary>
        public void RaceFinish(ScoringEngineDbContext transactionDbContext)
        {
            // Auto-DNS can only set IsDidNotStart to true. It never clears a flag that is already
            // set.
            if (_raceViewModel.IsAutoIsDidNotStart)
            {
                bool isRaceEntryDidNotStart = false;
                // In a Progressive start, an entry with no staggered start time never left the
                // grid.
                if (_raceViewModel.StartType == StartType.Progressive && !StaggeredStartMicrosecondsUTC.HasValue)
                {
                    isRaceEntryDidNotStart = true;
                }
                else if (_raceViewModel.StartType == StartType.Progressive && IsStaggeredStartForced && !RaceLapLiveViewModels.Where(x => x.IsValid).Any())
                {
                    isRaceEntryDidNotStart = true;
                }
                else if (_raceViewModel.StartType == StartType.HeadsUp && !RaceLapLiveViewModels.Where(x => x.IsValid).Any())
                {
                    isRaceEntryDidNotStart = true;
                }
                else if (_raceViewModel.StartType == StartType.Pursuit && !RaceLapLiveViewModels.Where(x => x.IsValid).Any())
                {
                    isRaceEntryDidNotStart = true;
                }

                if (isRaceEntryDidNotStart)
                {
                    IsDidNotStart = true;
                }
            }

            // This must run before IsComplete is set below. Otherwise every entry would already
            // count as complete and none would be marked DNF.
            if (_raceViewModel.IsAutoIsDidNotFinish)
            {
                if (!IsComplete)
                {
                    IsDidNotFinish = true;
                }
            }


            // Only for the first transition to complete: freezes the elapsed clock at the
            // completed time, converted from decimal to double for TimeSpan, and refreshes the
            // clock displays.
            if (!IsComplete)
            {
                IsComplete = true;
                _staggeredRaceTimeElapsed = TimeSpan.FromSeconds((double)CompletedTime);
                NotifyPropertyChanged("ClockUp");
                NotifyPropertyChanged("ClockDown");
                UpdateBackgroundColor();
            }


            // Each loop writes one record per child item, keyed by the entry's LID. Calling this
            // twice for the same entry calls the create methods again.
            foreach (RaceTransponderLiveViewModel raceTransponderLiveViewModel in RaceTransponderLiveViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceTransponder(
                    _raceEntry.LID,
                    raceTransponderLiveViewModel.Type,
                    raceTransponderLiveViewModel.TransponderNumber,
                    raceTransponderLiveViewModel.CarID,
                    transactionDbContext);
            }

            // Persists RaceLapViewModels, while the DNS checks above read RaceLapLiveViewModels.
            foreach (RaceLapViewModel raceLapViewModel in RaceLapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceLap(
                    _raceEntry.LID,
                    raceLapViewModel.IsEdited,
                    raceLapViewModel.LapType,
                    raceLapViewModel.IsForced,
                    raceLapViewModel.IsValid,
                    raceLapViewModel.IsBreakout,
                    raceLapViewModel.IsJokerLaneLap,
                    raceLapViewModel.IsPitLaneLap,
                    raceLapViewModel.IsCautionLap,
                    raceLapViewModel.MicrosecondsUTC,
                    raceLapViewModel.SignalStrength,
                    raceLapViewModel.LapNumber,
                    raceLapViewModel.LapTimeSeconds,
                    raceLapViewModel.ElapsedTimeSeconds,
                    raceLapViewModel.PaceLaps,
                    raceLapViewModel.PaceTotalTimeSeconds,
                    raceLapViewModel.RaceLineKPH,
                    raceLapViewModel.Position,
                    transactionDbContext);
            }

            foreach (RaceSectorViewModel raceSectorViewModel in RaceSectorViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceSector(
                    _raceEntry.LID,
                    raceSectorViewModel.IsEdited,
                    raceSectorViewModel.IsValid,
                    raceSectorViewModel.MicrosecondsUTC,
                    raceSectorViewModel.SectorNumber,
                    raceSectorViewModel.SectorTimeSeconds,
                    raceSectorViewModel.LapNumberStart,
                    raceSectorViewModel.LapNumberFinish,
                    transactionDbContext);
            }

            foreach (RaceSegmentViewModel raceSegmentViewModel in RaceSegmentViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceSegment(
                    _raceEntry.LID,
                    raceSegmentViewModel.IsEdited,
                    raceSegmentViewModel.IsValid,
                    raceSegmentViewModel.MicrosecondsUTC,
                    raceSegmentViewModel.SegmentNumber,
                    raceSegmentViewModel.SegmentTimeSeconds,
                    raceSegmentViewModel.LapNumberStart,
                    raceSegmentViewModel.LapNumberFinish,
                    transactionDbContext);
            }

            // Pit stops, speed traps and joker lanes come from the base class collections.
            foreach (RacePitStopViewModel racePitStopViewModel in base.RacePitStopViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRacePitStop(
                    _raceEntry.LID,
                    racePitStopViewModel.IsEdited,
                    racePitStopViewModel.IsValid,
                    racePitStopViewModel.MicrosecondsUTC,
                    racePitStopViewModel.PitStopNumber,
                    racePitStopViewModel.PitStopTimeSeconds,
                    racePitStopViewModel.LapNumberStart,
                    racePitStopViewModel.LapNumberFinish,
                    transactionDbContext);
            }

            foreach (RaceSpeedTrapViewModel raceSpeedTrapViewModel in base.RaceSpeedTrapViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceSpeedTrap(
                    _raceEntry.LID,
                    raceSpeedTrapViewModel.IsEdited,
                    raceSpeedTrapViewModel.IsValid,
                    raceSpeedTrapViewModel.MicrosecondsUTC,
                    raceSpeedTrapViewModel.SpeedTrapNumber,
                    raceSpeedTrapViewModel.SpeedTrapKPH,
                    raceSpeedTrapViewModel.LapNumberStart,
                    raceSpeedTrapViewModel.LapNumberFinish,
                    transactionDbContext);
            }

            foreach (RaceJokerLaneViewModel raceJokerLaneViewModel in base.RaceJokerLaneViewModels)
            {
                ScoringEngineGlobal.DataManager.CreateRaceJokerLane(
                    _raceEntry.LID,
                    raceJokerLaneViewModel.IsEdited,
                    raceJokerLaneViewModel.IsValid,
                    raceJokerLaneViewModel.MicrosecondsUTC,
                    raceJokerLaneViewModel.JokerLaneNumber,
                    raceJokerLaneViewModel.LapNumber,
                    transactionDbContext);
            }

            // Zeroes the hit timer once the entry has finished.
            _hitTimerSecondsRemaining = TimeSpan.Zero;

            // Runs on every call, even for an entry that was already complete, unlike the call
            // inside the completion block.
            UpdateBackgroundColor();
        }

        /// <summary>
        /// Lets bound views re-read IsRaceFinished after the race's state changes.
        /// </summary>
        public void RefreshIsRaceFinished()
        {
            NotifyPropertyChanged("IsRaceFinished");
        }

        #endregion Race Finish

    }
}
