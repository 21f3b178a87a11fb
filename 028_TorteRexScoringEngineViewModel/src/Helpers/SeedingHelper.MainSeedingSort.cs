/*
 * Orders a list of seeding entries by the main seeding type and tie-breaker rule chosen for an
 * event, building each order as one LINQ key chain. The outer switch picks the primary measure:
 * points, combined time or laps, consecutive-lap times, averages, single laps, prior position or
 * registration time. The inner switch picks which tie-break keys follow that measure. Matched
 * combinations return a new sorted list, and any combination without a branch returns the caller's
 * list instance unchanged. The point rule is read only for its SortType, which sets the direction
 * of points-based keys.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.ExtensionMethods;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

    public static partial class SeedingHelper
    {
 
        /// <summary>
        /// Returns the entries in seeding order, best first. LINQ's OrderBy/ThenBy is a stable
        /// sort, so entries equal on every key keep their input order, which makes the incoming
        /// order the final tie-breaker. A null list throws ArgumentNullException in any sorting
        /// branch but comes back as null from a default branch, and an empty list yields an empty
        /// new list.
        /// </summary>
        static List<EventSeedingViewModel> SortEventMainSeedingViewModelsByMainSeedingType(EventRoundTypePointRule eventRoundTypePointRule, List<EventSeedingViewModel> eventSeedingViewModels, MainSeedingType mainSeedingType, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // Each type accepts only the rules listed under it. A rule paired with a different
            // type falls to that inner switch's default and comes back in its given order, so a
            // new type and rule pairing needs its own case here.
            switch (mainSeedingType)
            {

                case MainSeedingType.TotalPoints:
                    // Total points come first in every branch of this switch, sorted through
                    // OrderBySortType with the rule's SortType, so the point rule decides which
                    // end counts as best.
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.BestPointsThenTieBreakerRounds:
                        case MainSeedingTieBreakerRule.BestPointsThenTieBreakerRoundsFasterThenMore:
                            // Paired rules (plain and FasterThenMore) map to identical key chains
                            // here. After points and the best-point list, tie-breaker round 1
                            // decides, then round 2. Within each round the disqualification flag
                            // is ascending (for a bool, false sorts before true), then more
                            // completed laps, then less completed time. Example: 12 laps in 310 s
                            // beats 11 laps in 290 s, and between two 12-lap runs 305 s beats 310
                            // s.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBySortType(x => x.SortBestPointList, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.TieBreakerRounds:
                        case MainSeedingTieBreakerRule.TieBreakerRoundsFasterThenMore:
                            // Same tie-breaker rounds as above but with no second points-list key,
                            // so round 1 decides directly after total points.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.ThrowoutPointsThenTieBreakerRounds:
                        case MainSeedingTieBreakerRule.ThrowoutPointsThenTieBreakerRoundsFasterThenMore:
                            // The throwout point list replaces the best-point list as the second
                            // key and is compared through ThenBySortType in the same direction as
                            // total points.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBySortType(x => x.SortThrowoutPointList, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.ThrowoutPointsThenFastestTop3Consecutive:
                            // After points and the throwout list, the fastest three consecutive
                            // laps decide, lower time first. The disqualification flag is ordered
                            // ahead of the time, so the flag outranks any time value.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBySortType(x => x.SortThrowoutPointList, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortFastestTop3ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortFastestTop3Consecutive)
                                .ToList();
                        case MainSeedingTieBreakerRule.FastestLapThenTieBreakerRound:
                            // Only tie-breaker round 1 is used, and its ordering is gated by the
                            // fastest-lap disqualification flag rather than round 1's own flag.
                            // The fastest lap time itself is not a key.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortFastestLapIsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.FastestTop3Consecutive:
                            // Points, then the fastest-three-consecutive disqualification flag,
                            // then the lower consecutive time; no tie-breaker rounds follow.
                            return eventSeedingViewModels
                                .OrderBySortType(x => x.SortTotalPoints, eventRoundTypePointRule.SortType)
                                .ThenBy(x => x.SortFastestTop3ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortFastestTop3Consecutive)
                                .ToList();
                        default:
                            // Unlisted rules return the input instance itself, not a copy, so
                            // later changes to the returned list also change the caller's list.
                            return eventSeedingViewModels;
                    }
            
                case MainSeedingType.CombinedTimeOrLaps:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // Points are not used here. The combined result's disqualification
                            // flag comes first, then more combined laps, then less combined time,
                            // with both tie-breaker rounds after that. Because laps precede time,
                            // a longer distance ranks ahead of a quicker but shorter run with the
                            // same flag.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortCombinedTimeIsDisqualified)
                                .ThenByDescending(x => x.SortCombinedResultsCompletedLaps)
                                .ThenBy(x => x.SortCombinedResultsCompletedTime)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
            
                case MainSeedingType.FastestTop2ConsecutiveLapTime:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // Among entries with the same disqualification flag, the lower two-lap
                            // consecutive time ranks first, and then the two tie-breaker rounds
                            // apply.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortFastestTop2ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortFastestTop2Consecutive)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
            
                case MainSeedingType.FastestTop3ConsecutiveLapTime:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // The count of rounds counted is sorted descending before the time. An
                            // entry with 3 rounds counted at 62.0 s therefore ranks ahead of one
                            // with 2 rounds at 60.5 s, and only among equal counts does the lower
                            // time win.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortFastestTop3ConsecutiveIsDisqualified)
                                .ThenByDescending(x => x.SortFastestTop3ConsecutiveRoundsCounted)
                                .ThenBy(x => x.SortFastestTop3Consecutive)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
                
                case MainSeedingType.FastestTop5ConsecutiveLapTimeAverage:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // Lower top-five average first, after its disqualification flag,
                            // followed by both tie-breaker rounds.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortFastestTop5AverageIsDisqualified)
                                .ThenBy(x => x.SortFastestTop5Average)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
                
                case MainSeedingType.FastestSingleLapTime:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // Lower single fastest lap first, after its disqualification flag,
                            // followed by both tie-breaker rounds.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortFastestLapIsDisqualified)
                                .ThenBy(x => x.SortFastestLap)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
            
                case MainSeedingType.RoundPointsAndFastestSingleLapTime_RanksHigherThenLess:
                    // Unlike the total-points branches, these sorts read SortType directly: each
                    // key is points times +1 or -1, ordered ascending. With RanksHigherIsBetter,
                    // points 10 and 20 give keys 10 and 20, so 10 comes first. With any other
                    // SortType the keys are -10 and -20, so 20 comes first.
                    var racePointsSortTypeMultiplier = eventRoundTypePointRule.SortType == SortType.RanksHigherIsBetter ? 1 : -1;
                    
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.RoundPoints_MoreRanksHigherThenLess:
                            // Among equal points, SortPositionCountList is ordered descending, so
                            // its type must be comparable by the default comparer or ToList throws
                            // InvalidOperationException. After that, the lower best seeding-round
                            // three-consecutive value ranks higher.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenByDescending(x => x.SortPositionCountList)
                                .ThenBy(x => x.SortBestSeedingRoundTop3Consecutive)
                                .ToList();
                        case MainSeedingTieBreakerRule.RoundPoints_MoreRanksHigherThenLess_Top5Average:
                            // Same as the previous rule except that the final key is the best
                            // seeding-round five-lap average, lower first.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenByDescending(x => x.SortPositionCountList)
                                .ThenBy(x => x.SortBestSeedingRoundTop5Average)
                                .ToList();
                        case MainSeedingTieBreakerRule.LapPointsThenFastestLapTime:
                            // Points, then tie-breaker round 1 only (flag, more laps, less time);
                            // this key chain matches LapPointsThenTieBreakerRound below.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.LapPointsThenFastestLapTimePrioritised:
                            // Laps are skipped here. After points and the fastest-lap
                            // disqualification flag, the lower round-1 completed time decides
                            // directly, so a shorter run with less time can rank higher.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenBy(x => x.SortFastestLapIsDisqualified)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ToList();
                        case MainSeedingTieBreakerRule.PillNumber:
                            // Among equal points, the lower pill number ranks higher.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenBy(x => x.PillNumber)
                                .ToList();
                        case MainSeedingTieBreakerRule.HeatNumberThenPillNumber:
                            // Among equal points, the lower heat number ranks higher. Among equal
                            // heats, the lower pill number ranks higher.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints *racePointsSortTypeMultiplier)
                                .ThenBy(x => x.HeatNumber)
                                .ThenBy(x => x.PillNumber)
                                .ToList();
                        case MainSeedingTieBreakerRule.LapPointsThenTieBreakerRound:
                            // Produces the same order as LapPointsThenFastestLapTime above.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortTotalPoints * racePointsSortTypeMultiplier)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }
            
                case MainSeedingType.SeedingLapPointsThenSeedingRankingByRounds:
                case MainSeedingType.PriorPosition:
                case MainSeedingType.PriorEventPosition:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.NoTieBreaker:
                            // All three seeding types share this prior-position ordering, and
                            // total points are ignored. The first key is false for entries with a
                            // position, so those come before entries without one. The second key
                            // orders positions ascending, for example 1, 2, 5, followed by entries
                            // lacking a position in their input order.
                            return eventSeedingViewModels
                                .OrderBy(x => !x.PriorPosition.HasValue)
                                .ThenBy(x => x.PriorPosition)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }

                case MainSeedingType.OnlineRegistrationTimeStamp:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.NoTieBreaker:
                            // Earliest registration comes first. The HasValue key pushes entries
                            // without a timestamp to the end, where they keep their input order.
                            return eventSeedingViewModels
                                .OrderBy(x => !x.OnlineRegistrationDateTime.HasValue)
                                .ThenBy(x => x.OnlineRegistrationDateTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }

                case MainSeedingType.SecondFastestSingleLapTime:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess:
                            // Lower second-fastest lap first, after its disqualification flag,
                            // followed by both tie-breaker rounds.
                            return eventSeedingViewModels
                                .OrderBy(x => x.SortSecondFastestLapIsDisqualified)
                                .ThenBy(x => x.SortSecondFastestLap)
                                .ThenBy(x => x.SortTieBreaker1IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker1CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker1CompletedTime)
                                .ThenBy(x => x.SortTieBreaker2IsDisqualified)
                                .ThenByDescending(x => x.SortTieBreaker2CompletedLaps)
                                .ThenBy(x => x.SortTieBreaker2CompletedTime)
                                .ToList();
                        default:
                            return eventSeedingViewModels;
                    }

                default:
                    // Seeding types without a branch return the caller's list as is, the same
                    // instance that was passed in.
                    return eventSeedingViewModels;
            }
        }
    }
