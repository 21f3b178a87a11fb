/*
 * Keeps the tie-breaker part of the seeding settings in line with the chosen main seeding type,
 * once for the super pole and once for the last chance qualifier. Each of the two methods takes a
 * MainSeedingType and writes all seven visibility flags of its own section, so that only the group
 * of tie-breaker options that fits that type is shown, or none. It then corrects that section's
 * selected MainSeedingTieBreakerRule when the current choice does not belong to the type. The
 * methods share no state: one touches only the IsEventSuperPole flags and
 * SuperPoleMainSeedingTieBreakerRule, the other only the IsEventLastChanceQualifier flags and
 * LastChanceQualifierMainSeedingTieBreakerRule. Eleven of the thirteen handled types force a
 * single rule, while TwoBestQualifications and SemifinalRaces keep the current rule when it is on
 * an allowed list.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Maps a super pole main seeding type to the visible tie-breaker groups and a valid super
        /// pole tie-breaker rule. Every case assigns all seven flags, not just the ones it turns
        /// on, so the result never depends on which type was shown before: a group left visible by
        /// an earlier SemifinalRaces choice is hidden again when BestQualification is picked. The
        /// flags are written before the rule is corrected in every case.
        /// </summary>
        private void PresentRelevantSuperPoleMainSeedingTieBreakerRules(MainSeedingType superPoleMainSeedingType)
        {
            // There is no default section, so a MainSeedingType value outside the thirteen cases
            // below changes nothing and leaves the previous flags and rule in place.
            switch (superPoleMainSeedingType)
            {
                // BestQualification shows only the combined-time group and pins the rule to
                // LiveSpeed. Last, Median, Third, Second and Manually do exactly the same, so a
                // change to one of these six sections has to be repeated in the others to keep
                // them alike.
                case MainSeedingType.BestQualification:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        // The assignment runs only when the value differs, so the setter is
                        // entered only for a real change. Afterwards the rule is LiveSpeed
                        // whatever it was: a SemifinalRacePoints left from an earlier semifinal
                        // selection becomes LiveSpeed.
                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Same flags and forced LiveSpeed rule as BestQualification.
                case MainSeedingType.Last:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        // Replaces any other rule with LiveSpeed, exactly as in the
                        // BestQualification section.
                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Median is handled like BestQualification: combined-time group only, rule
                // LiveSpeed.
                case MainSeedingType.Median:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Third is handled like BestQualification: combined-time group only, rule
                // LiveSpeed.
                case MainSeedingType.Third:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Second is handled like BestQualification: combined-time group only, rule
                // LiveSpeed.
                case MainSeedingType.Second:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // TwoBestQualifications is the only type that shows the qualification-points
                // group; every other group is hidden.
                case MainSeedingType.TwoBestQualifications:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = true;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        // Unlike the single-rule cases, the current rule survives if it is one of
                        // these nine: DoNotUse, NoRules, IndividualTime, BestDistance, Randomized,
                        // LapBased, IntermediateTime, CrossingTime or BestLapTime. Anything else
                        // becomes DoNotUse. Example: after BestQualification the rule is
                        // LiveSpeed, which is not listed, so switching to TwoBestQualifications
                        // turns it into DoNotUse, whereas a rule already set to BestLapTime is
                        // kept.
                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.DoNotUse &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NoRules &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IndividualTime &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.BestDistance &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.Randomized &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LapBased &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IntermediateTime &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.CrossingTime &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.BestLapTime)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.DoNotUse;
                        }
                    }
                    break;
                // SemifinalRaces shows the race-points group together with its pill-number,
                // heat-number and fastest-heat sub-options, the only case that turns on more than
                // one flag.
                case MainSeedingType.SemifinalRaces:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = true;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = true;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = true;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = true;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        // The current rule is kept only if it is one of these seven
                        // semifinal-related rules; otherwise it falls back to SemifinalRacePoints.
                        // Plain IndividualTime is not on this list, so a rule of IndividualTime
                        // kept under TwoBestQualifications becomes SemifinalRacePoints here.
                        // IndividualTimeConsideringIntermediateTimes, by contrast, is kept.
                        // Likewise DoNotUse coming from TwoBestQualifications becomes
                        // SemifinalRacePoints.
                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePoints &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IndividualTimeConsideringIntermediateTimes &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsPillNumberAndHeatNumber &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndRaceDuration &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndFastestLapInHeat &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndCumulatedLapTimeOfTheFourFastestLaps &&
                            SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndIndividualTime)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.SemifinalRacePoints;
                        }
                    }
                    break;
                // Round robin hides all seven groups, so no tie-breaker choice is offered, and the
                // rule is pinned to RoundRobinRaceLaps. SwissSystemRaces, MultmatchOverBothHeats
                // and GroupStageRaces are handled identically.
                case MainSeedingType.RoundRobinRaces:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        // Forces RoundRobinRaceLaps, for example replacing a DoNotUse left by
                        // TwoBestQualifications.
                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Swiss system: all groups hidden, rule pinned to RoundRobinRaceLaps, as for round
                // robin.
                case MainSeedingType.SwissSystemRaces:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Same as round robin: nothing shown, rule RoundRobinRaceLaps.
                case MainSeedingType.MultmatchOverBothHeats:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Group stage: same as round robin, nothing shown and rule RoundRobinRaceLaps.
                case MainSeedingType.GroupStageRaces:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Knockout shows only the online-registration-date group, yet the stored rule is
                // still pinned to RoundRobinRaceLaps, just as for the hidden-everything race
                // types.
                case MainSeedingType.KnockoutRaces:
                    {
                        IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                        IsEventSuperPoleMainCombinedTimeTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsTieBreakersVisible = false;
                        IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                        // This is the only case in which the online-registration-date flag is set
                        // to true.
                        IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = true;

                        if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Manual seeding behaves like BestQualification: combined-time group only, rule
                // LiveSpeed. This section has no braces; that compiles because it declares no
                // locals, but a local added here would be in scope for the whole switch block.
                case MainSeedingType.Manually:
                    IsEventSuperPoleMainQualPointsTieBreakersVisible = false;
                    IsEventSuperPoleMainCombinedTimeTieBreakersVisible = true;
                    IsEventSuperPoleRacePointsTieBreakersVisible = false;
                    IsEventSuperPoleRacePointsPillNumberTieBreakerVisible = false;
                    IsEventSuperPoleRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventSuperPoleRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventSuperPoleOnlineRegistrationDateTieBreakersVisible = false;

                    // Same guarded correction to LiveSpeed as the other combined-time cases.
                    if (SuperPoleMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                    {
                        SuperPoleMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                    }
                    break;
            }
        }

        /// <summary>
        /// Last chance qualifier counterpart of the super pole method: the same thirteen cases, the
        /// same flag patterns and the same rule corrections, applied to the
        /// IsEventLastChanceQualifier flags and LastChanceQualifierMainSeedingTieBreakerRule. Any
        /// change to the mapping in one method has to be mirrored in the other, or the two sections
        /// will offer different tie-breakers for the same seeding type.
        /// </summary>
        private void PresentRelevantLastChanceQualifierMainSeedingTieBreakerRules(MainSeedingType lastChanceQualifierMainSeedingType)
        {
            // No default section here either: an unhandled seeding type leaves the last chance
            // qualifier flags and rule as they were.
            switch (lastChanceQualifierMainSeedingType)
            {
                // BestQualification shows only the combined-time group and pins the rule to
                // LiveSpeed. Last, Median, Third, Second and Manually below do the same.
                case MainSeedingType.BestQualification:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        // The assignment runs only when the rule is not already LiveSpeed; after
                        // this block it is LiveSpeed whatever it was before.
                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Same as BestQualification: combined-time group only, rule LiveSpeed.
                case MainSeedingType.Last:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Median: combined-time group only, rule LiveSpeed.
                case MainSeedingType.Median:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Third: combined-time group only, rule LiveSpeed.
                case MainSeedingType.Third:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Second: combined-time group only, rule LiveSpeed.
                case MainSeedingType.Second:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                        }
                    }
                    break;
                // Only the qualification-points group is shown for TwoBestQualifications.
                case MainSeedingType.TwoBestQualifications:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = true;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        // Keeps the current rule if it is one of the same nine rules allowed for
                        // the super pole, otherwise resets it to DoNotUse. Example: a LiveSpeed
                        // rule left by BestQualification becomes DoNotUse; Randomized stays
                        // Randomized.
                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.DoNotUse &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.NoRules &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IndividualTime &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.BestDistance &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.Randomized &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LapBased &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IntermediateTime &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.CrossingTime &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.BestLapTime)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.DoNotUse;
                        }
                    }
                    break;
                // Shows the race-points group and its three sub-options (pill number, heat number,
                // fastest heat), the same as for super pole semifinals.
                case MainSeedingType.SemifinalRaces:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = true;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = true;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = true;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = true;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        // Keeps any of the seven semifinal-related rules and replaces everything
                        // else with SemifinalRacePoints; for example LiveSpeed or IndividualTime
                        // become SemifinalRacePoints, while
                        // SemifinalRacePointsHeatNumberAndIndividualTime is kept.
                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePoints &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.IndividualTimeConsideringIntermediateTimes &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsPillNumberAndHeatNumber &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndRaceDuration &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndFastestLapInHeat &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndCumulatedLapTimeOfTheFourFastestLaps &&
                            LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.SemifinalRacePointsHeatNumberAndIndividualTime)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.SemifinalRacePoints;
                        }
                    }
                    break;
                // Round robin hides every group and forces RoundRobinRaceLaps. SwissSystemRaces,
                // MultmatchOverBothHeats and GroupStageRaces repeat this exactly.
                case MainSeedingType.RoundRobinRaces:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Swiss system: nothing shown, rule RoundRobinRaceLaps.
                case MainSeedingType.SwissSystemRaces:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Same as round robin: nothing shown, rule RoundRobinRaceLaps.
                case MainSeedingType.MultmatchOverBothHeats:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Group stage: nothing shown, rule RoundRobinRaceLaps.
                case MainSeedingType.GroupStageRaces:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Knockout shows only the online-registration-date group but still stores
                // RoundRobinRaceLaps as the rule.
                case MainSeedingType.KnockoutRaces:
                    {
                        IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                        IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                        IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                        // The only case in this method that turns the online-registration-date
                        // flag on.
                        IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = true;

                        if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.RoundRobinRaceLaps)
                        {
                            LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.RoundRobinRaceLaps;
                        }
                    }
                    break;
                // Manual seeding mirrors BestQualification: combined-time group only, rule
                // LiveSpeed. Like its super pole twin, this section has no braces and shares the
                // switch block's scope.
                case MainSeedingType.Manually:
                    IsEventLastChanceQualifierMainQualPointsTieBreakersVisible = false;
                    IsEventLastChanceQualifierMainCombinedTimeTieBreakersVisible = true;
                    IsEventLastChanceQualifierRacePointsTieBreakersVisible = false;
                    IsEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible = false;
                    IsEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible = false;
                    IsEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible = false;
                    IsEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible = false;

                    // Guarded correction to LiveSpeed, the last of the six LiveSpeed cases in this
                    // method.
                    if (LastChanceQualifierMainSeedingTieBreakerRule != MainSeedingTieBreakerRule.LiveSpeed)
                    {
                        LastChanceQualifierMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.LiveSpeed;
                    }
                    break;
            }
        }
    }
}
