/*
 * Ranks race entries and derives their standings data, all stored on the view models passed in.
 * Sorting assigns overall and in-class positions. The gap calculation then walks entries in that
 * same position order. Both steps share GetSortingTimeValue and, for gaps, IsClassSortingType, so
 * a gap is measured on the same value the entries were ranked by. Other methods rank sectors and
 * mark fastest-lap and hole-shot leaders, which reads FinalPositionOverall and so needs positions
 * assigned first. Further methods match passings and GPS fixes to entries, apply GPS speed
 * disqualification and replay saved passing edits onto raw passings.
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
        /// Sorts the entries by the sorting type and gives each its overall position and its
        /// position within its class. Disqualified entries come last, then entries without laps.
        /// </summary>
        public static void SortAndAssignRaceEntryViewModelPositions(IList<RaceEntryViewModel> raceEntryViewModels, SortingType sortingType)
        {
            // A null list is ignored, and null items in the list are filtered out below, so they
            // never receive a position.
            if (raceEntryViewModels == null)
            {
                return;
            }

            // Materialised with ToList so positions are written in one fixed order and the class
            // grouping below sees that same order.
            var sortedRaceEntryViewModels = SortRaceEntryViewModels(raceEntryViewModels.Where(x => x != null), sortingType).ToList();

            for (int i = 0; i < sortedRaceEntryViewModels.Count; i++)
            {
                // Positions are 1-based: three sorted entries get 1, 2 and 3.
                sortedRaceEntryViewModels[i].FinalPositionOverall = i + 1;
            }

            // GroupBy keeps each group's elements in source order, so class positions follow
            // overall order. For example, overall order A1, B1, A2, B2 gives class A positions 1,
            // 2 and class B positions 1, 2.
            foreach (var raceClassGroup in sortedRaceEntryViewModels.GroupBy(x => x.RaceClassLID))
            {
                // The counter restarts for each class.
                long positionInClass = 1;

                foreach (var raceEntryViewModel in raceClassGroup)
                {
                    raceEntryViewModel.FinalPositionInClass = positionInClass++;
                }
            }
        }

        /// <summary>
        /// Builds the ranking as a chain of keys, each breaking ties left by the one before.
        /// Because false sorts before true, boolean keys push entries flagged true towards the end.
        /// </summary>
        private static IOrderedEnumerable<RaceEntryViewModel> SortRaceEntryViewModels(IEnumerable<RaceEntryViewModel> raceEntryViewModels, SortingType sortingType)
        {
            // The second key marks an entry with no result: it did not start, or it has no laps,
            // no elapsed time and no fastest lap. Such entries sort after every ranked entry but
            // before disqualified ones.
            var ordered = raceEntryViewModels.OrderBy(x => x.IsDisqualified).ThenBy(x => x.IsDidNotStart || (x.CompletedLaps == 0 && x.FinalElapsedTime == null && x.FastestLap == null));
            // A non-null selector means the sorting type ranks by one time, which replaces the
            // laps-and-time keys below.
            Func<RaceEntryViewModel, decimal?> timeValue = GetSortingTimeValue(sortingType);

            if (timeValue != null)
            {
                // The null check comes first because the default comparer puts null before any
                // value. Without it, untimed entries would lead; with it, they follow all timed
                // ones, and among timed entries the lowest time wins.
                ordered = ordered.ThenBy(x => timeValue(x) == null).ThenBy(x => timeValue(x));
            }
            else if (sortingType == SortingType.OrderNumber || sortingType == SortingType.ByProgram)
            {
                // Both program and order-number sorting keep the entries' listed order.
                ordered = ordered.ThenBy(x => x.OrderNumber);
            }
            else if (sortingType == SortingType.PaceLapCount)
            {
                // More pace laps ranks higher; at equal pace laps, the lower total pace time ranks
                // higher.
                ordered = ordered.ThenByDescending(x => x.PaceLaps).ThenBy(x => x.PaceTotalTimeSeconds);
            }
            else if (sortingType == SortingType.DragRaceResult || sortingType == SortingType.FinalElapsedTimeOnRaceEntryIntoFinishLine)
            {
                // Drag racing: a false start loses, then the run nearest its dial-in (or quickest).
                ordered = ordered.ThenBy(x => x.IsFalseStart).ThenBy(x => x.FinalElapsedTime == null).ThenBy(x => x.FinalElapsedTime - (x.DialInTime ?? 0)).ThenBy(x => x.ReactionTime);
            }
            else
            {
                // Any other sorting type ranks by most completed laps, then by the lower completed
                // time at that lap count.
                ordered = ordered.ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime);
            }

            // Order number is always the final tie-break, so entries that are equal on every other
            // key still get a repeatable order.
            return ordered.ThenBy(x => x.OrderNumber);
        }

        /// <summary>
        /// For sorting types that rank by one time (fastest lap, consecutive laps, averages), the
        /// time an entry is ranked by; null for sorting by laps and time.
        /// </summary>
        private static Func<RaceEntryViewModel, decimal?> GetSortingTimeValue(SortingType sortingType)
        {
            // Several enum members share one accessor. Any type not listed returns null, which
            // sends sorting to the order-number, pace, drag or laps branches, and sends gaps to
            // pace or laps-and-time.
            switch (sortingType)
            {
                case SortingType.FastestLap:
                case SortingType.BestFastestLap:
                case SortingType.ByBestLapTime:
                case SortingType.ByQualifying_FastestRun:
                    return x => x.FastestLap;

                case SortingType.SecondFastestLap:
                    return x => x.SecondFastestLap;

                case SortingType.Top2Consecutive:
                case SortingType.ByTop2Consecutive:
                case SortingType.BestTop2Consecutive:
                case SortingType.Best2Consecutive:
                case SortingType.Consecutive2:
                case SortingType.ByQualifying_Consecutive2:
                    return x => x.Top2Consecutive;

                case SortingType.Top3Consecutive:
                case SortingType.ByTop3Consecutive:
                case SortingType.BestTop3Consecutive:
                case SortingType.Best3Consecutive:
                case SortingType.ByQualifying_Consecutive3:
                    return x => x.Top3Consecutive;

                case SortingType.Top5Average:
                case SortingType.BestTop5Average:
                case SortingType.ByQualifying_5RunAverage:
                    return x => x.Top5Average;

                case SortingType.AverageLap:
                case SortingType.Average:
                    return x => x.AverageLap;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides whether gaps are measured within each class; a null or unlisted value means
        /// overall.
        /// </summary>
        private static bool IsClassSortingType(RaceClassSortingType? raceClassSortingType)
        {
            switch (raceClassSortingType)
            {
                case RaceClassSortingType.Class:
                case RaceClassSortingType.ByClass:
                case RaceClassSortingType.ByClassPosition:
                case RaceClassSortingType.ByRaceClass:
                case RaceClassSortingType.InClass:
                case RaceClassSortingType.PerClass:
                case RaceClassSortingType.PositionInClass:
                case RaceClassSortingType.FinalPositionInClass:
                case RaceClassSortingType.INDIVIDUAL_CLASS:
                case RaceClassSortingType.CustomClass:
                case RaceClassSortingType.ClassOrderNumber:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Laps and time each entry is behind the leader and behind the entry just ahead, overall
        /// or within its class. The entries come in position order. Ranked by one time (fastest
        /// lap and the like), the gap is that time's difference; by laps and time, the laps behind
        /// and the time behind at the same lap. A running staggered race sorted by pace compares
        /// pace.
        /// </summary>
        public static void AssignRaceEntryViewModelTimeLapDifferences(IList<RaceEntryViewModel> raceEntryViewModels, RaceClassSortingType raceClassSortingType, SortingType sortingType, bool isRaceRunning, bool isStaggeredStartSortedByPace, StartType startType)
        {
            // A null list is ignored; null items are filtered out when the groups are built.
            if (raceEntryViewModels == null)
            {
                return;
            }

            bool isClass = IsClassSortingType(raceClassSortingType);
            // Pace gaps apply only while the race is running, with a staggered start, and when
            // that race is sorted by pace.
            bool isPace = isRaceRunning && isStaggeredStartSortedByPace && startType == StartType.StaggeredStart;
            // Uses the same selector as sorting, so a single-time ranking gives single-time gaps.
            Func<RaceEntryViewModel, decimal?> timeValue = GetSortingTimeValue(sortingType);
            // Each group keeps the input order. The input must already be in position order (as
            // left by SortAndAssignRaceEntryViewModelPositions) for the first entry to be the
            // leader.
            var groups = isClass ? raceEntryViewModels.Where(x => x != null).GroupBy(x => x.RaceClassLID).Select(x => x.ToList()).ToList() : new List<List<RaceEntryViewModel>> { raceEntryViewModels.Where(x => x != null).ToList() };

            foreach (var group in groups)
            {
                // The leader's own gap comes out as (0, 0) because CalculateGap returns zero when
                // an entry is compared with itself.
                RaceEntryViewModel leaderRaceEntryViewModel = group.FirstOrDefault();
                RaceEntryViewModel precedingRaceEntryViewModel = null;

                foreach (var raceEntryViewModel in group)
                {
                    var (lapsBehindLeader, timeBehindLeader) = CalculateGap(raceEntryViewModel, leaderRaceEntryViewModel, timeValue, isPace);
                    // The first entry of a group has no entry ahead, so its preceding gaps are
                    // null rather than zero.
                    var (lapsBehindPreceding, timeBehindPreceding) = precedingRaceEntryViewModel == null ? ((long?)null, (decimal?)null) : CalculateGap(raceEntryViewModel, precedingRaceEntryViewModel, timeValue, isPace);

                    // Only one set of fields is written per call; the in-class or overall set not
                    // chosen keeps its earlier values.
                    if (isClass)
                    {
                        raceEntryViewModel.LapsBehindLeaderInClass = lapsBehindLeader;
                        raceEntryViewModel.TimeBehindLeaderInClass = timeBehindLeader;
                        raceEntryViewModel.LapsBehindPrecedingInClass = lapsBehindPreceding;
                        raceEntryViewModel.TimeBehindPrecedingInClass = timeBehindPreceding;
                    }
                    else
                    {
                        raceEntryViewModel.LapsBehindLeaderOverall = lapsBehindLeader;
                        raceEntryViewModel.TimeBehindLeaderOverall = timeBehindLeader;
                        raceEntryViewModel.LapsBehindPrecedingOverall = lapsBehindPreceding;
                        raceEntryViewModel.TimeBehindPrecedingOverall = timeBehindPreceding;
                    }

                    if (precedingRaceEntryViewModel != null)
                    {
                        // The entry ahead records how far it leads the current one, with nulls
                        // stored as 0. In class mode, this is the next entry in the same class.
                        precedingRaceEntryViewModel.LapsAheadOfNext = lapsBehindPreceding ?? 0;
                        precedingRaceEntryViewModel.TimeAheadOfNext = timeBehindPreceding ?? 0;
                    }

                    precedingRaceEntryViewModel = raceEntryViewModel;
                }
            }
        }

        /// <summary>
        /// Returns how many laps and how much time the entry trails the given entry ahead; a
        /// positive value means it is behind.
        /// </summary>
        private static (long? laps, decimal? time) CalculateGap(RaceEntryViewModel raceEntryViewModel, RaceEntryViewModel aheadRaceEntryViewModel, Func<RaceEntryViewModel, decimal?> timeValue, bool isPace)
        {
            // No entry ahead, or the entry compared with itself, gives a zero gap.
            if (aheadRaceEntryViewModel == null || raceEntryViewModel == aheadRaceEntryViewModel)
            {
                return (0, 0);
            }

            // For single-time rankings, laps are always 0 and the time is the plain difference.
            // For example, a fastest lap of 31.2 against 30.5 gives 0.7; if either time is
            // missing, the time is null.
            if (timeValue != null)
            {
                decimal? value = timeValue(raceEntryViewModel);
                decimal? aheadValue = timeValue(aheadRaceEntryViewModel);
                return (0, value == null || aheadValue == null ? null : value - aheadValue);
            }

            if (isPace)
            {
                // Pace laps are subtracted ahead minus behind and pace time behind minus ahead, so
                // both come out positive for a trailing entry.
                return (aheadRaceEntryViewModel.PaceLaps - raceEntryViewModel.PaceLaps, raceEntryViewModel.PaceTotalTimeSeconds - aheadRaceEntryViewModel.PaceTotalTimeSeconds);
            }

            // For example, a leader on 20 laps and an entry on 18 gives 2 laps behind.
            long lapsBehind = aheadRaceEntryViewModel.CompletedLaps - raceEntryViewModel.CompletedLaps;

            if (lapsBehind == 0)
            {
                // On the same lap, the time behind is the difference in completed times: 612.4
                // against 610.0 gives 2.4.
                return (0, raceEntryViewModel.CompletedTime - aheadRaceEntryViewModel.CompletedTime);
            }

            // Laps down: the time behind is measured when the ahead entry completed the same lap.
            var aheadValidRaceLapViewModels = aheadRaceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).ToList();
            // Zero-based index into the ahead entry's valid laps in time order. An entry with 18
            // raw laps uses index 17, the ahead entry's 18th valid lap, and its time is compared
            // with the elapsed time at which the ahead entry finished that lap.
            int lapIndex = (int)raceEntryViewModel.CompletedLapsBeforeAdjustments - 1;
            // If the entry has no raw laps, or the ahead entry has fewer valid laps than that, the
            // time behind is null while the laps behind are still returned.
            decimal? timeBehind = lapIndex >= 0 && lapIndex < aheadValidRaceLapViewModels.Count ? raceEntryViewModel.CompletedTime - aheadValidRaceLapViewModels[lapIndex].ElapsedTimeSeconds : null;

            return (lapsBehind, timeBehind);
        }

        /// <summary>
        /// Laps behind the leader, in class or overall.
        /// </summary>
        public static long? GetLapsBehindLeader(RaceEntryViewModel raceEntryViewModel, RaceClassSortingType? raceClassSortingType)
        {
            // A null entry gives null; class sorting types read the in-class field, all others
            // read the overall field. The three getters below follow the same rule.
            return raceEntryViewModel == null ? null : IsClassSortingType(raceClassSortingType) ? raceEntryViewModel.LapsBehindLeaderInClass : raceEntryViewModel.LapsBehindLeaderOverall;
        }

        /// <summary>
        /// Time behind the leader, in class or overall.
        /// </summary>
        public static decimal? GetTimeBehindLeader(RaceEntryViewModel raceEntryViewModel, RaceClassSortingType? raceClassSortingType)
        {
            return raceEntryViewModel == null ? null : IsClassSortingType(raceClassSortingType) ? raceEntryViewModel.TimeBehindLeaderInClass : raceEntryViewModel.TimeBehindLeaderOverall;
        }

        /// <summary>
        /// Laps behind the entry ahead, in class or overall.
        /// </summary>
        public static long? GetLapsBehindPreceding(RaceEntryViewModel raceEntryViewModel, RaceClassSortingType? raceClassSortingType)
        {
            return raceEntryViewModel == null ? null : IsClassSortingType(raceClassSortingType) ? raceEntryViewModel.LapsBehindPrecedingInClass : raceEntryViewModel.LapsBehindPrecedingOverall;
        }

        /// <summary>
        /// Time behind the entry ahead, in class or overall.
        /// </summary>
        public static decimal? GetTimeBehindPreceding(RaceEntryViewModel raceEntryViewModel, RaceClassSortingType? raceClassSortingType)
        {
            return raceEntryViewModel == null ? null : IsClassSortingType(raceClassSortingType) ? raceEntryViewModel.TimeBehindPrecedingInClass : raceEntryViewModel.TimeBehindPrecedingOverall;
        }

        /// <summary>
        /// Ranks the entries' valid sector of the given number ending in the given lap by how long
        /// each took from its start to the sector, overall and in class, with gaps to the first
        /// and to the one ahead.
        /// </summary>
        public static void AssignRaceSectorViewModelTimeDifferences(IList<RaceEntryViewModel> raceEntryViewModels, long lapNumberFinish, long sectorNumber)
        {
            // A null list is ignored; null items are skipped below.
            if (raceEntryViewModels == null)
            {
                return;
            }

            // For each entry, takes the latest valid sector, by timestamp, with the given lap and
            // sector number. Entries without one are dropped, and their sectors keep their earlier
            // positions and gaps.
            var sectors = raceEntryViewModels.Where(x => x != null)
                .Select(x => new { x.RaceClassLID, Sector = x.RaceSectorViewModels.Where(y => y.IsValid && y.LapNumberFinish == lapNumberFinish && y.SectorNumber == sectorNumber).OrderBy(y => y.MicrosecondsUTC).LastOrDefault() })
                .Where(x => x.Sector != null)
                .OrderBy(x => x.Sector.StartToSectorMicroseconds)
                .ToList();

            // Sectors are in ascending start-to-sector time, so index 0 is the quickest. Gaps are
            // microsecond differences converted to seconds.
            for (int i = 0; i < sectors.Count; i++)
            {
                sectors[i].Sector.PositionOverall = i + 1;
                sectors[i].Sector.TimeBehindLeaderOverall = TimeHelper.ConvertMicrosecondsToSeconds(sectors[i].Sector.StartToSectorMicroseconds - sectors[0].Sector.StartToSectorMicroseconds);
                // The first sector has no sector ahead, so its preceding gap is set to 0.
                sectors[i].Sector.TimeBehindPrecedingOverall = i == 0 ? 0 : TimeHelper.ConvertMicrosecondsToSeconds(sectors[i].Sector.StartToSectorMicroseconds - sectors[i - 1].Sector.StartToSectorMicroseconds);
            }

            // Groups keep the ascending order, so the first sector in each class is that class's
            // quickest and the numbering restarts at 1.
            foreach (var raceClassGroup in sectors.GroupBy(x => x.RaceClassLID))
            {
                var classSectors = raceClassGroup.Select(x => x.Sector).ToList();

                for (int i = 0; i < classSectors.Count; i++)
                {
                    classSectors[i].PositionInClass = i + 1;
                    classSectors[i].TimeBehindLeaderInClass = TimeHelper.ConvertMicrosecondsToSeconds(classSectors[i].StartToSectorMicroseconds - classSectors[0].StartToSectorMicroseconds);
                    classSectors[i].TimeBehindPrecedingInClass = i == 0 ? 0 : TimeHelper.ConvertMicrosecondsToSeconds(classSectors[i].StartToSectorMicroseconds - classSectors[i - 1].StartToSectorMicroseconds);
                }
            }
        }

        /// <summary>
        /// Marks the race's fastest lap and hole-shot holders, whose last lap is the fastest of the
        /// race, and, when the race started on the hole-shot, each entry's hole-shot position and
        /// the places gained since.
        /// </summary>
        public static void UpdateRaceStatisticLeaders(IList<RaceEntryViewModel> raceEntryViewModels, bool isRaceStartWhenHoleShotIsCalculated)
        {
            // A null list is ignored.
            if (raceEntryViewModels == null)
            {
                return;
            }

            var raceEntries = raceEntryViewModels.Where(x => x != null).ToList();
            // Disqualified entries are left out of the race's best lap. Min over an empty nullable
            // sequence gives null, which clears every entry's fastest-lap flag below.
            decimal? fastestLapInRace = raceEntries.Where(x => x.FastestLap != null && !x.IsDisqualified).Min(x => x.FastestLap);
            decimal? fastestHoleShotInRace = raceEntries.Where(x => x.HoleShotTime != null && !x.IsDisqualified).Min(x => x.HoleShotTime);
            // The hole-shot ranking includes disqualified entries, unlike the fastest hole-shot
            // above; ties keep the input order.
            var holeShotOrder = raceEntries.Where(x => x.HoleShotTime != null).OrderBy(x => x.HoleShotTime).ToList();

            foreach (var raceEntryViewModel in raceEntries)
            {
                // The entry's last valid lap by timestamp, or null if it has none.
                RaceLapViewModel lastRaceLapViewModel = raceEntryViewModel.RaceLapViewModels.Where(x => x.IsValid).OrderBy(x => x.MicrosecondsUTC).LastOrDefault();

                // Equality with the minimum means that every entry tied on the race's best lap is
                // flagged.
                raceEntryViewModel.IsFastestLapInRace = fastestLapInRace != null && raceEntryViewModel.FastestLap == fastestLapInRace && !raceEntryViewModel.IsDisqualified;
                // Set only when the entry holds the race's fastest lap and its latest valid lap
                // has exactly that lap time.
                raceEntryViewModel.IsLastLapFastestLapInRace = raceEntryViewModel.IsFastestLapInRace && lastRaceLapViewModel != null && lastRaceLapViewModel.LapTimeSeconds == fastestLapInRace;
                raceEntryViewModel.IsFastestHoleShotInRace = fastestHoleShotInRace != null && raceEntryViewModel.HoleShotTime == fastestHoleShotInRace && !raceEntryViewModel.IsDisqualified;

                if (isRaceStartWhenHoleShotIsCalculated && raceEntryViewModel.HoleShotTime != null)
                {
                    // The differential is the hole-shot place minus the current place, so positive
                    // means places gained. For example, 3rd at the hole-shot and 1st now gives 2.
                    raceEntryViewModel.HoleShotPositionOverall = holeShotOrder.IndexOf(raceEntryViewModel) + 1;
                    // An entry with no current overall position gets a null differential.
                    raceEntryViewModel.HoleShotPositionOverallToCurrentPositionOverallDifferential = raceEntryViewModel.FinalPositionOverall == null ? null : raceEntryViewModel.HoleShotPositionOverall - raceEntryViewModel.FinalPositionOverall;
                }
                else
                {
                    raceEntryViewModel.HoleShotPositionOverall = null;
                    raceEntryViewModel.HoleShotPositionOverallToCurrentPositionOverallDifferential = null;
                }
            }
        }

        /// <summary>
        /// Whether a passing belongs to a race entry: by manual (car) number when the passing has
        /// one, else by transponder (the entry's own or rented), car ID, video frequency, or lane.
        /// </summary>
        public static bool IsPassingRecordMatch(this RaceEntryViewModel raceEntryViewModel, long? manualNumber, TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency, long? laneNumber)
        {
            // A null entry matches nothing.
            if (raceEntryViewModel == null)
            {
                return false;
            }

            // When a manual number is supplied, it alone decides the match, and none of the other
            // identifiers are tried.
            if (manualNumber != null)
            {
                return raceEntryViewModel.ManualNumber == manualNumber;
            }

            if (transponderNumber != null)
            {
                // A rented transponder matches on its number regardless of the transponder type.
                if (raceEntryViewModel.TransponderRentalTransponderNumber == transponderNumber)
                {
                    return true;
                }

                // A null transponder type matches a transponder of any type; a null transponder
                // list gives no match.
                return raceEntryViewModel.RaceTransponderViewModels != null && raceEntryViewModel.RaceTransponderViewModels.Any(x => x.TransponderNumber == transponderNumber && (transponderType == null || x.Type == transponderType));
            }

            if (carID != null)
            {
                return raceEntryViewModel.RaceTransponderViewModels != null && raceEntryViewModel.RaceTransponderViewModels.Any(x => x.CarID == carID);
            }

            if (videoFrequency != null)
            {
                return raceEntryViewModel.VideoFrequency == videoFrequency;
            }

            if (laneNumber != null)
            {
                // The lane number is compared with the entry's ManualNumber field.
                return raceEntryViewModel.ManualNumber == laneNumber;
            }

            // A passing with none of the identifiers set matches no entry.
            return false;
        }

        /// <summary>
        /// Whether a GPS fix belongs to a race entry: its GPS rental or one of its transponders.
        /// </summary>
        public static bool IsGPSRecordMatch(this RaceEntryViewModel raceEntryViewModel, long transponderNumber)
        {
            if (raceEntryViewModel == null)
            {
                return false;
            }

            // The GPS rental number matches first; otherwise, a transponder of any type with the
            // same number matches.
            return raceEntryViewModel.GPSTransponderRentalTransponderNumber == transponderNumber || (raceEntryViewModel.RaceTransponderViewModels != null && raceEntryViewModel.RaceTransponderViewModels.Any(x => x.TransponderNumber == transponderNumber));
        }

        /// <summary>
        /// Takes a GPS fix's speed; after the race start, a speed over the limit disqualifies the
        /// entry once. Returns whether this fix disqualified it, and the speed.
        /// </summary>
        public static (bool isGPSSpeedDisqualify, decimal gpsSpeedKPH) ProcessGPSRecord(RaceEntryViewModel raceEntryViewModel, GPSRecordViewModel gpsRecordViewModel, bool isGPSSpeedDisqualifyEnabled, decimal gpsSpeedDisqualifyKPH, long? raceStartMicrosecondsUTC)
        {
            // With a null entry or fix, nothing is recorded and the returned speed is 0.
            if (raceEntryViewModel == null || gpsRecordViewModel == null)
            {
                return (false, 0);
            }

            decimal gpsSpeedKPH = (decimal)gpsRecordViewModel.SpeedKPH;
            // The latest speed is stored on the entry even when no disqualification check follows.
            raceEntryViewModel.GPSSpeedKPH = gpsSpeedKPH;

            // No check is made when the limit is disabled, when there is no race start, or when
            // the fix predates the start. Already disqualified entries are also skipped, which
            // keeps the first reason and disqualifies only once.
            if (isGPSSpeedDisqualifyEnabled == false || raceEntryViewModel.IsDisqualified || raceStartMicrosecondsUTC == null || gpsRecordViewModel.MicrosecondsUTC < raceStartMicrosecondsUTC)
            {
                return (false, gpsSpeedKPH);
            }

            // A speed exactly at the limit is not over it.
            if (gpsSpeedKPH <= gpsSpeedDisqualifyKPH)
            {
                return (false, gpsSpeedKPH);
            }

            raceEntryViewModel.IsDisqualified = true;
            // For example, a speed of 87.46 against a limit of 80 gives the reason "GPS speed 87.5
            // KPH over 80 KPH".
            raceEntryViewModel.DisqualifiedReason = "GPS speed " + Math.Round(gpsSpeedKPH, 1) + " KPH over " + gpsSpeedDisqualifyKPH + " KPH";

            return (true, gpsSpeedKPH);
        }

        /// <summary>
        /// Replays saved edits onto raw passings: the passing at the edit's time (for the edit's
        /// car, when both name one) takes the edit's verdicts; a forced edit with no passing
        /// becomes a new lap-counter passing.
        /// </summary>
        public static void UpdatePassingRecordsWithEdits(List<PassingRecordViewModel> passingRecordViewModels, List<PassingRecordEditViewModel> passingRecordEditViewModels, bool isFlagsPreset)
        {
            // Both lists are required; the passing list is changed in place.
            if (passingRecordViewModels == null || passingRecordEditViewModels == null)
            {
                return;
            }

            foreach (var passingRecordEditViewModel in passingRecordEditViewModels)
            {
                // Matches on identical timestamps. Manual numbers must agree only when both the
                // edit and the passing have one, so several passings can match a single edit.
                var matchingPassingRecordViewModels = passingRecordViewModels.Where(x => x.MicrosecondsUTC == passingRecordEditViewModel.MicrosecondsUTC && (passingRecordEditViewModel.ManualNumber == null || x.ManualNumber == null || x.ManualNumber == passingRecordEditViewModel.ManualNumber)).ToList();

                if (matchingPassingRecordViewModels.Count == 0)
                {
                    // A non-forced edit with no matching passing has nothing to apply to and is
                    // dropped.
                    if (passingRecordEditViewModel.IsForced == false)
                    {
                        continue;
                    }

                    // A forced edit creates a passing at the edit's time that counts as a lap and
                    // as a finish-line crossing.
                    var forcedPassingRecordViewModel = new PassingRecordViewModel
                    {
                        MicrosecondsUTC = passingRecordEditViewModel.MicrosecondsUTC,
                        ReceivedDateTimeUTC = TimeHelper.ConvertMicrosecondsUTCToDateTimeUTC(passingRecordEditViewModel.MicrosecondsUTC),
                        ManualNumber = passingRecordEditViewModel.ManualNumber,
                        IsForced = true,
                        IsLapCounter = true,
                        IsFinishLine = true
                    };

                    // Added to both lists so the new passing is kept and also receives the edit's
                    // verdicts below.
                    passingRecordViewModels.Add(forcedPassingRecordViewModel);
                    matchingPassingRecordViewModels.Add(forcedPassingRecordViewModel);
                }

                foreach (var passingRecordViewModel in matchingPassingRecordViewModels)
                {
                    passingRecordViewModel.IsEdited = true;
                    passingRecordViewModel.IsFlagsPreset = isFlagsPreset;
                    // Forced can be set by an edit but never cleared by one.
                    passingRecordViewModel.IsForced = passingRecordViewModel.IsForced || passingRecordEditViewModel.IsForced;

                    // A null lap verdict leaves the lap validity, breakout and type unchanged;
                    // when it is set, all three are copied together.
                    if (passingRecordEditViewModel.IsValidLap != null)
                    {
                        passingRecordViewModel.IsValidLap = passingRecordEditViewModel.IsValidLap;
                        passingRecordViewModel.IsBreakout = passingRecordEditViewModel.IsBreakout;
                        passingRecordViewModel.Type = passingRecordEditViewModel.Type;
                    }

                    // Sector and segment validity are copied only when the edit sets them.
                    if (passingRecordEditViewModel.IsValidSector != null)
                    {
                        passingRecordViewModel.IsValidSector = passingRecordEditViewModel.IsValidSector;
                    }

                    if (passingRecordEditViewModel.IsValidSegment != null)
                    {
                        passingRecordViewModel.IsValidSegment = passingRecordEditViewModel.IsValidSegment;
                    }

                }
            }
        }

        #endregion
    }
}
