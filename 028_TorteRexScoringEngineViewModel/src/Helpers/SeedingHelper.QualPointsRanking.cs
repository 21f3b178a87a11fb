/*
 * Assigns one-based seeding positions to main-event seeding rows that arrive already in ranked
 * order. RankEventMainSeedingViewModels either keeps the whole field as one group or splits it by
 * race class, and hands each group to RankEventMainSeedingViewModelsByMainSeedingType. That method
 * picks a ranking method from the seeding type and the tie-breaker rule. Each practice points
 * ranking method below walks its list once and compares every row with the row that last opened a
 * position. It writes SortPosition in place, so rows with equal keys share a position and leave a
 * gap after them. The same row objects flow through every step.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// This is the entry point for seeding main events. It returns a new list that holds the
        /// same view model objects. The objects are changed in place through SortPosition, so
        /// callers that hold the input list will see the new positions.
        /// </summary>
        private static List<EventSeedingViewModel> RankEventMainSeedingViewModels(ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, EventRoundTypePointRule eventRoundTypePointRule, List<EventSeedingViewModel> eventSeedingViewModels, MainSeedingType mainSeedingType, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // An empty input is returned as the same list object, not as a new list.
            if (eventSeedingViewModels.Count == 0)
            {
                // Returning here also means no ranking method is called with zero rows, although
                // each ranking method below checks for that on its own as well.
                return eventSeedingViewModels;
            }
            // The result is a new list, but it holds the very row objects that came in. In the
            // per-class branch, rows of one class are pulled together even when the input
            // interleaves classes, so the order across classes can differ from the input.
            List<EventSeedingViewModel> rankedEventSeedingViewModels = new List<EventSeedingViewModel>();
            // Only a single race with classes mixed together ranks the whole field as one group.
            // Every other combination ranks each race class separately, and positions start again
            // at 1 for each class.
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses && classRaceCreationGroupingType == ClassRaceCreationGroupingType.MixingTogether)
            {
                // The whole field goes to the ranking method as one list, so positions run across
                // all classes together. For example, a field of 20 rows with no ties gets
                // positions 1 to 20, whatever the class of each row.
                eventSeedingViewModels = RankEventMainSeedingViewModelsByMainSeedingType(eventRoundTypePointRule, eventSeedingViewModels, mainSeedingType, mainSeedingTieBreakerRule);
                // The ranking method hands back a list with the incoming order, so the result
                // holds the field in the order the caller supplied.
                rankedEventSeedingViewModels.AddRange(eventSeedingViewModels);
            } else
            {
                // Distinct keeps the order in which each class first appears. This means the
                // classes come out in the same order as the input, and each class's racers stay
                // together in their incoming order.
                List<long> distinctRaceClassLIDs = eventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList();
                // Example: rows whose classes arrive in the order 7, 3, 7, 3 give the class order
                // 7 then 3, so both class-7 rows come first in the result, followed by both
                // class-3 rows.
                foreach (long raceClassLID in distinctRaceClassLIDs)
                {
                    // Where preserves the incoming order within the class, and the ranking methods
                    // rely on that order because they never sort.
                    List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();
                    // Each class is ranked on its own list. Two classes of five racers with no
                    // ties both get positions 1 to 5, and a tie in one class has no effect on the
                    // numbering of the other class.
                    eventSeedingViewModelsInRaceClass = RankEventMainSeedingViewModelsByMainSeedingType(eventRoundTypePointRule, eventSeedingViewModelsInRaceClass, mainSeedingType, mainSeedingTieBreakerRule);
                    // The returned list is grouped class by class. The objects are the same ones
                    // passed in, and their SortPosition has been set where a ranking method
                    // applies.
                    rankedEventSeedingViewModels.AddRange(eventSeedingViewModelsInRaceClass);
                }
            }
            // If the seeding type and rule pair has no ranking method, the rows still come back
            // grouped by class, but their SortPosition values are whatever they held before this
            // call.
            return rankedEventSeedingViewModels;
        }
        /// <summary>
        /// This picks one ranking method from the seeding type and the tie-break rule. Any pairing
        /// not listed here falls through to the end of the method.
        /// </summary>
        private static List<EventSeedingViewModel> RankEventMainSeedingViewModelsByMainSeedingType(EventRoundTypePointRule eventRoundTypePointRule, List<EventSeedingViewModel> eventSeedingViewModels, MainSeedingType mainSeedingType, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // The choice is made in two steps. The outer switch on the seeding type selects a set
            // of accepted rules, and the inner switch on the rule selects the method. A rule value
            // is matched only inside the seeding type where it is listed.
            switch (mainSeedingType)
            {
                // Under practice points seeding, each tie-breaker rule maps to one ranking method.
                // The methods differ in which sort keys must all be equal for two rows to share a
                // position.
                case MainSeedingType.QualificationPracticePoints:
                    switch (mainSeedingTieBreakerRule)
                    {
                        // The IFMAR2026 method needs equal total points, an identical best point
                        // list and equal values across both tie-breaker groups before two rows can
                        // share a position.
                        case MainSeedingTieBreakerRule.QualificationPracticeTotalPointsIFMAR2026:
                            // Each ranking method writes SortPosition on the list it is given and
                            // returns that same list.
                            return RankEventSeedingViewModelsByQualPointsIFMAR2026(eventSeedingViewModels);
                        // This rule's method compares the same eight keys as the IFMAR2026 method,
                        // so for the same ordered list both methods produce the same positions.
                        case MainSeedingTieBreakerRule.QualificationPracticeTotalPointsIFMARAllClasses:
                            return RankEventSeedingViewModelsByQualPointsIFMARAllClasses(eventSeedingViewModels);
                        // The ROAR method leaves out the best point list. Rows tie on total points
                        // plus the disqualified flag, laps and time of both tie-breaker groups.
                        case MainSeedingTieBreakerRule.QualificationPracticeTotalPointsROARAllClasses:
                            return RankEventSeedingViewModelsByQualPointsROARAllClasses(eventSeedingViewModels);
                        // Both best-throwout best-lap-time rules use methods that compare the
                        // throwout point list where the IFMAR methods compare the best point list.
                        case MainSeedingTieBreakerRule.QualificationPracticePointsBestThrowoutBestLapTimeUsed:
                            return RankEventSeedingViewModelsByQualPointsBestThrowoutBestResultUsed(eventSeedingViewModels);
                        // This rule's method compares exactly the same keys as the method for the
                        // Used rule above, so the two give the same positions for the same ordered
                        // list.
                        case MainSeedingTieBreakerRule.QualificationPracticePointsBestThrowoutBestLapTimeAny:
                            return RankEventSeedingViewModelsByQualPointsBestThrowoutBestResultAny(eventSeedingViewModels);
                        // The method for this rule compares both tie-breaker groups of laps and
                        // time. SortFastestTop3Consecutive is not among the keys it reads.
                        case MainSeedingTieBreakerRule.QualificationPracticePointsBestThrowoutTop3Consecutive:
                            return RankEventSeedingViewModelsByQualPointsBestThrowoutTop3Consecutive(eventSeedingViewModels);
                        // This is the rule whose method compares SortFastestTop3Consecutive.
                        // Tie-breaker laps and times take no part in its comparison.
                        case MainSeedingTieBreakerRule.QualificationPracticePointsBestTop3ConsecutiveUsed:
                            return RankEventSeedingViewModelsByQualPointsBestTop3ConsecutiveUsed(eventSeedingViewModels);
                        // The traditional method compares the same seven keys as the ROAR method,
                        // so both number the same ordered list alike.
                        case MainSeedingTieBreakerRule.QualificationPracticeTotalPointsTraditional:
                            return RankEventSeedingViewModelsByQualPointsTraditional(eventSeedingViewModels);
                        // This practice points rule goes to the same method as the race points
                        // rule of the same suffix below, so both seeding types share one ranking
                        // for it.
                        case MainSeedingTieBreakerRule.QualificationPracticePointsBestThrowoutLastThreeGroupsTotalTimeTop3Total:
                            return RankEventSeedingViewModelsByRacePointsCountedRoundsCombinedTime(eventSeedingViewModels);
                        default:
                            break;
                    }
                    // Breaking instead of returning sends an unmatched practice points rule to the
                    // shared return after the outer switch.
                    break;
                // The race points case is the only one in this method that reads
                // eventRoundTypePointRule, through its SortType. A null rule object would throw
                // here, so callers must pass a real one for this seeding type.
                case MainSeedingType.QualificationRacePoints:
                    switch (eventRoundTypePointRule.SortType)
                    {
                    }
                    // Only the tie-breaker rule decides which race points method runs. Each listed
                    // rule returns its method's result directly, so the break after this switch is
                    // reached only by unlisted rules.
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.QualificationRacePointsMostWinsInHighestPositionSeedingTop3Consecutive:
                            return RankEventSeedingViewModelsByRacePointsMostWinsInHighestPositionSeedingTop3Consecutive(eventSeedingViewModels);
                        case MainSeedingTieBreakerRule.QualificationRacePointsMostWinsInHighestPositionSeedingTop5Average:
                            return RankEventSeedingViewModelsByRacePointsMostWinsInHighestPositionSeedingTop5Average(eventSeedingViewModels);
                        // This rule shares
                        // RankEventSeedingViewModelsByRacePointsCountedRoundsCombinedTime with the
                        // practice points rule of the same suffix above.
                        case MainSeedingTieBreakerRule.QualificationRacePointsBestThrowoutLastThreeGroupsTotalTimeTop3Total:
                            return RankEventSeedingViewModelsByRacePointsCountedRoundsCombinedTime(eventSeedingViewModels);
                        case MainSeedingTieBreakerRule.QualificationRacePointsFastestLap:
                            return RankEventSeedingViewModelsByRacePointsFastestLap(eventSeedingViewModels);
                        case MainSeedingTieBreakerRule.QualificationRacePointsHeatPillNumber:
                            return RankEventSeedingViewModelsByRacePointsPillNumber(eventSeedingViewModels);
                        case MainSeedingTieBreakerRule.QualificationRacePointsHeatNumber:
                            return RankEventSeedingViewModelsByRacePointsHeatNumber(eventSeedingViewModels);
                        case MainSeedingTieBreakerRule.QualificationRacePointsFastestHeat:
                            return RankEventSeedingViewModelsByRacePointsFastestHeat(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // The four prior-result seeding types each accept only the
                // ByPriorFinalPositionNone rule, and each sends it to
                // RankEventSeedingViewModelsByPriorPositionNone.
                case MainSeedingType.ByPriorFinalPosition:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByPriorFinalPositionNone:
                            return RankEventSeedingViewModelsByPriorPositionNone(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // This seeding type matches on the ByPriorFinalPositionNone value and not on a
                // rule of its own name. A caller must pass that value to get any ranking here.
                case MainSeedingType.ByPriorQualificationPracticePoints:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByPriorFinalPositionNone:
                            return RankEventSeedingViewModelsByPriorPositionNone(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // As with the prior-result types above, any rule other than
                // ByPriorFinalPositionNone leaves this list unranked.
                case MainSeedingType.ByPriorQualificationRacePoints:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByPriorFinalPositionNone:
                            return RankEventSeedingViewModelsByPriorPositionNone(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // Overall-position seeding uses the same rule value and the same prior position
                // method as the three types before it.
                case MainSeedingType.ByPriorOverallPosition:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByPriorFinalPositionNone:
                            return RankEventSeedingViewModelsByPriorPositionNone(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // Registration date seeding matches the ByPriorFinalPositionNone value as well,
                // but sends it to a method of its own,
                // RankEventSeedingViewModelsByOnlineRegistrationDateNone.
                case MainSeedingType.ByOnlineRegistrationDate:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByPriorFinalPositionNone:
                            return RankEventSeedingViewModelsByOnlineRegistrationDateNone(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // Each passing-based seeding type accepts only
                // ByBestIndividualStandardRaceAllFinalist. With the rule value the same in every
                // case, the outer seeding type alone picks the method.
                case MainSeedingType.ByBestFastestLapPassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsByFastestLapBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                case MainSeedingType.ByBestSecondFastestLapPassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsBySecondFastestLapBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // Combined passing follows the same pattern: one accepted rule value, one method
                // named for its own timing measure.
                case MainSeedingType.ByBestCombinedPassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsByCombinedTimeBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                case MainSeedingType.ByBestTop3ConcecutivePassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsByTop3ConsecutiveBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                case MainSeedingType.ByBestTop2ConsecutivePassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsByTop2ConsecutiveBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                case MainSeedingType.ByBestTop5AveragePassing:
                    switch (mainSeedingTieBreakerRule)
                    {
                        case MainSeedingTieBreakerRule.ByBestIndividualStandardRaceAllFinalist:
                            return RankEventSeedingViewModelsByTop5AverageBestIndividualResult(eventSeedingViewModels);
                        default:
                            break;
                    }
                    break;
                // Any seeding type value without a case, including an undefined enum value cast
                // from a number, ends up at the return below.
                default:
                    break;
            }
            // For pairings that are not handled, the list comes back in its incoming order and
            // SortPosition is never assigned. Any values already stored there are left as they
            // were.
            return eventSeedingViewModels;
        }
        // QualificationPracticePointsIFMAR2026
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsIFMAR2026(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // This guard must come before reading element 0 below.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                // An empty class comes back as the same empty list, and no SortPosition is
                // written.
                return eventSeedingViewModelsInRaceClass;
            }
            // sort_position counts rows from 1 as the loop goes and becomes the new position
            // whenever a row opens a new group.
            int sort_position = 1; // Sort Position
            // sort_position_last holds the position of the group opened by the current reference
            // row, and tied rows copy it.
            int sort_position_last = 1;
            // SortTotalPoints, SortBestPointList, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            // Best point lists are compared as strings with ==, which is ordinal and
            // case-sensitive. Two racers tie on this key only if both strings are identical, or
            // both are null.
            string last_SortBestPointList = eventSeedingViewModelsInRaceClass[0].SortBestPointList;
            // Every last_ value is read from row 0, so on the first pass that row matches itself,
            // takes the tie branch and gets position 1 without opening a group.
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            // Times are decimal, so equality is exact with no tolerance. As decimals, 71.250 and
            // 71.25 are equal, while 71.25 and 71.26 are not.
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            // Tie-breaker 2 must match as well, so two racers who are level on everything in
            // tie-breaker 1 can still be split by tie-breaker 2.
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            // Positions use competition ranking. A tie keeps the earlier position, and the next
            // different racer takes its index in the list. For example, keys A, A, B give
            // positions 1, 1, 3.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Racers are compared only with the last racer who started a new position, not
                // with the whole field. A shared position therefore needs every listed sort key to
                // match exactly, including decimal times to the last digit. The list must already
                // be ordered by these same keys, because this method never reorders it.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortBestPointList == eventSeedingViewModel.SortBestPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    // This racer matches the current group on every key, so it shares the position
                    // without becoming the new comparison base.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                } else
                {
                    // The position jumps to the running index, so any tied racers before this one
                    // leave a gap in the numbering.
                    sort_position_last = sort_position;
                    // Worked example: rows with points 30, 30, 28, 28, 25, where the other keys
                    // match within each pair, get positions 1, 1, 3, 3, 5.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    // From here on, this racer is the reference that the racers after it are
                    // compared against.
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    // All keys are refreshed together. If one key were left stale, later rows
                    // would be compared against a mix of two different racers.
                    last_SortBestPointList = eventSeedingViewModel.SortBestPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                // The index advances for tied racers as well, which is what opens the gap after a
                // tie.
                sort_position++;
            }
            // The caller gets back the list object it passed in, now with positions filled, in the
            // same order.
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsIFMARAllClasses
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsIFMARAllClasses(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // With no rows there is no first racer to set the comparison values from, so the empty
            // list goes straight back.
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // SortTotalPoints, SortBestPointList, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            string last_SortBestPointList = eventSeedingViewModelsInRaceClass[0].SortBestPointList;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            // This follows the same competition ranking as above. Keys A, A, B, B give positions
            // 1, 1, 3, 3.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Under == a null SortBestPointList on both rows counts as a match, while null
                // against any string, even an empty one, does not.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortBestPointList == eventSeedingViewModel.SortBestPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    // A tied row is given the group's position, but the last_ values keep the row
                    // that opened the group. Since a tie means every key is equal, the outcome is
                    // the same either way.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // Example: after two rows share position 1, a third row that differs finds
                    // sort_position at 3 and takes 3.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortBestPointList = eventSeedingViewModel.SortBestPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                // The counter advances once per row, whichever branch ran, so after n rows it
                // holds n + 1.
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsROARAllClasses
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsROARAllClasses(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // This method keeps no best point list. Two racers with equal points and equal
            // tie-breakers share a position even if their SortBestPointList values differ.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            // The loop only sets SortPosition on each row and leaves the list itself alone. Adding
            // or removing rows during this foreach would throw.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Seven keys must all match for a tie. For example, equal points with one racer
                // disqualified in tie-breaker 1 starts a new position.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints && 
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    // Example: two rows on 40 points, neither disqualified, with equal laps and
                    // times in both tie-breakers, both get position 1.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // A new group opens at the running index. Three rows tied at 1 followed by a
                    // row that differs give that row position 4.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsTraditional
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsTraditional(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // The traditional method tracks the same seven keys as the ROAR method, read from row
            // 0 in the same way.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Completed laps are compared as long and times as decimal. Equal laps with a time
                // that differs by 0.001 still split the two racers.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    // A tied row copies the group position. For example, a second row on equal
                    // points with laps 12 and time 60.5 in both tie-breakers, like the first row,
                    // also gets position 1.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // Opening a group makes this row the new reference. A later row that matches
                    // an earlier group but not this one can't rejoin that group, so keys A, B, A
                    // give 1, 2, 3.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsBestThrowoutBestResultUsed
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsBestThrowoutBestResultUsed(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortThrowoutPointList, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // The throwout point list takes the place of the best point list and is compared with
            // == like the other string key.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            string last_SortThrowoutPointList = eventSeedingViewModelsInRaceClass[0].SortThrowoutPointList;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // A null throwout list ties only with another null. It does not tie with an empty
                // string.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortThrowoutPointList == eventSeedingViewModel.SortThrowoutPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    // Example: two rows on 25 points with identical throwout lists and equal
                    // tie-breakers share a position, while the same points with different throwout
                    // lists split them.
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    // The throwout list is stored with the other keys, so the next row is compared
                    // with this row's list.
                    last_SortThrowoutPointList = eventSeedingViewModel.SortThrowoutPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsBestThrowoutBestResultAny
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsBestThrowoutBestResultAny(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortThrowoutPointList, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // This method reads and compares exactly the same keys as the Used variant above, and
            // both give the same result for the same ordered list.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            string last_SortThrowoutPointList = eventSeedingViewModelsInRaceClass[0].SortThrowoutPointList;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // All eight keys must match. A row whose tie-breaker 2 time differs by 0.01 opens
                // a new position, even when everything else is equal.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortThrowoutPointList == eventSeedingViewModel.SortThrowoutPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // sort_position_last moves to the running index only in this branch and never
                    // in the tie branch.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortThrowoutPointList = eventSeedingViewModel.SortThrowoutPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsBestTop3ConsecutiveUsed
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsBestTop3ConsecutiveUsed(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortThrowoutPointList, SortTieBreaker1IsDisqualified, SortFastestTop3Consecutive
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // Laps and times of tie-breaker 1 and the whole tie-breaker 2 group play no part here.
            // Racers level on the four tracked keys tie even if their tie-breaker times differ.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            string last_SortThrowoutPointList = eventSeedingViewModelsInRaceClass[0].SortThrowoutPointList;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            // The fastest top-3 consecutive value is compared as an exact decimal, so any
            // difference in it separates the racers.
            decimal last_SortFastestTop3Consecutive = eventSeedingViewModelsInRaceClass[0].SortFastestTop3Consecutive;
            // Example: two racers on 18 points with the same throwout list, neither disqualified,
            // with top-3 values of 95.5 and 95.6, get separate positions, such as 1 and 2.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Disqualification in tie-breaker 1 still takes part in the comparison even though
                // its laps and time do not.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortThrowoutPointList == eventSeedingViewModel.SortThrowoutPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortFastestTop3Consecutive == eventSeedingViewModel.SortFastestTop3Consecutive)
                {
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // Positions are one-based and follow the list index. A fourth racer who is not
                    // tied gets 4, whatever the ties before it.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortThrowoutPointList = eventSeedingViewModel.SortThrowoutPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    // Updating only these four last_ values is enough, because no other key is
                    // compared in this method.
                    last_SortFastestTop3Consecutive = eventSeedingViewModel.SortFastestTop3Consecutive;
                }
                sort_position++;
            }
            return eventSeedingViewModelsInRaceClass;
        }
        // QualificationPracticePointsBestThrowoutTop3Consecutive
        private static List<EventSeedingViewModel> RankEventSeedingViewModelsByQualPointsBestThrowoutTop3Consecutive(List<EventSeedingViewModel> eventSeedingViewModelsInRaceClass)
        {
            // SortTotalPoints, SortThrowoutPointList, SortTieBreaker1IsDisqualified, SortTieBreaker1CompletedLaps, SortTieBreaker1CompletedTime, SortTieBreaker2IsDisqualified, SortTieBreaker2CompletedLaps, SortTieBreaker2CompletedTime
            if (eventSeedingViewModelsInRaceClass.Count == 0)
            {
                return eventSeedingViewModelsInRaceClass;
            }
            int sort_position = 1; // Sort Position
            int sort_position_last = 1;
            // The keys read here are the throwout list and both tie-breaker groups.
            // SortFastestTop3Consecutive is not read in this method.
            decimal last_SortTotalPoints = eventSeedingViewModelsInRaceClass[0].SortTotalPoints;
            string last_SortThrowoutPointList = eventSeedingViewModelsInRaceClass[0].SortThrowoutPointList;
            bool last_SortTieBreaker1IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1IsDisqualified;
            long last_SortTieBreaker1CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedLaps;
            decimal last_SortTieBreaker1CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker1CompletedTime;
            bool last_SortTieBreaker2IsDisqualified = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2IsDisqualified;
            long last_SortTieBreaker2CompletedLaps = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedLaps;
            decimal last_SortTieBreaker2CompletedTime = eventSeedingViewModelsInRaceClass[0].SortTieBreaker2CompletedTime;
            // This is the same single pass as in the other ranking methods, so the list must
            // arrive ordered by these eight keys for equal rows to sit next to each other.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModelsInRaceClass)
            {
                // Ties need every one of the eight keys to match. For example, racers with 10
                // points each, the same throwout list and the same tie-breakers share position 1
                // if they are first in the list.
                if (last_SortTotalPoints == eventSeedingViewModel.SortTotalPoints &&
                    last_SortThrowoutPointList == eventSeedingViewModel.SortThrowoutPointList &&
                    last_SortTieBreaker1IsDisqualified == eventSeedingViewModel.SortTieBreaker1IsDisqualified &&
                    last_SortTieBreaker1CompletedLaps == eventSeedingViewModel.SortTieBreaker1CompletedLaps &&
                    last_SortTieBreaker1CompletedTime == eventSeedingViewModel.SortTieBreaker1CompletedTime &&
                    last_SortTieBreaker2IsDisqualified == eventSeedingViewModel.SortTieBreaker2IsDisqualified &&
                    last_SortTieBreaker2CompletedLaps == eventSeedingViewModel.SortTieBreaker2CompletedLaps &&
                    last_SortTieBreaker2CompletedTime == eventSeedingViewModel.SortTieBreaker2CompletedTime)
                {
                    eventSeedingViewModel.SortPosition = sort_position_last;
                }
                else
                {
                    // With keys A, A, A, B, the fourth row opens a group at 4 after the three rows
                    // that share position 1.
                    sort_position_last = sort_position;
                    eventSeedingViewModel.SortPosition = sort_position_last;
                    last_SortTotalPoints = eventSeedingViewModel.SortTotalPoints;
                    last_SortThrowoutPointList = eventSeedingViewModel.SortThrowoutPointList;
                    last_SortTieBreaker1IsDisqualified = eventSeedingViewModel.SortTieBreaker1IsDisqualified;
                    last_SortTieBreaker1CompletedLaps = eventSeedingViewModel.SortTieBreaker1CompletedLaps;
                    last_SortTieBreaker1CompletedTime = eventSeedingViewModel.SortTieBreaker1CompletedTime;
                    last_SortTieBreaker2IsDisqualified = eventSeedingViewModel.SortTieBreaker2IsDisqualified;
                    last_SortTieBreaker2CompletedLaps = eventSeedingViewModel.SortTieBreaker2CompletedLaps;
                    last_SortTieBreaker2CompletedTime = eventSeedingViewModel.SortTieBreaker2CompletedTime;
                }
                // The counter moves on for every row, so no position assigned can exceed the
                // number of rows in the list.
                sort_position++;
            }
            // The returned list is the input list, with SortPosition filled in for every element.
            return eventSeedingViewModelsInRaceClass;
        }
    }
}
