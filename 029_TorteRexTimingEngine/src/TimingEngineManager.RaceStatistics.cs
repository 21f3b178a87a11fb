/*
 * Derives an entry's race figures from its recorded laps, speed traps, pit stops and adjustments,
 * and decides completion, the leader, finish times, forced staggered starts and time spent under
 * each flag. UpdateRaceEntryStatistics runs two passes over the same entry. The first pass builds
 * lap statistics from a filtered lap list and then applies the adjustments on each field. The
 * second pass counts laps and time from all valid laps and estimates the finish. Adjustments are
 * replayed in DateTimeUTC order, so a later override or shift wins over an earlier one. IsComplete
 * uses the leader from GetLeaderRaceEntryViewModel and the heads-up lap target, both computed
 * beforehand by the caller, and tests both through GetFinishLapMicrosecondsUTC.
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
        /// Recomputes everything about an entry that its laps and adjustments decide: lap
        /// statistics first, then laps, time and finish estimate.
        /// </summary>
        public static void UpdateRaceEntryStatistics(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, StartType startType, long totalCautionMicroseconds, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isLapLimit, long lapLimitCount, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, long? raceStartMicrosecondsUTC, bool isFirstLapAllowedInStatistics, bool isCautionLapsAllowedInStatistics, bool allowJokerLaneLapAsFastestLap)
        {
            // A null entry leaves nothing to update; the other methods of this pass have their own
            // guards for a missing lap list.
            if (raceEntryViewModel == null)
            {
                return;
            }

            // The first pass filters laps by the first-lap, caution and joker-lane options, and
            // the second counts every valid lap. The timeline, caution total, length and lap-limit
            // arguments only feed the second pass.
            UpdateAdjustmentInfluencedSavedStatistics(raceEntryViewModel, startType, raceStartMicrosecondsUTC, isFirstLapAllowedInStatistics, isCautionLapsAllowedInStatistics, allowJokerLaneLapAsFastestLap);
            UpdateAdjustmentInfluencedInMemoryStatistics(raceEntryViewModel, raceTimelineRecordViewModels, startType, totalCautionMicroseconds, lengthType, lengthSeconds, lengthLaps, isLapLimit, lapLimitCount, isAllowLapsAfterTimeExpires, allowLapsAfterTimeExpiresCount, raceStartMicrosecondsUTC);
        }

        /// <summary>
        /// The race-result statistics of an entry, as they stand in memory.
        /// </summary>
        public static void UpdateRaceResultInMemoryStatistics(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, StartType startType, long totalCautionMicroseconds, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isLapLimit, long lapLimitCount, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, long? raceStartMicrosecondsUTC, bool isFirstLapAllowedInStatistics, bool isCautionLapsAllowedInStatistics, bool allowJokerLaneLapAsFastestLap)
        {
            // Every argument is passed through unchanged, so this recomputes the saved lap
            // statistics as well as laps, time and the finish estimate.
            UpdateRaceEntryStatistics(raceEntryViewModel, raceTimelineRecordViewModels, startType, totalCautionMicroseconds, lengthType, lengthSeconds, lengthLaps, isLapLimit, lapLimitCount, isAllowLapsAfterTimeExpires, allowLapsAfterTimeExpiresCount, raceStartMicrosecondsUTC, isFirstLapAllowedInStatistics, isCautionLapsAllowedInStatistics, allowJokerLaneLapAsFastestLap);
        }

        /// <summary>
        /// The saved lap statistics (fastest laps, averages, consecutive laps, consistency, speeds,
        /// pit stops) from the valid laps, then the adjustments made on those fields: an override
        /// replaces the value, an add or subtract shifts it.
        /// </summary>
        public static void UpdateAdjustmentInfluencedSavedStatistics(RaceEntryViewModel raceEntryViewModel, StartType startType, long? raceStartMicrosecondsUTC, bool isFirstLapAllowedInStatistics, bool isCautionLapsAllowedInStatistics, bool allowJokerLaneLapAsFastestLap)
        {
            // Without a lap list the saved statistics keep whatever values they already hold.
            if (raceEntryViewModel == null || raceEntryViewModel.RaceLapViewModels == null)
            {
                return;
            }

            // Breakout laps never count toward statistics. Ordering by crossing time matters
            // because BestConsecutive sums laps that are adjacent in this order.
            var statisticRaceLapViewModels = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid && !x.IsBreakout).OrderBy(x => x.MicrosecondsUTC).ToList();

            if (isFirstLapAllowedInStatistics == false)
            {
                // The filter is on LapNumber, not list position, so the lap numbered 1 is dropped
                // even when earlier laps were made invalid.
                statisticRaceLapViewModels = statisticRaceLapViewModels.Where(x => x.LapNumber != 1).ToList();
            }

            if (isCautionLapsAllowedInStatistics == false)
            {
                statisticRaceLapViewModels = statisticRaceLapViewModels.Where(x => !x.IsCautionLap).ToList();
            }

            // This list holds the fastest-lap candidates: joker-lane laps are dropped unless
            // allowed. Ties on lap time go to the lower lap number, so if laps 3 and 7 both take
            // 42.100 s, FastestLapNumber is 3.
            var fastestRaceLapViewModels = statisticRaceLapViewModels.Where(x => allowJokerLaneLapAsFastestLap || !x.IsJokerLaneLap).OrderBy(x => x.LapTimeSeconds).ThenBy(x => x.LapNumber).ToList();
            // Averages, top-N averages, consecutive sums and consistency use all the statistic
            // laps, including joker-lane laps. Only the three fastest laps come from the candidate
            // list.
            var lapStatistics = CalculateLapStatistics(statisticRaceLapViewModels.Select(x => x.LapTimeSeconds).ToList(), fastestRaceLapViewModels.Select(x => x.LapTimeSeconds).ToList());

            // Adjustments on FastestLap and FastestLapPenalty are merged into one time-ordered
            // sequence for this value.
            raceEntryViewModel.FastestLap = ApplyAdjustments(raceEntryViewModel, lapStatistics.FastestLap, AdjustmentFieldType.FastestLap, AdjustmentFieldType.FastestLapPenalty);
            // The lap number comes straight from the lap list, so an override on FastestLap does
            // not change it.
            raceEntryViewModel.FastestLapNumber = fastestRaceLapViewModels.FirstOrDefault()?.LapNumber;
            raceEntryViewModel.SecondFastestLap = ApplyAdjustments(raceEntryViewModel, lapStatistics.SecondFastestLap, AdjustmentFieldType.SecondFastestLap);
            raceEntryViewModel.ThirdFastestLap = ApplyAdjustments(raceEntryViewModel, lapStatistics.ThirdFastestLap, AdjustmentFieldType.ThirdFastestLap);
            raceEntryViewModel.AverageLap = ApplyAdjustments(raceEntryViewModel, lapStatistics.AverageLap, AdjustmentFieldType.AverageLap);
            raceEntryViewModel.Top5Average = ApplyAdjustments(raceEntryViewModel, lapStatistics.Top5Average, AdjustmentFieldType.Top5Average);
            // Top10Average, Top15Average, StandardDeviation and ConsistencyPercent take no
            // adjustments; they are always the computed values.
            raceEntryViewModel.Top10Average = lapStatistics.Top10Average;
            raceEntryViewModel.Top15Average = lapStatistics.Top15Average;
            raceEntryViewModel.Top2Consecutive = ApplyAdjustments(raceEntryViewModel, lapStatistics.Top2Consecutive, AdjustmentFieldType.Top2Consecutive);
            raceEntryViewModel.Top3Consecutive = ApplyAdjustments(raceEntryViewModel, lapStatistics.Top3Consecutive, AdjustmentFieldType.Top3Consecutive);
            raceEntryViewModel.StandardDeviation = lapStatistics.StandardDeviation;
            raceEntryViewModel.ConsistencyPercent = lapStatistics.ConsistencyPercent;

            // Drag times are measured once and kept, so only an override (which repeats safely) applies to them.
            raceEntryViewModel.ReactionTime = ApplyOverride(raceEntryViewModel, raceEntryViewModel.ReactionTime, AdjustmentFieldType.Reaction);
            raceEntryViewModel.SixtyFootTime = ApplyOverride(raceEntryViewModel, raceEntryViewModel.SixtyFootTime, AdjustmentFieldType.SixtyFt);
            raceEntryViewModel.MidElapsedTime = ApplyOverride(raceEntryViewModel, raceEntryViewModel.MidElapsedTime, AdjustmentFieldType.MidElapsedTime);
            raceEntryViewModel.DialInTime = ApplyOverride(raceEntryViewModel, raceEntryViewModel.DialInTime, AdjustmentFieldType.DialIn);

            // The count check yields null when the entry has no valid speed-trap reading.
            var validRaceSpeedTrapViewModels = raceEntryViewModel.RaceSpeedTrapViewModels.Where(x => x.IsValid).ToList();
            raceEntryViewModel.FastestSpeedTrapKPH = validRaceSpeedTrapViewModels.Count > 0 ? validRaceSpeedTrapViewModels.Max(x => x.SpeedTrapKPH) : null;
            // Only statistic laps are used, so excluded first or caution laps cannot set the
            // fastest race-line speed. Max over nullable values gives null when no lap has one.
            raceEntryViewModel.FastestRaceLineKPH = statisticRaceLapViewModels.Where(x => x.RaceLineKPH != null).Max(x => x.RaceLineKPH);

            // Pit stops are ordered by time so that PitLaneTime is the duration of the latest
            // valid stop, not a total.
            var validRacePitStopViewModels = raceEntryViewModel.RacePitStopViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();
            raceEntryViewModel.PitLaneCount = validRacePitStopViewModels.Count;
            raceEntryViewModel.PitLaneTime = validRacePitStopViewModels.LastOrDefault()?.PitStopTimeSeconds;
        }

        /// <summary>
        /// Laps and time as the race counts them: valid laps (up to the lap limit) plus lap
        /// adjustments, the elapsed time of the last counted lap plus time adjustments, an
        /// override replacing both; and the estimated finish.
        /// </summary>
        public static void UpdateAdjustmentInfluencedInMemoryStatistics(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, StartType startType, long totalCautionMicroseconds, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isLapLimit, long lapLimitCount, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, long? raceStartMicrosecondsUTC)
        {
            // Without a lap list, the completed laps, time and finish estimate keep their previous
            // values.
            if (raceEntryViewModel == null || raceEntryViewModel.RaceLapViewModels == null)
            {
                return;
            }

            // Unlike the statistics pass, this keeps breakout, first and caution laps; any valid
            // lap counts toward the race.
            var validRaceLapViewModels = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();

            // This raw count is taken before the lap limit trims the list and before any
            // adjustment.
            raceEntryViewModel.CompletedLapsBeforeAdjustments = validRaceLapViewModels.Count;

            if (isLapLimit && lapLimitCount > 0 && validRaceLapViewModels.Count > lapLimitCount)
            {
                // Take keeps the earliest laps. For example, with a limit of 20 and 23 valid laps,
                // the 20th lap becomes the last counted lap.
                validRaceLapViewModels = validRaceLapViewModels.Take((int)lapLimitCount).ToList();
            }

            // Null when there are no valid laps; CompletedTime then comes from time adjustments
            // alone.
            RaceLapViewModel lastRaceLapViewModel = validRaceLapViewModels.LastOrDefault();

            raceEntryViewModel.CompletedLaps = validRaceLapViewModels.Count + CalculateAdjustmentLaps(raceEntryViewModel);
            // Time is the elapsed time of the last counted lap. After a lap-limit cut, that is the
            // limit lap, not the latest crossing.
            raceEntryViewModel.CompletedTime = (lastRaceLapViewModel?.ElapsedTimeSeconds ?? 0) + CalculateAdjustmentTime(raceEntryViewModel);
            // This must run after the two assignments above. It overwrites CompletedLaps, and
            // CompletedTime when the override carries a time, so the override wins. Its return
            // value is not needed here.
            OverrideAdjustmentTime(raceEntryViewModel);

            // Estimated finish: the end of the clock in timed races, the laps still to run at the
            // average lap in lap races.
            long? startMicrosecondsUTC = GetRaceEntryStartMicrosecondsUTC(raceEntryViewModel, startType, raceStartMicrosecondsUTC);
            long? finishMicrosecondsUTC = null;

            // Without a known start for this entry there is no estimate, and
            // EstimatedFinishDateTime is set from null.
            if (startMicrosecondsUTC != null)
            {
                if (IsLapsLengthType(lengthType))
                {
                    if (lastRaceLapViewModel != null && lengthLaps > 0)
                    {
                        // The average lap is elapsed time over counted laps; the count is at least
                        // one because a last lap exists. For example, 600 s over 10 laps gives 60
                        // s.
                        decimal averageLapSeconds = lastRaceLapViewModel.ElapsedTimeSeconds / validRaceLapViewModels.Count;
                        // The remaining laps are clamped at zero, so an entry already at or past
                        // the length gets its last lap's time. With 25 laps to run, 10 laps done
                        // and a 60 s average, the finish is 900 s after the last crossing.
                        finishMicrosecondsUTC = lastRaceLapViewModel.MicrosecondsUTC + TimeHelper.ConvertSecondsToMicroseconds(Math.Max(0, lengthLaps - validRaceLapViewModels.Count) * averageLapSeconds);
                    }
                }
                else if (lengthSeconds > 0)
                {
                    // Timed races end at start plus length plus the caution total. This method
                    // takes no pause setting, so the caution total is always added.
                    finishMicrosecondsUTC = startMicrosecondsUTC.Value + TimeHelper.ConvertSecondsToMicroseconds(lengthSeconds) + totalCautionMicroseconds;
                }
            }

            raceEntryViewModel.EstimatedFinishDateTime = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(finishMicrosecondsUTC);
        }

        /// <summary>
        /// Laps added or taken away by adjustments on the lap fields.
        /// </summary>
        private static long CalculateAdjustmentLaps(RaceEntryViewModel raceEntryViewModel)
        {
            // Only the Lap, CompletedLaps and LapCount fields affect laps here; overrides are left
            // to OverrideAdjustmentTime.
            long adjustmentLaps = 0;

            foreach (var raceAdjustmentViewModel in raceEntryViewModel.RaceAdjustmentViewModels)
            {
                if (raceAdjustmentViewModel.AdjustmentFieldType != AdjustmentFieldType.Lap && raceAdjustmentViewModel.AdjustmentFieldType != AdjustmentFieldType.CompletedLaps && raceAdjustmentViewModel.AdjustmentFieldType != AdjustmentFieldType.LapCount)
                {
                    continue;
                }

                switch (raceAdjustmentViewModel.AdjustmentType)
                {
                    case AdjustmentType.Add:
                    case AdjustmentType.Lap:
                    case AdjustmentType.LapAdjustment:
                        // Add, Lap and LapAdjustment all add LongNumber. For example, an Add of 2
                        // and a Subtract of 1 give a net of +1 lap.
                        adjustmentLaps += raceAdjustmentViewModel.LongNumber;
                        break;

                    case AdjustmentType.Subtract:
                        adjustmentLaps -= raceAdjustmentViewModel.LongNumber;
                        break;
                }
            }

            return adjustmentLaps;
        }

        /// <summary>
        /// Seconds added (or taken away) by the entry's adjustments on the lap field.
        /// </summary>
        public static decimal CalculateAdjustmentTime(RaceEntryViewModel raceEntryViewModel)
        {
            if (raceEntryViewModel == null || raceEntryViewModel.RaceAdjustmentViewModels == null)
            {
                return 0;
            }

            decimal adjustmentTime = 0;

            // The Lap field counts here as well as in CalculateAdjustmentLaps, so one Add on it
            // can shift both laps (LongNumber) and seconds (DecimalNumber).
            foreach (var raceAdjustmentViewModel in raceEntryViewModel.RaceAdjustmentViewModels.Where(x => x.AdjustmentFieldType == AdjustmentFieldType.Lap || x.AdjustmentFieldType == AdjustmentFieldType.ElapsedTime))
            {
                // Plain adds, added seconds and time penalties all lengthen the time. A missing
                // DecimalNumber counts as zero, as it does for subtracts.
                if (raceAdjustmentViewModel.AdjustmentType == AdjustmentType.Add || raceAdjustmentViewModel.AdjustmentType == AdjustmentType.TimeAddSeconds || raceAdjustmentViewModel.AdjustmentType == AdjustmentType.PenaltyTime)
                {
                    adjustmentTime += raceAdjustmentViewModel.DecimalNumber ?? 0;
                }
                else if (raceAdjustmentViewModel.AdjustmentType == AdjustmentType.Subtract)
                {
                    adjustmentTime -= raceAdjustmentViewModel.DecimalNumber ?? 0;
                }
            }

            return adjustmentTime;
        }

        /// <summary>
        /// The latest override on the lap field replaces the entry's laps and time; returns the
        /// overriding time, or null when there is no override.
        /// </summary>
        public static decimal? OverrideAdjustmentTime(RaceEntryViewModel raceEntryViewModel)
        {
            if (raceEntryViewModel == null || raceEntryViewModel.RaceAdjustmentViewModels == null)
            {
                return null;
            }

            // The latest override wins by DateTimeUTC. OrderBy is stable, so on equal times the
            // one later in the list is taken.
            var overrideRaceAdjustmentViewModel = raceEntryViewModel.RaceAdjustmentViewModels.Where(x => x.AdjustmentType == AdjustmentType.Override && (x.AdjustmentFieldType == AdjustmentFieldType.Lap || x.AdjustmentFieldType == AdjustmentFieldType.OverrideTime)).OrderBy(x => x.DateTimeUTC).LastOrDefault();

            if (overrideRaceAdjustmentViewModel == null)
            {
                return null;
            }

            // Laps are always replaced, even when the override carries no time.
            raceEntryViewModel.CompletedLaps = overrideRaceAdjustmentViewModel.LongNumber;

            // Without a DecimalNumber, the computed CompletedTime stands and only the laps change.
            if (overrideRaceAdjustmentViewModel.DecimalNumber != null)
            {
                raceEntryViewModel.CompletedTime = overrideRaceAdjustmentViewModel.DecimalNumber.Value;
            }

            return overrideRaceAdjustmentViewModel.DecimalNumber;
        }

        /// <summary>
        /// A statistic after the adjustments made on its field(s): the latest override replaces
        /// it, adds and subtracts shift it.
        /// </summary>
        private static decimal? ApplyAdjustments(RaceEntryViewModel raceEntryViewModel, decimal? value, params AdjustmentFieldType[] adjustmentFieldTypes)
        {
            // The entry itself is not null-checked; the callers in this pass have already rejected
            // a null entry.
            if (raceEntryViewModel.RaceAdjustmentViewModels == null)
            {
                return value;
            }

            // Order matters. For a value of 41.5, an Add of 0.5 followed by an Override of 40.0
            // gives 40.0, while the Override followed by the Add gives 40.5.
            foreach (var raceAdjustmentViewModel in raceEntryViewModel.RaceAdjustmentViewModels.Where(x => adjustmentFieldTypes.Contains(x.AdjustmentFieldType)).OrderBy(x => x.DateTimeUTC))
            {
                switch (raceAdjustmentViewModel.AdjustmentType)
                {
                    case AdjustmentType.Override:
                        // An override without a DecimalNumber clears the statistic to null.
                        value = raceAdjustmentViewModel.DecimalNumber;
                        break;

                    case AdjustmentType.Add:
                        // Shifting a null value keeps it null, so an add or subtract has no effect
                        // until the statistic exists or an earlier override has set it.
                        value = value == null ? null : value + (raceAdjustmentViewModel.DecimalNumber ?? 0);
                        break;

                    case AdjustmentType.Subtract:
                        value = value == null ? null : value - (raceAdjustmentViewModel.DecimalNumber ?? 0);
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// A stored value replaced by the latest override on its field, if any.
        /// </summary>
        private static decimal? ApplyOverride(RaceEntryViewModel raceEntryViewModel, decimal? value, AdjustmentFieldType adjustmentFieldType)
        {
            // A missing adjustment list is handled by the null-conditional, and the stored value
            // is returned as is.
            var overrideRaceAdjustmentViewModel = raceEntryViewModel.RaceAdjustmentViewModels?.Where(x => x.AdjustmentType == AdjustmentType.Override && x.AdjustmentFieldType == adjustmentFieldType).OrderBy(x => x.DateTimeUTC).LastOrDefault();

            // An override with no DecimalNumber clears the stored value.
            return overrideRaceAdjustmentViewModel == null ? value : overrideRaceAdjustmentViewModel.DecimalNumber;
        }

        /// <summary>
        /// Statistics of a run of lap times (in lap order); the fastest laps come from
        /// fastestLapTimes, which may leave some laps out.
        /// </summary>
        private static (decimal? FastestLap, decimal? SecondFastestLap, decimal? ThirdFastestLap, decimal? AverageLap, decimal? Top5Average, decimal? Top10Average, decimal? Top15Average, decimal? Top2Consecutive, decimal? Top3Consecutive, decimal? StandardDeviation, decimal? ConsistencyPercent) CalculateLapStatistics(List<decimal> lapTimes, List<decimal> fastestLapTimes)
        {
            // Sorted copies serve the fastest laps and top-N averages. The unsorted lapTimes keeps
            // lap order for the consecutive sums.
            var sortedFastestLapTimes = fastestLapTimes.OrderBy(x => x).ToList();
            var sortedLapTimes = lapTimes.OrderBy(x => x).ToList();

            // The average is rounded to three decimals; with no laps it is null.
            decimal? average = lapTimes.Count > 0 ? Math.Round(lapTimes.Average(), 3) : null;
            decimal? standardDeviation = null;
            decimal? consistencyPercent = null;

            // Spread needs at least two laps; with one lap both the standard deviation and
            // consistency stay null.
            if (lapTimes.Count > 1)
            {
                decimal mean = lapTimes.Average();
                // This is the population deviation: it divides by the lap count, computed in
                // double and converted back. For laps of 60 and 62, the mean is 61, the squared
                // differences sum to 2, 2 / 2 = 1, and the deviation is 1.000.
                standardDeviation = Math.Round((decimal)Math.Sqrt((double)lapTimes.Sum(x => (x - mean) * (x - mean)) / lapTimes.Count), 3);
                // Consistency uses the unrounded mean. For the 60/62 example it is 100 − 1/61·100
                // ≈ 98.36. A mean of zero or less gives null instead of a division by zero.
                consistencyPercent = mean > 0 ? Math.Round(100 - (standardDeviation.Value / mean * 100), 2) : null;
            }

            return (
                sortedFastestLapTimes.Count > 0 ? sortedFastestLapTimes[0] : null,
                sortedFastestLapTimes.Count > 1 ? sortedFastestLapTimes[1] : null,
                sortedFastestLapTimes.Count > 2 ? sortedFastestLapTimes[2] : null,
                average,
                TopAverage(sortedLapTimes, 5),
                TopAverage(sortedLapTimes, 10),
                TopAverage(sortedLapTimes, 15),
                BestConsecutive(lapTimes, 2),
                BestConsecutive(lapTimes, 3),
                standardDeviation,
                consistencyPercent);
        }

        /// <summary>
        /// Mean of the `count` fastest laps, rounded to three decimals. It is null until at least
        /// `count` laps exist, so 4 laps give no Top5Average.
        /// </summary>
        private static decimal? TopAverage(List<decimal> sortedLapTimes, int count)
        {
            return sortedLapTimes.Count >= count ? Math.Round(sortedLapTimes.Take(count).Average(), 3) : null;
        }

        /// <summary>
        /// Smallest sum, not average, of `count` adjacent laps in lap order. For 60, 58, 59, 61
        /// with a count of 2, the sums are 118, 117 and 120, giving 117. Fewer laps than `count`
        /// gives null.
        /// </summary>
        private static decimal? BestConsecutive(List<decimal> lapTimes, int count)
        {
            decimal? best = null;

            for (int i = 0; i + count <= lapTimes.Count; i++)
            {
                decimal sum = lapTimes.Skip(i).Take(count).Sum();

                if (best == null || sum < best)
                {
                    best = sum;
                }
            }

            return best;
        }

        /// <summary>
        /// The entry that leads: in lap races the first to complete the race length, else the one
        /// with the most laps in the least time. Disqualified entries never lead.
        /// </summary>
        public static RaceEntryViewModel GetLeaderRaceEntryViewModel(IList<RaceEntryViewModel> raceEntryViewModels, LengthType lengthType, long lengthLaps)
        {
            if (raceEntryViewModels == null)
            {
                return null;
            }

            // Null and disqualified entries are removed before either rule, so neither kind can
            // lead.
            var candidateRaceEntryViewModels = raceEntryViewModels.Where(x => x != null && !x.IsDisqualified).ToList();

            if (IsLapsLengthType(lengthType) && lengthLaps > 0)
            {
                // FinishLap is the lengthLaps-th valid lap by crossing time. Entries that have not
                // reached it drop out, and the earliest such crossing leads.
                var finishedLeader = candidateRaceEntryViewModels
                    .Select(x => new { RaceEntryViewModel = x, FinishLap = x.RaceLapViewModels.Where(y => y.IsValid).OrderBy(y => y.MicrosecondsUTC).Skip((int)lengthLaps - 1).FirstOrDefault() })
                    .Where(x => x.FinishLap != null)
                    .OrderBy(x => x.FinishLap.MicrosecondsUTC)
                    .FirstOrDefault();

                // If no entry has reached the race length yet, the leader falls back to the
                // laps-and-time order.
                if (finishedLeader != null)
                {
                    return finishedLeader.RaceEntryViewModel;
                }
            }

            // This fallback reads the adjusted CompletedLaps and CompletedTime, so those must
            // already be up to date. Ties on laps go to the lower time. An empty field gives null.
            return candidateRaceEntryViewModels.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).FirstOrDefault();
        }

        /// <summary>
        /// In heads-up timed races that allow laps after the time expires: the lap count the leader
        /// had when the clock ran out, plus the laps allowed after it. Null while the clock runs or
        /// when the rule does not apply.
        /// </summary>
        public static long? GetHeadsUpAllowLapsAfterTimeExpiresTotalLapTarget(IList<RaceEntryViewModel> raceEntryViewModels, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, LengthType lengthType, StartType startType, long lengthSeconds, long totalCautionMicroseconds, bool isClockPausedUnderCaution)
        {
            // The target exists only for heads-up, timed races that allow laps after time expires
            // and have a positive length.
            if (raceEntryViewModels == null || isAllowLapsAfterTimeExpires == false || startType != StartType.HeadsUp || IsLapsLengthType(lengthType) || lengthSeconds <= 0)
            {
                return null;
            }

            // When the clock pauses under caution, the limit grows by the caution time. For
            // example, 600 s of length and 45 s of caution give 645 s.
            decimal limitSeconds = lengthSeconds + (isClockPausedUnderCaution ? TimeHelper.ConvertMicrosecondsToSeconds(totalCautionMicroseconds) : 0);
            var validRaceLapViewModels = raceEntryViewModels.Where(x => x != null).SelectMany(x => x.RaceLapViewModels.Where(y => y.IsValid)).ToList();

            // Until some lap by any entry reaches the limit, the clock is treated as still
            // running.
            if (validRaceLapViewModels.Any(x => x.ElapsedTimeSeconds >= limitSeconds) == false)
            {
                return null;
            }

            // For each entry, count the valid laps crossed before the limit, and take the highest
            // count.
            long lapsAtExpiry = raceEntryViewModels.Where(x => x != null).Select(x => (long)x.RaceLapViewModels.Count(y => y.IsValid && y.ElapsedTimeSeconds < limitSeconds)).DefaultIfEmpty(0).Max();

            // At least one lap is always added after expiry. A leader with 12 laps and a count of
            // 2 gives 14; a count of 0 gives 13.
            return lapsAtExpiry + Math.Max(1, allowLapsAfterTimeExpiresCount);
        }

        /// <summary>
        /// Whether an entry has finished. Lap races: the race length in laps, or, once the leader
        /// has finished, the next lap after the leader's finish when the race ends that way. Timed
        /// races: the first lap crossed after the clock (paused under caution when so set) ran
        /// out, plus any laps allowed after it (in heads-up races the leader's lap target). A lap
        /// limit finishes any race.
        /// </summary>
        public static bool IsComplete(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, bool isAutoCompleteEnabled, RaceEntryViewModel leaderRaceEntryViewModel, long totalCautionMicroseconds, bool isClockPausedUnderCaution, bool isLapLimit, long lapLimitCount, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, bool isFinalLapAfterLeaderFinishes, StartType startType, LengthType lengthType, long lengthSeconds, long lengthLaps, long? headsUpAllowLapsAfterTimeExpiresTotalLapTarget)
        {
            // With auto-complete off, no entry is ever marked complete here.
            if (raceEntryViewModel == null || raceEntryViewModel.RaceLapViewModels == null || isAutoCompleteEnabled == false)
            {
                return false;
            }

            var validRaceLapViewModels = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();

            if (validRaceLapViewModels.Count == 0)
            {
                return false;
            }

            // The lap limit is checked first and finishes any race type once reached, whatever the
            // length rules say.
            if (isLapLimit && lapLimitCount > 0 && validRaceLapViewModels.Count >= lapLimitCount)
            {
                return true;
            }

            RaceLapViewModel lastRaceLapViewModel = validRaceLapViewModels.Last();

            // Once the leader has finished, everyone finishes on the next lap they complete.
            if (isFinalLapAfterLeaderFinishes && leaderRaceEntryViewModel != null && leaderRaceEntryViewModel != raceEntryViewModel)
            {
                long? leaderFinishMicrosecondsUTC = GetFinishLapMicrosecondsUTC(leaderRaceEntryViewModel, lengthType, lengthSeconds, lengthLaps, isClockPausedUnderCaution, totalCautionMicroseconds, isAllowLapsAfterTimeExpires, allowLapsAfterTimeExpiresCount, startType, headsUpAllowLapsAfterTimeExpiresTotalLapTarget);

                // Only a lap crossed strictly after the leader's finishing crossing counts.
                if (leaderFinishMicrosecondsUTC != null && lastRaceLapViewModel.MicrosecondsUTC > leaderFinishMicrosecondsUTC)
                {
                    return true;
                }
            }

            return GetFinishLapMicrosecondsUTC(raceEntryViewModel, lengthType, lengthSeconds, lengthLaps, isClockPausedUnderCaution, totalCautionMicroseconds, isAllowLapsAfterTimeExpires, allowLapsAfterTimeExpiresCount, startType, headsUpAllowLapsAfterTimeExpiresTotalLapTarget) != null;
        }

        /// <summary>
        /// The time of the lap on which an entry completes the race by its own laps, or null.
        /// </summary>
        private static long? GetFinishLapMicrosecondsUTC(RaceEntryViewModel raceEntryViewModel, LengthType lengthType, long lengthSeconds, long lengthLaps, bool isClockPausedUnderCaution, long totalCautionMicroseconds, bool isAllowLapsAfterTimeExpires, long allowLapsAfterTimeExpiresCount, StartType startType, long? headsUpAllowLapsAfterTimeExpiresTotalLapTarget)
        {
            // Laps are in crossing order so that index n−1 is the entry's nth valid lap.
            var validRaceLapViewModels = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();

            if (IsLapsLengthType(lengthType))
            {
                if (lengthLaps <= 0 || validRaceLapViewModels.Count < lengthLaps)
                {
                    return null;
                }

                // In lap races, the finish is the crossing of the lap numbered lengthLaps; later
                // laps do not move it.
                return validRaceLapViewModels[(int)lengthLaps - 1].MicrosecondsUTC;
            }

            if (lengthSeconds <= 0)
            {
                return null;
            }

            // In heads-up races with a target, the finish is the crossing of the target lap, and
            // the elapsed-time rule below is skipped.
            if (startType == StartType.HeadsUp && headsUpAllowLapsAfterTimeExpiresTotalLapTarget != null)
            {
                return validRaceLapViewModels.Count >= headsUpAllowLapsAfterTimeExpiresTotalLapTarget ? validRaceLapViewModels[(int)headsUpAllowLapsAfterTimeExpiresTotalLapTarget.Value - 1].MicrosecondsUTC : null;
            }

            decimal limitSeconds = lengthSeconds + (isClockPausedUnderCaution ? TimeHelper.ConvertMicrosecondsToSeconds(totalCautionMicroseconds) : 0);
            // The first lap whose elapsed time reaches the limit is the first lap after time
            // expires.
            int firstLapAfterTimeIndex = validRaceLapViewModels.FindIndex(x => x.ElapsedTimeSeconds >= limitSeconds);

            if (firstLapAfterTimeIndex < 0)
            {
                return null;
            }

            // That crossing lap counts as the first allowed lap, so N allowed laps add N−1 more.
            // For example, with 3 allowed and the first lap after time at index 9, the finish is
            // index 11; with only 11 laps so far the result is null.
            int finishLapIndex = firstLapAfterTimeIndex + (isAllowLapsAfterTimeExpires ? (int)Math.Max(0, allowLapsAfterTimeExpiresCount - 1) : 0);

            return finishLapIndex < validRaceLapViewModels.Count ? validRaceLapViewModels[finishLapIndex].MicrosecondsUTC : null;
        }

        /// <summary>
        /// On finishing, the entry is no longer a non-starter or non-finisher.
        /// </summary>
        public static void PerformDriverFinishRaceResultsAdjustments(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, StartType startType)
        {
            if (raceEntryViewModel == null)
            {
                return;
            }

            // Both flags are cleared together, so a finished entry carries neither status.
            raceEntryViewModel.IsDidNotStart = false;
            raceEntryViewModel.IsDidNotFinish = false;
        }

        /// <summary>
        /// An entry that is not complete once the race is over (a checkered flag stands in the
        /// timeline) did not finish, or, without any valid lap or drag start, did not start.
        /// </summary>
        public static void PerformDriverUnFinishRaceResultsAdjustments(RaceEntryViewModel raceEntryViewModel, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, StartType startType)
        {
            if (raceEntryViewModel == null || raceTimelineRecordViewModels == null)
            {
                return;
            }

            // Nothing changes until a checkered flag appears in the timeline.
            if (raceTimelineRecordViewModels.Any(x => x.FlagType == FlagType.Checkered) == false)
            {
                return;
            }

            // Drag races count as started once a drag start time exists; other races count as
            // started once any valid lap exists.
            bool isStarted = startType == StartType.DragRace ? raceEntryViewModel.DragRaceStartMicrosecondsUTC != null : raceEntryViewModel.RaceLapViewModels.Any(x => x.IsValid);

            // This method does not test completion. It marks exactly one of the two statuses,
            // depending on whether the entry started.
            raceEntryViewModel.IsDidNotStart = !isStarted;
            raceEntryViewModel.IsDidNotFinish = isStarted;
        }

        /// <summary>
        /// When the entry finished: the end of its drag run, else its last valid lap once complete.
        /// </summary>
        public static long? CalculateFinishMicrosecondsUTC(RaceEntryViewModel raceEntryViewModel, StartType startType, long? raceStartMicrosecondsUTC)
        {
            if (raceEntryViewModel == null)
            {
                return null;
            }

            if (startType == StartType.DragRace)
            {
                // Without both a drag start and a final elapsed time, there is no drag finish.
                if (raceEntryViewModel.DragRaceStartMicrosecondsUTC == null || raceEntryViewModel.FinalElapsedTime == null)
                {
                    return null;
                }

                return raceEntryViewModel.DragRaceStartMicrosecondsUTC.Value + TimeHelper.ConvertSecondsToMicroseconds(raceEntryViewModel.FinalElapsedTime.Value);
            }

            // This reads the stored IsComplete flag, so its result follows whatever last set that
            // flag.
            if (raceEntryViewModel.IsComplete == false)
            {
                return null;
            }

            // This is the latest valid lap, which is later than the finishing lap when laps were
            // recorded after it.
            return raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).LastOrDefault()?.MicrosecondsUTC;
        }

        /// <summary>
        /// The forced staggered start for the entries still waiting, once at least one entry has
        /// started: the race start, or the first entry's start, plus forcedStartSeconds.
        /// </summary>
        public static long? CalculateForcedStartMicrosecondsUTC(IList<RaceEntryViewModel> raceEntryViewModels, ForcedStartType forcedStartType, long forcedStartSeconds, long? raceStartMicrosecondsUTC)
        {
            if (raceEntryViewModels == null || raceStartMicrosecondsUTC == null)
            {
                return null;
            }

            // Entries already given a forced start are left out, so only real starts set the base
            // time.
            var startedRaceEntryViewModels = raceEntryViewModels.Where(x => x.StaggeredStartMicrosecondsUTC != null && !x.IsStaggeredStartForced).ToList();

            if (startedRaceEntryViewModels.Count == 0)
            {
                return null;
            }

            // For RelativeToRaceStart the base is the race start; for any other type it is the
            // earliest real staggered start. For example, with a first start 8 s after the race
            // start and a 30 s forced start, the result is 38 s after the race start.
            long baseMicrosecondsUTC = forcedStartType == ForcedStartType.RelativeToRaceStart ? raceStartMicrosecondsUTC.Value : startedRaceEntryViewModels.Min(x => x.StaggeredStartMicrosecondsUTC.Value);

            return baseMicrosecondsUTC + TimeHelper.ConvertSecondsToMicroseconds(forcedStartSeconds);
        }

        /// <summary>
        /// Gives every entry without a staggered start the forced start; true when any was forced.
        /// </summary>
        public static bool CheckForPlusApplyForcedStaggeredStart(IList<RaceEntryViewModel> raceEntryViewModels, long forcedStartMicrosecondsUTC)
        {
            if (raceEntryViewModels == null)
            {
                return false;
            }

            bool isApplied = false;

            // Disqualified entries never get a forced start. IsStaggeredStartForced marks these
            // starts so that CalculateForcedStartMicrosecondsUTC does not treat them as real
            // starts.
            foreach (var raceEntryViewModel in raceEntryViewModels.Where(x => x.StaggeredStartMicrosecondsUTC == null && !x.IsDisqualified))
            {
                raceEntryViewModel.StaggeredStartMicrosecondsUTC = forcedStartMicrosecondsUTC;
                raceEntryViewModel.StaggeredStartLapType = PassingRecordType.Passing;
                raceEntryViewModel.IsStaggeredStartForced = true;
                isApplied = true;
            }

            // False when no entry was waiting, so callers can tell whether anything changed.
            return isApplied;
        }

        /// <summary>
        /// Microseconds between start and end (now, when the race has not ended) spent under a
        /// caution flag.
        /// </summary>
        public static long CalculateTotalCautionMicroseconds(long? startMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, long? endMicrosecondsUTC)
        {
            // The same segment sum as for a single flag, with the caution test deciding which
            // flags count.
            return SumFlagMicroseconds(startMicrosecondsUTC, raceTimelineRecordViewModels, endMicrosecondsUTC, IsCautionFlagType);
        }

        /// <summary>
        /// Microseconds between start and end (now, when the race has not ended) under the given
        /// flag; before any flag the race runs green.
        /// </summary>
        public static long CalculateMicrosecondsByFlagType(long? startMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, long? endMicrosecondsUTC, FlagType flagType)
        {
            // Only segments under exactly this flag are counted.
            return SumFlagMicroseconds(startMicrosecondsUTC, raceTimelineRecordViewModels, endMicrosecondsUTC, x => x == flagType);
        }

        private static long SumFlagMicroseconds(long? startMicrosecondsUTC, List<RaceTimelineRecordViewModel> raceTimelineRecordViewModels, long? endMicrosecondsUTC, Func<FlagType, bool> isCounted)
        {
            // With no start there is no race time, so the total is zero.
            if (startMicrosecondsUTC == null)
            {
                return 0;
            }

            // An open race is measured up to the current time.
            long endValue = endMicrosecondsUTC ?? TimeHelper.MicrosecondsUTCNow;
            // Only records that carry a flag and fall before the end matter, and they are sorted
            // so that segments follow each other in time.
            var flagRecords = (raceTimelineRecordViewModels ?? new List<RaceTimelineRecordViewModel>()).Where(x => x.FlagType != null && x.MicrosecondsUTC < endValue).OrderBy(x => x.MicrosecondsUTC).ToList();

            // The flag in force at the start is the last one raised at or before it.
            FlagType currentFlagType = flagRecords.Where(x => x.MicrosecondsUTC <= startMicrosecondsUTC).Select(x => x.FlagType.Value).DefaultIfEmpty(FlagType.Green).Last();
            // Each segment runs from its start to the next flag change; a record exactly at the
            // start is treated as already in force.
            long segmentStart = startMicrosecondsUTC.Value;
            long total = 0;

            // Each later flag closes the segment of the flag before it. For example, with a start
            // at 0, yellow at 100, green at 250 and the end at 400, only 100–250 is caution,
            // giving 150.
            foreach (var flagRecord in flagRecords.Where(x => x.MicrosecondsUTC > startMicrosecondsUTC))
            {
                if (isCounted(currentFlagType))
                {
                    total += flagRecord.MicrosecondsUTC - segmentStart;
                }

                currentFlagType = flagRecord.FlagType.Value;
                segmentStart = flagRecord.MicrosecondsUTC;
            }

            // The last flag's segment stays open up to the end and is counted if it is long enough
            // to be positive.
            if (isCounted(currentFlagType) && endValue > segmentStart)
            {
                total += endValue - segmentStart;
            }

            return total;
        }

        #endregion
    }
}
