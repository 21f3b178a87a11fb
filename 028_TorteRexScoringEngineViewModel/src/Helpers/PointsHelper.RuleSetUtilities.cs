/*
 * Builds and checks an event's per-round points setup: a default rule set, the tables that map
 * finishing positions to points, whether each round shows points, and whether an edited setup
 * differs from an earlier one. GenerateCustomRuleSet calls GenerateEventRoundTypePositionPoints to
 * fill one fifty-row table for each rule, so its two returned lists line up by RoundType. The
 * visibility methods make their decisions only from the event type, the main seeding type and the
 * super pole and last chance flags. The conversion pair moves position-point lists between models
 * and view models. The two comparison methods take before and after lists and return true at the
 * first round type whose entries stop matching. None of these methods reads or writes shared
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PointsHelper
    {
        /// <summary>
        /// Returns a default setup for one event: six point rules, plus a position table for each
        /// rule. In each table first place gets 1 point and each later place gets one more, so
        /// positions 1 through 50 score 1 through 50 and the second list in the tuple holds 300
        /// rows. Every rule and row carries the given eventLID, and nothing is saved here.
        /// </summary>
        public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateCustomRuleSet(long eventLID)
        {
            List<EventRoundTypePointRule> eventRoundTypePointRules = new List<EventRoundTypePointRule>();
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();

            // All six rules in this method use the same values: smaller totals rank higher,
            // qualification points sort ascending, a missing position scores 998, and every
            // replacement switch is off while its replacement value is still stored. Every per-lap
            // and per-position adjustment is zero. Only RoundType changes from block to block.
            EventRoundTypePointRule eventRoundTypePointRuleStintOneQualification = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.StintOneQualification, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // With the smaller-is-better sort and the arguments 1, 1, 1, 50, the generator yields
            // 1, 2, 3 up to 50 for positions 1 to 50. First place gets 1, second place adds the
            // bonus of 1, and each later place adds the increment of 1.
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsStintOneQualification = GenerateEventRoundTypePositionPoints(eventLID, RoundType.StintOneQualification, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            EventRoundTypePointRule eventRoundTypePointRuleStintThreeQualification = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.StintThreeQualification, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsStintThreeQualification = GenerateEventRoundTypePositionPoints(eventLID, RoundType.StintThreeQualification, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            EventRoundTypePointRule eventRoundTypePointRuleStintTwoQualification = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.StintTwoQualification, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsStintTwoQualification = GenerateEventRoundTypePositionPoints(eventLID, RoundType.StintTwoQualification, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            EventRoundTypePointRule eventRoundTypePointRuleSuperPole = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.SuperPole, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsSuperPole = GenerateEventRoundTypePositionPoints(eventLID, RoundType.SuperPole, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            EventRoundTypePointRule eventRoundTypePointRuleLastChanceQualifier = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.LastChanceQualifier, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsLastChanceQualifier = GenerateEventRoundTypePositionPoints(eventLID, RoundType.LastChanceQualifier, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            EventRoundTypePointRule eventRoundTypePointRuleMain = new EventRoundTypePointRule() { EventLID = eventLID, RoundType = RoundType.Main, SortType = SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, QualPointsSortingType = SortingType.Asc, NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            List<EventRoundTypePositionPoint> eventRoundTypePositionPointsMain = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Main, SortType.MaximumPossiblePoints_SmallerNumbersAreMorePoints, 1, 1, 1, 50);

            // The list keeps this insertion order: stint one, stint three, stint two, super pole,
            // last chance, main. The comparison methods below group by RoundType, so this order
            // does not affect their result.
            eventRoundTypePointRules.Add(eventRoundTypePointRuleStintOneQualification);
            eventRoundTypePointRules.Add(eventRoundTypePointRuleStintThreeQualification);
            eventRoundTypePointRules.Add(eventRoundTypePointRuleStintTwoQualification);
            eventRoundTypePointRules.Add(eventRoundTypePointRuleSuperPole);
            eventRoundTypePointRules.Add(eventRoundTypePointRuleLastChanceQualifier);
            eventRoundTypePointRules.Add(eventRoundTypePointRuleMain);

            // Position tables are appended in the same round order as the rules, so the flat list
            // holds six consecutive runs of 50 rows each.
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsStintOneQualification);
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsStintThreeQualification);
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsStintTwoQualification);
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsSuperPole);
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsLastChanceQualifier);
            eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPointsMain);

            return (eventRoundTypePointRules, eventRoundTypePositionPoints);
        }

        /// <summary>
        /// Decides whether points apply to the event as a whole. Squalifying events always show
        /// points. The super pole and last chance qualifying event types show points only when the
        /// main is seeded by QualificationFirst or TripleStintFirst. Any other event type returns
        /// false.
        /// </summary>
        public static bool IsPointsVisibleForEvent(EventType eventType, MainSeedingType mainSeedingType, bool isUsingSuperPole)
        {
            switch (eventType)
            {
                case EventType.Squalifying:
                    return true;
                case EventType.Qualifying_SuperPole:
                    // Only points if Qual First or Triple Stint First is being used
                    if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                    {
                        return true;
                    }
                    return false;
                case EventType.Qualifying_LChanceQual:
                    // Only points if Qual First or Triple Stint First is being used
                    if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides whether one round type's points show for an event. The outer switch picks the
        /// round type and an inner switch on the event type decides; any round type or event type
        /// not listed returns false. Example: StintTwoQualification in a Qualifying_LChanceQual
        /// event with TripleStintFirst seeding returns true, while the same round with any other
        /// seeding returns false.
        /// </summary>
        public static bool IsRoundTypePointsVisibleForEvent(RoundType roundType, EventType eventType, MainSeedingType mainSeedingType, bool isUsingSuperPole, bool isUsingLastChanceQualifier)
        {
            switch (roundType)
            {
                case RoundType.StintOneQualification:
                    switch (eventType)
                    {
                        // Squalifying has no body of its own and falls through to the shared
                        // seeding check. For stint rounds it therefore gets exactly the same
                        // answer as the two qualifying event types.
                        case EventType.Squalifying:
                            // Qual is a qual in this case, seeding only determines main, potentially a & b, doesnt remove rights for ranking
                        case EventType.Qualifying_SuperPole:
                        case EventType.Qualifying_LChanceQual:
                            if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                            {
                                return true;
                            }
                            return false;
                        default:
                            return false;
                    }
                case RoundType.StintThreeQualification:
                    switch (eventType)
                    {
                        case EventType.Squalifying:
                            // Qual is a qual in this case, seeding only determines main, potentially a & b, doesnt remove rights for ranking
                        case EventType.Qualifying_SuperPole:
                        case EventType.Qualifying_LChanceQual:
                            if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                            {
                                return true;
                            }
                            return false;
                        default:
                            return false;
                    }
                case RoundType.StintTwoQualification:
                    switch (eventType)
                    {
                        case EventType.Squalifying:
                            // Qual is a qual in this case, seeding only determines main, potentially a & b, doesnt remove rights for ranking
                        case EventType.Qualifying_SuperPole:
                        case EventType.Qualifying_LChanceQual:
                            if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                            {
                                return true;
                            }
                            return false;
                        default:
                            return false;
                    }
                // Super pole points can show only in a Squalifying event. The flag is checked
                // before the seeding, so a disabled super pole returns false whatever the seeding
                // is. Example: Squalifying with isUsingSuperPole true and QualificationFirst
                // seeding gives true; the same call with the flag false gives false.
                case RoundType.SuperPole:
                    switch (eventType)
                    {
                        // Super Pole is only valid in this situation
                        case EventType.Squalifying:
                            if (!isUsingSuperPole)
                            {
                                return false;
                            }
                            if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                            {
                                return true;
                            }
                            return false;
                        case EventType.Qualifying_SuperPole:
                        case EventType.Qualifying_LChanceQual:
                        default:
                            return false;
                    }
                // Follows the super pole case but uses isUsingLastChanceQualifier as its gate. The
                // only path to true is a Squalifying event, with the flag set, and with
                // QualificationFirst or TripleStintFirst seeding.
                case RoundType.LastChanceQualifier:
                    switch (eventType)
                    {
                        // Last Chance is only valid in this situation
                        case EventType.Squalifying:
                            if (!isUsingLastChanceQualifier)
                            {
                                return false;
                            }
                            if (mainSeedingType == MainSeedingType.QualificationFirst || mainSeedingType == MainSeedingType.TripleStintFirst)
                            {
                                return true;
                            }
                            return false;
                        case EventType.Qualifying_SuperPole:
                        case EventType.Qualifying_LChanceQual:
                        default:
                            return false;
                    }
                // Main round points depend only on the event type. Seeding and the two round flags
                // are not consulted, so every Squalifying event shows them.
                case RoundType.Main:
                    switch (eventType)
                    {
                        case EventType.Squalifying:
                            return true;
                        default:
                            return false;
                    }
                // Round types without a case fall through to here and never show points, so a new
                // RoundType value stays hidden until a case is added for it.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds a points table for positions 1 through stopIncrementingAtPosition as a running
        /// total. First place gets pointsForFirst, second place moves by bonusForFirst, and each
        /// later place moves by incrementValue. With
        /// MaximumPossiblePoints_LargerNumbersAreMorePoints the steps are subtracted, so points
        /// fall as position rises; with any other sort type they are added. Example:
        /// larger-is-better with 50, 5, 1 and a stop of 4 gives 50, 45, 44, 43. A stop value below
        /// 1 returns an empty list.
        /// </summary>
        public static List<EventRoundTypePositionPoint> GenerateEventRoundTypePositionPoints(long eventLID, RoundType roundType, SortType sortType, decimal pointsForFirst, decimal bonusForFirst, decimal incrementValue, long stopIncrementingAtPosition)
        {
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
            // Holds the running total across iterations; each position starts from the previous
            // position's value after clamping.
            decimal points = 0m;

            for (int position = 1; position <= stopIncrementingAtPosition; position++)
            {
                // The position 1 branch replaces the total instead of adjusting it, so the
                // starting zero above never reaches a row.
                if (position == 1)
                {
                    points = pointsForFirst;
                }
                else if (position == 2)
                {
                    // The bonus is applied once, as the gap between first and second place, not as
                    // an extra on first place itself. Example: smaller-is-better with first 1 and
                    // bonus 3 gives second place 4.
                    decimal bonus = sortType == SortType.MaximumPossiblePoints_LargerNumbersAreMorePoints ? decimal.MinusOne * bonusForFirst : bonusForFirst;
                    points += bonus;
                }
                else
                {
                    decimal adjustment = sortType == SortType.MaximumPossiblePoints_LargerNumbersAreMorePoints ? decimal.MinusOne * incrementValue : incrementValue;
                    points += adjustment;
                }

                // Clamping keeps every stored value between 0 and 999, and the clamped value
                // becomes the base for the next position. Example: larger-is-better with first 3,
                // bonus 1 and increment 2 gives 3, 2, 0, then 0 for every later place, because
                // each -2 step is clamped back to 0. A pointsForFirst above 999 is stored as 999.
                if (points < 0)
                {
                    points = 0;
                }
                if (points > 999)
                {
                    points = 999;
                }

                // Each row is a new object tagged with the event and round type passed in, and its
                // Position equals the loop counter.
                EventRoundTypePositionPoint eventRoundTypePositionPoint = new EventRoundTypePositionPoint() { EventLID = eventLID, RoundType = roundType, Position = position, Points = points };
                eventRoundTypePositionPoints.Add(eventRoundTypePositionPoint);
            }

            return eventRoundTypePositionPoints;
        }

        /// <summary>
        /// Wraps each model in a new view model through that view model's constructor, one per
        /// entry and in the same order. A null list throws when enumerated; an empty list gives an
        /// empty result.
        /// </summary>
        public static List<EventRoundTypePositionPointViewModel> ConvertEventRoundTypePositonPointModelsToEventRoundTypePositionPointViewModels(List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            List<EventRoundTypePositionPointViewModel> eventRoundTypePositionPointViewModels = new List<EventRoundTypePositionPointViewModel>();
            foreach (EventRoundTypePositionPoint eventRoundTypePositionPoint in eventRoundTypePositionPoints)
            {
                EventRoundTypePositionPointViewModel eventRoundTypePositionPointViewModel = new EventRoundTypePositionPointViewModel(eventRoundTypePositionPoint);
                eventRoundTypePositionPointViewModels.Add(eventRoundTypePositionPointViewModel);
            }
            return eventRoundTypePositionPointViewModels;
        }
        
        /// <summary>
        /// Reverses the conversion above: asks each view model for its model and collects the
        /// results in list order. This method only gathers what GetEventRoundTypePositionPoint
        /// returns.
        /// </summary>
        public static List<EventRoundTypePositionPoint> ConvertEventRoundTypePositionPointViewModelsToEventRoundTypePositonPointModels(List<EventRoundTypePositionPointViewModel> eventRoundTypePositionPointViewModels)
        {
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
            foreach (EventRoundTypePositionPointViewModel eventRoundTypePositionPointViewModel in eventRoundTypePositionPointViewModels)
            {
                EventRoundTypePositionPoint eventRoundTypePositionPoint = eventRoundTypePositionPointViewModel.GetEventRoundTypePositionPoint();
                eventRoundTypePositionPoints.Add(eventRoundTypePositionPoint);
            }
            return eventRoundTypePositionPoints;
        }

        /// <summary>
        /// Reports whether two rule lists describe different setups. Two nulls count as equal and
        /// one null counts as different. Otherwise the rules are compared round type by round type
        /// on every settings field. EventLID is not part of the comparison, so identical settings
        /// under different events count as the same. Two empty lists compare equal.
        /// </summary>
        public static bool AreEventRoundTypePointRulesDifferent(List<EventRoundTypePointRule> eventRoundTypePointRulesBefore, List<EventRoundTypePointRule> eventRoundTypePointRulesAfter)
        {
            // The null cases are settled first because the grouping below calls Where on both
            // lists, which would fail on a null list.
            if (eventRoundTypePointRulesBefore == null && eventRoundTypePointRulesAfter == null)
            {
                return false;
            }
            if (eventRoundTypePointRulesBefore != null && eventRoundTypePointRulesAfter == null)
            {
                return true;
            }
            if (eventRoundTypePointRulesBefore == null && eventRoundTypePointRulesAfter != null)
            {
                return true;
            }

            // Only values defined in RoundType are visited, so a rule whose RoundType lies outside
            // the enum never affects the result.
            foreach (long roundTypeVal in Enum.GetValues(typeof(RoundType)))
            {
                List<EventRoundTypePointRule> eventRoundTypePointRulesBeforeForRoundType = eventRoundTypePointRulesBefore.Where(x => (long)x.RoundType == roundTypeVal).ToList();
                List<EventRoundTypePointRule> eventRoundTypePointRulesAfterForRoundType = eventRoundTypePointRulesAfter.Where(x => (long)x.RoundType == roundTypeVal).ToList();

                // Differing counts for a round type end the check at once. This also catches a
                // round that exists on only one side.
                if (eventRoundTypePointRulesBeforeForRoundType.Count != eventRoundTypePointRulesAfterForRoundType.Count)
                {
                    return true;
                }

                // Each before rule must have some after rule with all fifteen settings equal.
                // Matching is by existence, so with equal counts one entry can match several:
                // before A, A, B and after A, B, B pass both passes.
                foreach (EventRoundTypePointRule eventRoundTypePointRuleBeforeForRoundType in eventRoundTypePointRulesBeforeForRoundType)
                {
                    if (eventRoundTypePointRulesAfterForRoundType.Where(x => x.SortType == eventRoundTypePointRuleBeforeForRoundType.SortType &&
                                             x.QualPointsSortingType == eventRoundTypePointRuleBeforeForRoundType.QualPointsSortingType &&
                                             x.NoPositionPoints == eventRoundTypePointRuleBeforeForRoundType.NoPositionPoints &&
                                             x.IsNoLapsInRaceReplacementEnabled == eventRoundTypePointRuleBeforeForRoundType.IsNoLapsInRaceReplacementEnabled &&
                                             x.NoLapsInRaceReplacement == eventRoundTypePointRuleBeforeForRoundType.NoLapsInRaceReplacement &&
                                             x.IsDisqualificationReplacementEnabled == eventRoundTypePointRuleBeforeForRoundType.IsDisqualificationReplacementEnabled &&
                                             x.DisqualificationReplacement == eventRoundTypePointRuleBeforeForRoundType.DisqualificationReplacement &&
                                             x.IsDidNotStartReplacementEnabled == eventRoundTypePointRuleBeforeForRoundType.IsDidNotStartReplacementEnabled &&
                                             x.DidNotStartReplacement == eventRoundTypePointRuleBeforeForRoundType.DidNotStartReplacement &&
                                             x.IsDidNotFinishReplacementEnabled == eventRoundTypePointRuleBeforeForRoundType.IsDidNotFinishReplacementEnabled &&
                                             x.DidNotFinishReplacement == eventRoundTypePointRuleBeforeForRoundType.DidNotFinishReplacement &&
                                             x.EachValidLapAdjustment == eventRoundTypePointRuleBeforeForRoundType.EachValidLapAdjustment &&
                                             x.EachJokerLaneLapAdjustment == eventRoundTypePointRuleBeforeForRoundType.EachJokerLaneLapAdjustment &&
                                             x.EachPositionGainedAdjustment == eventRoundTypePointRuleBeforeForRoundType.EachPositionGainedAdjustment &&
                                             x.EachPositionLostAdjustment == eventRoundTypePointRuleBeforeForRoundType.EachPositionLostAdjustment).FirstOrDefault() == null)
                    {
                        return true;
                    }
                }

                // The reverse pass catches an after rule with no equal before rule, which the
                // first pass can miss when duplicates are present. Example: before A, A and after
                // A, B pass the first pass, because each A finds the after A, but fail here on B.
                foreach (EventRoundTypePointRule eventRoundTypePointRuleAfterForRoundType in eventRoundTypePointRulesAfterForRoundType)
                {
                    if (eventRoundTypePointRulesBeforeForRoundType.Where(x => x.SortType == eventRoundTypePointRuleAfterForRoundType.SortType &&
                                             x.QualPointsSortingType == eventRoundTypePointRuleAfterForRoundType.QualPointsSortingType &&
                                             x.NoPositionPoints == eventRoundTypePointRuleAfterForRoundType.NoPositionPoints &&
                                             x.IsNoLapsInRaceReplacementEnabled == eventRoundTypePointRuleAfterForRoundType.IsNoLapsInRaceReplacementEnabled &&
                                             x.NoLapsInRaceReplacement == eventRoundTypePointRuleAfterForRoundType.NoLapsInRaceReplacement &&
                                             x.IsDisqualificationReplacementEnabled == eventRoundTypePointRuleAfterForRoundType.IsDisqualificationReplacementEnabled &&
                                             x.DisqualificationReplacement == eventRoundTypePointRuleAfterForRoundType.DisqualificationReplacement &&
                                             x.IsDidNotStartReplacementEnabled == eventRoundTypePointRuleAfterForRoundType.IsDidNotStartReplacementEnabled &&
                                             x.DidNotStartReplacement == eventRoundTypePointRuleAfterForRoundType.DidNotStartReplacement &&
                                             x.IsDidNotFinishReplacementEnabled == eventRoundTypePointRuleAfterForRoundType.IsDidNotFinishReplacementEnabled &&
                                             x.DidNotFinishReplacement == eventRoundTypePointRuleAfterForRoundType.DidNotFinishReplacement &&
                                             x.EachValidLapAdjustment == eventRoundTypePointRuleAfterForRoundType.EachValidLapAdjustment &&
                                             x.EachJokerLaneLapAdjustment == eventRoundTypePointRuleAfterForRoundType.EachJokerLaneLapAdjustment &&
                                             x.EachPositionGainedAdjustment == eventRoundTypePointRuleAfterForRoundType.EachPositionGainedAdjustment &&
                                             x.EachPositionLostAdjustment == eventRoundTypePointRuleAfterForRoundType.EachPositionLostAdjustment).FirstOrDefault() == null)
                    {
                        return true;
                    }
                }
            }

            // Reached only when every defined round type has equal counts and matches on both
            // sides.
            return false;
        }

        /// <summary>
        /// Applies the same comparison as for rules, but to position-point rows, and compares only
        /// Position and Points within each round type. The parameters are model lists, not view
        /// models. Two nulls count as equal and one null counts as different.
        /// </summary>
        public static bool AreEventRoundTypePositionPointViewModelsDifferent(List<EventRoundTypePositionPoint> eventRoundTypePositionPointBefore, List<EventRoundTypePositionPoint> eventRoundTypePositionPointAfter)
        {
            if (eventRoundTypePositionPointBefore == null && eventRoundTypePositionPointAfter == null)
            {
                return false;
            }
            if (eventRoundTypePositionPointBefore != null && eventRoundTypePositionPointAfter == null)
            {
                return true;
            }
            if (eventRoundTypePositionPointBefore == null && eventRoundTypePositionPointAfter != null)
            {
                return true;
            }

            foreach (long roundTypeVal in Enum.GetValues(typeof(RoundType)))
            {
                // Rows are grouped by round type, so a row in one round's table cannot match a row
                // from another round that has the same position and points.
                List<EventRoundTypePositionPoint> eventRoundTypePositionPointBeforeForRoundType = eventRoundTypePositionPointBefore.Where(x => (long)x.RoundType == roundTypeVal).ToList();
                List<EventRoundTypePositionPoint> eventRoundTypePositionPointAfterForRoundType = eventRoundTypePositionPointAfter.Where(x => (long)x.RoundType == roundTypeVal).ToList();

                // A table that gained or lost positions, for example 50 rows before and 40 after,
                // is reported here before any row is compared.
                if (eventRoundTypePositionPointBeforeForRoundType.Count != eventRoundTypePositionPointAfterForRoundType.Count)
                {
                    return true;
                }

                foreach (EventRoundTypePositionPoint eventRoundTypePositionPointBefore1 in eventRoundTypePositionPointBeforeForRoundType)
                {
                    // A row matches when some after row has the same Position and Points. Example:
                    // before position 3 with 3 points against after position 3 with 4 points finds
                    // no match and returns true.
                    if (eventRoundTypePositionPointAfterForRoundType.Where(x => x.Position == eventRoundTypePositionPointBefore1.Position &&
                                                                           x.Points == eventRoundTypePositionPointBefore1.Points).FirstOrDefault() == null)
                    {
                        return true;
                    }
                }

                foreach (EventRoundTypePositionPoint eventRoundTypePositionPointAfter1 in eventRoundTypePositionPointAfterForRoundType)
                {
                    // The reverse pass covers duplicate rows. Example: before rows (1, 1) twice
                    // and after rows (1, 1) and (2, 2) pass the first pass but fail here on (2,
                    // 2).
                    if (eventRoundTypePositionPointBeforeForRoundType.Where(x => x.Position == eventRoundTypePositionPointAfter1.Position &&
                                                                       x.Points == eventRoundTypePositionPointAfter1.Points).FirstOrDefault() == null)
                    {
                        return true;
                    }
                }
            }
            // No round type showed a difference. EventLID is never compared, so a table copied to
            // another event with the same rows also returns false.
            return false;
        }
    }
}
