/*
 * Turns one timing passing into the race records it produces for one entry (lap, sector, segment,
 * pit stop, speed trap, joker lane) and advances the state kept on that RaceEntryViewModel.
 * ProcessPassingRecord runs the steps in a fixed order. The pit-lane and joker-lane steps set
 * flags on the entry that ProcessRaceLap then reads. ProcessRaceLap raises
 * CompletedLapsBeforeAdjustments, which later steps use for their lap numbers. Flag records in the
 * race timeline decide whether a crossing is allowed and whether a lap counts as a caution lap.
 * Records are only returned; the entry's record lists grow elsewhere, and the counts here read
 * those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.TimingEngine
{
    public static partial class TimingEngineManager
    {
        #region Methods

        /// <summary>
        /// Runs one passing through a race entry: staggered and drag starts, hole-shot, speed trap,
        /// pit lane, joker lane, the lap, the sector and the segment. The new records are returned;
        /// the caller adds them to the entry's lists. The first value is true when this passing
        /// became the entry's staggered start, and then nothing else is recorded.
        /// </summary>
        public static (bool isStaggeredStartForced, RaceLapViewModel raceLapViewModel, RaceSectorViewModel raceSectorViewModel, RaceSegmentViewModel raceSegmentViewModel, RacePitStopViewModel racePitStopViewModel, RaceSpeedTrapViewModel raceSpeedTrapViewModel, RaceJokerLaneViewModel raceJokerLaneViewModel) ProcessPassingRecord(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, bool isHeadsUpHoleShotTimeCalculated, decimal trackLengthMeters, LapMode lapMode, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, HeadsUpFirstLapType headsUpFirstLapType, decimal headsUpFirstLapAlternativeMinimumLapTimeSeconds, SplitEnforcementType splitEnforcementType, bool isOnlyCountSectorsAfterHoleshot, List<RaceSplitSettingViewModel> raceSplitSettingViewModels, bool isJokerLaneCountedImmediately, long jokerLaneMaximumCountsPerLap, decimal jokerLaneMinimumLapTimeSeconds, bool isInvalidAfterJokerLane, long invalidAfterJokerLaneCount, decimal pitLaneMinimumTimeSeconds, long pitLaneFinishLineTimeoutSeconds, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isLapLimit, long lapLimitCount, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, StartType startType, long? raceStartMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, long totalCautionMicroseconds)
        {
            // With no race start time nothing is processed and no entry state changes, so a
            // passing that arrives before the race starts is simply dropped.
            if (raceEntryViewModel == null || passingRecordViewModel == null || raceStartMicrosecondsUTC == null)
            {
                return (false, null, null, null, null, null, null);
            }

            long raceStartMicrosecondsUTCValue = raceStartMicrosecondsUTC.Value;

            // The sector step therefore always receives a list, even when the race has no split
            // settings.
            if (raceSplitSettingViewModels == null)
            {
                raceSplitSettingViewModels = new List<RaceSplitSettingViewModel>();
            }

            // Returning here skips every later step, so the entry's lap, pit, joker, speed-trap
            // and split state stay exactly as they were for this passing.
            if (CheckForStaggeredStart(splitEnforcementType, startType, raceEntryViewModel, passingRecordViewModel, raceStartMicrosecondsUTCValue, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag))
            {
                return (true, null, null, null, null, null, null);
            }

            // Reaction time is only worked out when the drag-start step reports true; a null
            // timeline is swapped for an empty list for this call alone.
            if (ProcessDragRaceStart(raceEntryViewModel, passingRecordViewModel, startType))
            {
                CalculateReactionTime(raceEntryViewModel, startType, raceStartMicrosecondsUTCValue, raceTimelineRecordViewModels ?? new List<RaceTimelineRecordViewModel>());
            }

            // These timing steps run on every passing that gets past the staggered-start check,
            // before any record is built.
            ProcessHoleShot(raceEntryViewModel, passingRecordViewModel, startType, raceStartMicrosecondsUTCValue, isHeadsUpHoleShotTimeCalculated);
            ProcessSixtyFootTime(raceEntryViewModel, passingRecordViewModel, startType);
            ProcessMidElapsedTime(raceEntryViewModel, passingRecordViewModel, startType);
            ProcessFinalElapsedTime(raceEntryViewModel, passingRecordViewModel, startType);

            // Speed trap, pit lane and joker lane run before the lap step. Their lap numbers
            // therefore use the lap count before this passing closes a lap. The flags they set
            // (IsPitLaneLap, PitLaneOrderNumberActive, IsJokerLaneLap, IsInvalidJokerLaneLap) are
            // also in place when ProcessRaceLap reads them. Example: a joker trigger and the lap
            // line on one passing mark the closing lap as a joker lap.
            RaceSpeedTrapViewModel raceSpeedTrapViewModel = ProcessRaceSpeedTrap(raceEntryViewModel, passingRecordViewModel, isSpeedTrapMaximumEnabled, speedTrapMaximumSpeedKPH);
            RacePitStopViewModel racePitStopViewModel = ProcessRacePitLane(raceEntryViewModel, passingRecordViewModel, pitLaneMinimumTimeSeconds, pitLaneFinishLineTimeoutSeconds);
            RaceJokerLaneViewModel raceJokerLaneViewModel = ProcessRaceJokerLane(raceEntryViewModel, passingRecordViewModel, isJokerLaneCountedImmediately, jokerLaneMaximumCountsPerLap, isInvalidAfterJokerLane, invalidAfterJokerLaneCount, startType, raceStartMicrosecondsUTCValue);

            // Captured before the lap step so the segment's finish lap is the lap in progress at
            // this crossing. Example: with 4 laps completed, a passing that closes valid lap 5 and
            // changes segment gives LapNumberFinish 5, although the count becomes 5 afterwards.
            long lapNumberInProgress = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;

            // The lap is counted first, so a sector switched on this passing starts on the next raw
            // lap; the sector record still ends in the lap just closed, since the count after
            // adjustments it reads is only raised by the statistics afterwards.
            RaceLapViewModel raceLapViewModel = ProcessRaceLap(raceEntryViewModel, passingRecordViewModel, isHeadsUpHoleShotTimeCalculated, trackLengthMeters, minimumLapTimeSeconds, maximumLapTimeSeconds, headsUpFirstLapType, headsUpFirstLapAlternativeMinimumLapTimeSeconds, isJokerLaneCountedImmediately, jokerLaneMinimumLapTimeSeconds, lengthType, lengthSeconds, lengthLaps, isLapLimit, lapLimitCount, startType, raceStartMicrosecondsUTCValue, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag, totalCautionMicroseconds);
            RaceSectorViewModel raceSectorViewModel = ProcessSectorChange(raceEntryViewModel, passingRecordViewModel, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag, headsUpFirstLapType, splitEnforcementType, isOnlyCountSectorsAfterHoleshot, raceSplitSettingViewModels, startType, raceStartMicrosecondsUTCValue);
            RaceSegmentViewModel raceSegmentViewModel = ProcessSegmentChange(raceEntryViewModel, passingRecordViewModel, lapNumberInProgress, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag, startType, raceStartMicrosecondsUTCValue);

            // A split follows every split line the entry crosses in order.
            if (passingRecordViewModel.SplitOrderNumberBefore != passingRecordViewModel.SplitOrderNumberAfter && passingRecordViewModel.IsEditedAndInvalid == false)
            {
                // This runs after the lap step, so a split started on a lap-line crossing begins
                // on the next lap. Example: 4 laps completed, this passing closes valid lap 5, so
                // SplitStartLapNumber becomes 6. Passings edited as invalid leave the split
                // untouched.
                raceEntryViewModel.CurrentSplitNumberBeforeAdjustments = passingRecordViewModel.SplitOrderNumberAfter;
                raceEntryViewModel.SplitStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                raceEntryViewModel.SplitStartLapNumber = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;
            }

            return (false, raceLapViewModel, raceSectorViewModel, raceSegmentViewModel, racePitStopViewModel, raceSpeedTrapViewModel, raceJokerLaneViewModel);
        }

        /// <summary>
        /// The moment an entry's race clock starts: its own staggered start in staggered races, the
        /// race start for every other known start type.
        /// </summary>
        private static long? GetRaceEntryStartMicrosecondsUTC(RaceEntryViewModel raceEntryViewModel, StartType startType, long? raceStartMicrosecondsUTC)
        {
            // In staggered races the entry's own start is null until it has one, so callers treat
            // the entry as not yet started: ProcessRaceLap builds no lap and a joker time becomes
            // 0.
            switch (startType)
            {
                case StartType.StaggeredStart:
                    return raceEntryViewModel.StaggeredStartMicrosecondsUTC;

                case StartType.Unknown:
                    return null;

                default:
                    return raceStartMicrosecondsUTC;
            }
        }

        /// <summary>
        /// Builds the lap a lap-counter passing closes, or null when the passing closes none. A lap
        /// runs from the last valid lap (or from the entry's start) and is invalid when it is
        /// quicker than the minimum, or crossed while the flag forbids passing; a lap over the
        /// maximum is invalid and restarts the lap from this crossing. In heads-up races with a
        /// hole-shot, the first crossing is the invalid breakout lap.
        /// </summary>
        private static RaceLapViewModel ProcessRaceLap(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, bool isHeadsUpHoleShotTimeCalculated, decimal trackLengthMeters, decimal minimumLapTimeSeconds, decimal maximumLapTimeSeconds, HeadsUpFirstLapType headsUpFirstLapType, decimal headsUpFirstLapAlternativeMinimumLapTimeSeconds, bool isJokerLaneCountedImmediately, decimal jokerLaneMinimumLapTimeSeconds, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isLapLimit, long lapLimitCount, StartType startType, long raceStartMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, long totalCautionMicroseconds)
        {
            // Only lap-counter passings can close a lap; other lines return before any lap state
            // is read.
            if (passingRecordViewModel.IsLapCounter == false)
            {
                return null;
            }

            // An entry marked complete gets no more laps.
            if (raceEntryViewModel.RaceLapViewModels == null || raceEntryViewModel.IsComplete)
            {
                return null;
            }

            long? startMicrosecondsUTC = GetRaceEntryStartMicrosecondsUTC(raceEntryViewModel, startType, raceStartMicrosecondsUTC);

            // A crossing at or before the entry's own start is not a lap, for example a crossing
            // made before a staggered entry was released.
            if (startMicrosecondsUTC == null || passingRecordViewModel.MicrosecondsUTC <= startMicrosecondsUTC)
            {
                return null;
            }

            // The number of valid laps drives the lap limit, the first-lap test and the number
            // given to the new lap.
            long validLapCount = raceEntryViewModel.RaceLapViewModels.Count(x => x.IsValid);

            // Example: with lapLimitCount 10 and 10 valid laps, further crossings build nothing; a
            // limit of 0 or less switches the check off.
            if (isLapLimit && lapLimitCount > 0 && validLapCount >= lapLimitCount)
            {
                return null;
            }

            // The lap starts at the last valid lap, or at a lap voided for running over the maximum.
            RaceLapViewModel lastRaceLapViewModel = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid || x.IsBreakout || (maximumLapTimeSeconds > 0 && x.LapTimeSeconds > maximumLapTimeSeconds)).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();
            // Laps that are invalid only for being short, for the flag or for the joker are not
            // lap starts. A stray double read therefore doesn't shift the next lap. Example: valid
            // lap at 60.0 s, stray read at 62.0 s (minimum 20 s, so invalid), next crossing at
            // 120.0 s gives a 60.0 s lap measured from 60.0 s. With no lap start found, the lap
            // runs from the entry's start.
            long lapStartMicrosecondsUTC = lastRaceLapViewModel?.MicrosecondsUTC ?? startMicrosecondsUTC.Value;

            // A passing at or before the lap start (out of order or repeated timestamp) builds
            // nothing.
            if (passingRecordViewModel.MicrosecondsUTC <= lapStartMicrosecondsUTC)
            {
                return null;
            }

            decimal lapTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - lapStartMicrosecondsUTC);
            // First lap means no valid lap yet, even when invalid laps exist; the breakout test
            // below instead needs no lap records at all.
            bool isFirstLap = validLapCount == 0;
            bool isValid = true;
            bool isBreakout = false;

            // Only the entry's very first lap record takes this branch. It skips the minimum,
            // maximum, joker and flag checks entirely, and is marked breakout only for the
            // InvalidBreakout type.
            if ((startType == StartType.HeadsUp) && isHeadsUpHoleShotTimeCalculated && raceEntryViewModel.RaceLapViewModels.Count == 0 && (headsUpFirstLapType == HeadsUpFirstLapType.InvalidLap || headsUpFirstLapType == HeadsUpFirstLapType.InvalidBreakout))
            {
                isValid = false;
                isBreakout = headsUpFirstLapType == HeadsUpFirstLapType.InvalidBreakout;
            }
            else
            {
                // The minimums override one another in order: the joker minimum replaces the
                // normal one, then the heads-up alternative replaces both on the first valid lap.
                // Example: normal 30 s, joker 35 s and alternative 10 s on a first heads-up joker
                // lap give 10 s.
                decimal minimumSeconds = minimumLapTimeSeconds;

                if (raceEntryViewModel.IsJokerLaneLap && jokerLaneMinimumLapTimeSeconds > 0)
                {
                    minimumSeconds = jokerLaneMinimumLapTimeSeconds;
                }

                if (startType == StartType.HeadsUp && isFirstLap && headsUpFirstLapAlternativeMinimumLapTimeSeconds > 0)
                {
                    minimumSeconds = headsUpFirstLapAlternativeMinimumLapTimeSeconds;
                }

                if (lapTimeSeconds < minimumSeconds)
                {
                    isValid = false;
                }

                // A maximum of 0 or less is off. A lap over it is invalid, but the filter above
                // still makes it the start of the next lap.
                if (maximumLapTimeSeconds > 0 && lapTimeSeconds > maximumLapTimeSeconds)
                {
                    isValid = false;
                }

                // Set by the joker step when the entry has already taken its allowed jokers, so
                // this lap is void whatever its time.
                if (raceEntryViewModel.IsInvalidJokerLaneLap)
                {
                    isValid = false;
                }

                // A crossing made while the current flag forbids passing is counted but not valid.
                if (IsPassingAllowedAtGivenMicrosecondsUTC(passingRecordViewModel.MicrosecondsUTC, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag) == false)
                {
                    isValid = false;
                }
            }

            // An edited passing carries the user's verdict.
            if (passingRecordViewModel.IsEdited)
            {
                // A null edited field keeps the computed verdict. An edit can even turn the
                // heads-up first lap valid or clear its breakout.
                isValid = passingRecordViewModel.IsValidLap ?? isValid;
                isBreakout = passingRecordViewModel.IsBreakout ?? isBreakout;
            }

            // An invalid lap takes the number of the last valid lap, or 1 before any. Example:
            // with 3 valid laps, a valid crossing is lap 4 and an invalid one is labelled 3.
            long lapNumber = isValid ? validLapCount + 1 : Math.Max(validLapCount, 1);
            // Elapsed time runs from the entry's start, not from the lap start, and feeds the pace
            // average below.
            decimal elapsedTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - startMicrosecondsUTC.Value);

            // A lap counts as a pit lap when the pit flag was set or the entry is still inside a
            // pit lane. It counts as a caution lap when either of its two ends falls under a
            // caution flag. Breakouts are always numbered 1. Race-line speed is metres per second
            // times 3.6, rounded to 3 places: 1000 m in 60 s gives 60.000 km/h.
            var raceLapViewModel = new RaceLapViewModel
            {
                LapType = passingRecordViewModel.Type,
                IsForced = passingRecordViewModel.IsForced,
                IsValid = isValid,
                IsBreakout = isBreakout,
                IsEdited = passingRecordViewModel.IsEdited,
                IsJokerLaneLap = raceEntryViewModel.IsJokerLaneLap,
                IsPitLaneLap = raceEntryViewModel.IsPitLaneLap || raceEntryViewModel.PitLaneOrderNumberActive != null,
                IsCautionLap = IsCautionAtGivenMicrosecondsUTC(lapStartMicrosecondsUTC, raceTimelineRecordViewModels) || IsCautionAtGivenMicrosecondsUTC(passingRecordViewModel.MicrosecondsUTC, raceTimelineRecordViewModels),
                MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                SignalStrength = passingRecordViewModel.SignalStrength,
                LapNumber = isBreakout ? 1 : lapNumber,
                LapTimeSeconds = lapTimeSeconds,
                ElapsedTimeSeconds = elapsedTimeSeconds,
                RaceLineKPH = trackLengthMeters > 0 && lapTimeSeconds > 0 ? Math.Round(trackLengthMeters / lapTimeSeconds * 3.6m, 3) : null
            };

            // Invalid laps change no entry state. A pending joker or pit flag therefore carries on
            // to the next crossing.
            if (isValid)
            {
                // Pace: the laps the average so far gives over the race length, and their time.
                decimal averageLapSeconds = elapsedTimeSeconds / lapNumber;
                // With no usable race length, the pace is just the laps run, and the pace time
                // equals the elapsed time.
                long paceLaps = lapNumber;

                // In lap races the pace is the race length itself; a length of 0 laps falls
                // through to the time branch.
                if (IsLapsLengthType(lengthType) && lengthLaps > 0)
                {
                    paceLaps = lengthLaps;
                }
                else if (lengthSeconds > 0 && averageLapSeconds > 0)
                {
                    // Example: a 1200 s race with 60 s of caution, after 5 valid laps in 300 s (60
                    // s average), gives floor(1260 / 60) = 21 pace laps and 1260.000 s pace time.
                    paceLaps = (long)Math.Floor((lengthSeconds + TimeHelper.ConvertMicrosecondsToSeconds(totalCautionMicroseconds)) / averageLapSeconds);
                }

                raceLapViewModel.PaceLaps = paceLaps;
                raceLapViewModel.PaceTotalTimeSeconds = Math.Round(paceLaps * averageLapSeconds, 3);
                raceEntryViewModel.PaceLaps = raceLapViewModel.PaceLaps;
                raceEntryViewModel.PaceTotalTimeSeconds = raceLapViewModel.PaceTotalTimeSeconds;

                // When jokers aren't counted at the trigger, they are counted here, once the joker
                // lap completes validly.
                if (raceEntryViewModel.IsJokerLaneLap && isJokerLaneCountedImmediately == false)
                {
                    raceEntryViewModel.JokerLanePassedCount = raceEntryViewModel.JokerLanePassedCount + 1;
                }

                // This is the only place the raw completed-lap count rises, which is why the steps
                // run before and after this call see different counts.
                raceEntryViewModel.CompletedLapsBeforeAdjustments = lapNumber;
                raceEntryViewModel.IsJokerLaneLap = false;
                raceEntryViewModel.IsInvalidJokerLaneLap = false;
                // The pit flag survives into the next lap only while the entry is still inside a
                // pit lane.
                raceEntryViewModel.IsPitLaneLap = raceEntryViewModel.PitLaneOrderNumberActive != null;
            }

            return raceLapViewModel;
        }

        /// <summary>
        /// Builds the segment record when a passing moves the entry to another segment, and moves
        /// the entry's current segment; a crossing while the flag forbids passing is recorded
        /// invalid and holds the segment.
        /// </summary>
        private static RaceSegmentViewModel ProcessSegmentChange(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, long lapNumberFinish, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isPassingAllowedDuringYellowFlag, bool isPassingAllowedDuringRedFlag, StartType startType, long raceStartMicrosecondsUTC)
        {
            // Without a segment change the method returns before the try, so the entry's segment
            // state is not touched.
            if (passingRecordViewModel.SegmentOrderNumberBefore == passingRecordViewModel.SegmentOrderNumberAfter)
            {
                return null;
            }

            bool isPreventingSegmentAdvancement = false;

            // The finally block runs UpdateSegmentSwitchInformation on every path after a change,
            // including the null return below. Entering the first segment, or crossing with no
            // known segment start, still starts the entry's segment tracking.
            try
            {
                if (passingRecordViewModel.SegmentOrderNumberBefore == null || raceEntryViewModel.SegmentStartMicrosecondsUTC == null)
                {
                    return null;
                }

                // IsValidSegment is read whether or not the passing was edited; null means valid.
                bool isValid = passingRecordViewModel.IsValidSegment ?? true;

                // If the entry's current segment isn't the one this line ends, the entry skipped a
                // line, so the time covers more than one segment.
                if (raceEntryViewModel.CurrentSegmentNumber != passingRecordViewModel.SegmentOrderNumberBefore)
                {
                    isValid = false;
                }

                decimal segmentTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - raceEntryViewModel.SegmentStartMicrosecondsUTC.Value);

                if (segmentTimeSeconds <= 0)
                {
                    isValid = false;
                }

                // Edited passings skip the flag check. This is the only reason that also keeps the
                // entry in its current segment.
                if (passingRecordViewModel.IsEdited == false && IsPassingAllowedAtGivenMicrosecondsUTC(passingRecordViewModel.MicrosecondsUTC, raceTimelineRecordViewModels, isPassingAllowedDuringYellowFlag, isPassingAllowedDuringRedFlag) == false)
                {
                    isValid = false;
                    isPreventingSegmentAdvancement = true;
                }

                // The record is numbered by the segment being left, not the one entered.
                return new RaceSegmentViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = isValid,
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    SegmentNumber = passingRecordViewModel.SegmentOrderNumberBefore.Value,
                    SegmentTimeSeconds = segmentTimeSeconds,
                    LapNumberStart = raceEntryViewModel.SegmentStartLapNumber,
                    LapNumberFinish = lapNumberFinish
                };
            }
            finally
            {
                UpdateSegmentSwitchInformation(raceEntryViewModel, passingRecordViewModel, isPreventingSegmentAdvancement, startType, raceStartMicrosecondsUTC);
            }
        }

        /// <summary>
        /// A speed trap runs from the line that opens it to the next line, whose distance before it
        /// gives the speed; over the maximum the reading is recorded invalid.
        /// </summary>
        private static RaceSpeedTrapViewModel ProcessRaceSpeedTrap(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, bool isSpeedTrapMaximumEnabled, decimal speedTrapMaximumSpeedKPH)
        {
            RaceSpeedTrapViewModel raceSpeedTrapViewModel = null;

            // A trap closes only when the line ends the trap the entry has open and its start time
            // is known; otherwise any open trap stays open.
            if (passingRecordViewModel.SpeedTrapOrderNumberBefore != null && raceEntryViewModel.SpeedTrapOrderNumberActive == passingRecordViewModel.SpeedTrapOrderNumberBefore && raceEntryViewModel.SpeedTrapStartMicrosecondsUTC != null)
            {
                decimal speedTrapTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - raceEntryViewModel.SpeedTrapStartMicrosecondsUTC.Value);

                // Example: a 50 m trap crossed in 2 s gives 50 / 2 × 3.6 = 90.000 km/h; a zero or
                // negative time or a missing length gives no reading.
                if (speedTrapTimeSeconds > 0 && passingRecordViewModel.SpeedTrapBeforeLengthMeters != null && passingRecordViewModel.SpeedTrapBeforeLengthMeters > 0)
                {
                    decimal speedTrapKPH = Math.Round(passingRecordViewModel.SpeedTrapBeforeLengthMeters.Value / speedTrapTimeSeconds * 3.6m, 3);

                    raceSpeedTrapViewModel = new RaceSpeedTrapViewModel
                    {
                        IsEdited = passingRecordViewModel.IsEdited,
                        IsValid = !(isSpeedTrapMaximumEnabled && speedTrapKPH > speedTrapMaximumSpeedKPH),
                        MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                        SpeedTrapNumber = passingRecordViewModel.SpeedTrapOrderNumberBefore.Value,
                        SpeedTrapKPH = speedTrapKPH,
                        SpeedTrapTimeSeconds = speedTrapTimeSeconds,
                        LapNumberStart = raceEntryViewModel.SpeedTrapStartLapNumber,
                        LapNumberFinish = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1
                    };
                }

                // The trap is cleared even when no reading was built, so one bad crossing can't
                // leave it open.
                raceEntryViewModel.SpeedTrapOrderNumberActive = null;
                raceEntryViewModel.SpeedTrapStartMicrosecondsUTC = null;
            }

            // One line can close a trap and open the next. A line whose after-trap equals its
            // before-trap opens nothing.
            if (passingRecordViewModel.SpeedTrapOrderNumberAfter != null && passingRecordViewModel.SpeedTrapOrderNumberAfter != passingRecordViewModel.SpeedTrapOrderNumberBefore)
            {
                raceEntryViewModel.SpeedTrapOrderNumberActive = passingRecordViewModel.SpeedTrapOrderNumberAfter;
                raceEntryViewModel.SpeedTrapStartMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                raceEntryViewModel.SpeedTrapStartLapNumber = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;
            }

            return raceSpeedTrapViewModel;
        }

        /// <summary>
        /// Entering the pit lane opens a stop; leaving it closes the stop, valid when it lasted the
        /// minimum. A lap-counter crossing later than the finish-line timeout after entering drops
        /// an open stop whose exit was never seen.
        /// </summary>
        private static RacePitStopViewModel ProcessRacePitLane(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, decimal pitLaneMinimumTimeSeconds, long pitLaneFinishLineTimeoutSeconds)
        {
            // A stop closes when the line leaves the pit lane the entry is in and the entry's
            // entry time is known.
            if (raceEntryViewModel.PitLaneOrderNumberActive != null && raceEntryViewModel.PitLaneInMicrosecondsUTC != null && passingRecordViewModel.PitLaneOrderNumberBefore != null && passingRecordViewModel.PitLaneOrderNumberBefore == raceEntryViewModel.PitLaneOrderNumberActive && passingRecordViewModel.PitLaneOrderNumberAfter != passingRecordViewModel.PitLaneOrderNumberBefore)
            {
                decimal pitStopTimeSeconds = TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - raceEntryViewModel.PitLaneInMicrosecondsUTC.Value);
                // Example: with a 20 s minimum, an 18.5 s stop is recorded invalid and is not
                // added to the entry's pit count or times.
                bool isValid = pitStopTimeSeconds >= pitLaneMinimumTimeSeconds;

                // The start lap counts valid laps completed at or before the pit entry, plus one.
                // The finish lap is the lap in progress now, since the lap step runs later.
                var racePitStopViewModel = new RacePitStopViewModel
                {
                    IsEdited = passingRecordViewModel.IsEdited,
                    IsValid = isValid,
                    MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                    PitStopNumber = raceEntryViewModel.PitLaneOrderNumberActive.Value,
                    PitStopTimeSeconds = pitStopTimeSeconds,
                    LapNumberStart = raceEntryViewModel.RaceLapViewModels.Count(x => x.IsValid && x.MicrosecondsUTC <= raceEntryViewModel.PitLaneInMicrosecondsUTC) + 1,
                    LapNumberFinish = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1
                };

                if (isValid)
                {
                    raceEntryViewModel.PitLaneCount = raceEntryViewModel.PitLaneCount + 1;
                    raceEntryViewModel.PitLaneTime = pitStopTimeSeconds;
                    raceEntryViewModel.PitLaneLastEnterTime = TimeSpan.FromSeconds((double)pitStopTimeSeconds);
                }

                // If the line leads into another pit lane, a new stop starts at this crossing;
                // otherwise the entry leaves the pit lane.
                raceEntryViewModel.PitLaneOrderNumberActive = passingRecordViewModel.PitLaneOrderNumberAfter;
                raceEntryViewModel.PitLaneInMicrosecondsUTC = passingRecordViewModel.PitLaneOrderNumberAfter != null ? passingRecordViewModel.MicrosecondsUTC : null;

                return racePitStopViewModel;
            }

            // Only reached when no stop closed above. Setting the pit flag lets the lap step mark
            // the lap being run as a pit lap.
            if (passingRecordViewModel.PitLaneOrderNumberAfter != null && passingRecordViewModel.PitLaneOrderNumberBefore == null)
            {
                raceEntryViewModel.PitLaneOrderNumberActive = passingRecordViewModel.PitLaneOrderNumberAfter;
                raceEntryViewModel.PitLaneInMicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC;
                raceEntryViewModel.IsPitLaneLap = true;
                return null;
            }

            // Example: with a 120 s timeout, a lap-line crossing 150 s after pit entry drops the
            // stop with no record. The pit flag stays set, so the lap closed now is still a pit
            // lap, and the lap step clears the flag afterwards because no pit lane is active.
            if (passingRecordViewModel.IsLapCounter && raceEntryViewModel.PitLaneInMicrosecondsUTC != null && pitLaneFinishLineTimeoutSeconds > 0)
            {
                if (passingRecordViewModel.MicrosecondsUTC - raceEntryViewModel.PitLaneInMicrosecondsUTC.Value > TimeHelper.ConvertSecondsToMicroseconds(pitLaneFinishLineTimeoutSeconds))
                {
                    raceEntryViewModel.PitLaneOrderNumberActive = null;
                    raceEntryViewModel.PitLaneInMicrosecondsUTC = null;
                }
            }

            return null;
        }

        /// <summary>
        /// A joker-lane trigger marks the current lap as a joker lap. More jokers in one lap than
        /// the maximum are invalid; once the entry has taken the allowed count, a further joker
        /// voids its lap when the race says so.
        /// </summary>
        private static RaceJokerLaneViewModel ProcessRaceJokerLane(RaceEntryViewModel raceEntryViewModel, PassingRecordViewModel passingRecordViewModel, bool isJokerLaneCountedImmediately, long jokerLaneMaximumCountsPerLap, bool isInvalidAfterJokerLane, long invalidAfterJokerLaneCount, StartType startType, long raceStartMicrosecondsUTC)
        {
            if (passingRecordViewModel.IsJokerLaneTrigger == false)
            {
                return null;
            }

            // Jokers belong to the lap in progress, before the lap step counts any lap closed by
            // this same passing.
            long lapNumber = raceEntryViewModel.CompletedLapsBeforeAdjustments + 1;
            // An edited trigger takes its verdict from IsValidLap; null or unedited starts as
            // valid.
            bool isValid = passingRecordViewModel.IsEdited ? (passingRecordViewModel.IsValidLap ?? true) : true;

            // Example: with a maximum of 1 per lap, a second trigger in the same lap is invalid
            // once the first was valid.
            if (jokerLaneMaximumCountsPerLap > 0 && raceEntryViewModel.RaceJokerLaneViewModels.Count(x => x.IsValid && x.LapNumber == lapNumber) >= jokerLaneMaximumCountsPerLap)
            {
                isValid = false;
            }

            // The counter rises at the trigger or at lap completion, depending on
            // isJokerLaneCountedImmediately. Once it reaches the allowed count, the trigger is
            // invalid and the lap step voids the lap in progress.
            if (isInvalidAfterJokerLane && raceEntryViewModel.JokerLanePassedCount >= invalidAfterJokerLaneCount)
            {
                isValid = false;
                raceEntryViewModel.IsInvalidJokerLaneLap = true;
            }

            RaceLapViewModel lastValidRaceLapViewModel = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();
            // Joker time runs from the last valid lap, or from the entry's start; an entry with no
            // start gets 0.
            long? lapStartMicrosecondsUTC = lastValidRaceLapViewModel?.MicrosecondsUTC ?? GetRaceEntryStartMicrosecondsUTC(raceEntryViewModel, startType, raceStartMicrosecondsUTC);

            // A rejected trigger neither marks the lap as a joker lap nor counts, but it leaves
            // any mark set by an earlier trigger in the same lap.
            if (isValid)
            {
                raceEntryViewModel.IsJokerLaneLap = true;

                if (isJokerLaneCountedImmediately)
                {
                    raceEntryViewModel.JokerLanePassedCount = raceEntryViewModel.JokerLanePassedCount + 1;
                }
            }

            return new RaceJokerLaneViewModel
            {
                IsEdited = passingRecordViewModel.IsEdited,
                IsValid = isValid,
                MicrosecondsUTC = passingRecordViewModel.MicrosecondsUTC,
                JokerLaneNumber = passingRecordViewModel.JokerLaneOrderNumber ?? 1,
                JokerLaneTimeSeconds = lapStartMicrosecondsUTC == null ? 0 : TimeHelper.ConvertMicrosecondsToSeconds(passingRecordViewModel.MicrosecondsUTC - lapStartMicrosecondsUTC.Value),
                LapNumber = lapNumber
            };
        }

        /// <summary>
        /// True when the latest flag at or before microsecondsUTC is a caution flag.
        /// </summary>
        public static bool IsCautionAtGivenMicrosecondsUTC(long microsecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels)
        {
            // With no timeline there is never a caution.
            if (raceTimelineRecordViewModels == null)
            {
                return false;
            }

            // Records without a flag are ignored. OrderByDescending is stable, so among flags with
            // equal times the one listed first wins.
            var flagRaceTimelineRecordViewModel = raceTimelineRecordViewModels.Where(x => x.FlagType != null && x.MicrosecondsUTC <= microsecondsUTC).OrderByDescending(x => x.MicrosecondsUTC).FirstOrDefault();

            // Before the first flag there is no caution.
            return flagRaceTimelineRecordViewModel != null && IsCautionFlagType(flagRaceTimelineRecordViewModel.FlagType.Value);
        }

        private static bool IsCautionFlagType(FlagType flagType)
        {
            // Four flag types count as caution; the lap and timeline checks share this list.
            return flagType == FlagType.Yellow || flagType == FlagType.GreenToYellow || flagType == FlagType.Caution || flagType == FlagType.FULLCOURSEYELLOW;
        }

        private static bool IsLapsLengthType(LengthType lengthType)
        {
            // Fixed-lap races count as lap races for pace, so their pace is the set number of
            // laps.
            return lengthType == LengthType.Laps || lengthType == LengthType.FixedLap;
        }

        #endregion
    }
}
