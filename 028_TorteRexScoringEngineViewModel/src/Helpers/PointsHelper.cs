/*
 * Turns a software edition and main seeding type into the list of points presets a user may pick
 * and the preset shown as preselected, then turns a chosen preset into the per-round point rules
 * and position-point records saved for an event. IsPointsRuleSetVisible filters the choices,
 * GetPointsRuleSetDefault picks one of them, and GenerateEventPointObjectsFromPointsRuleSet sends
 * the chosen preset to its own generator. Each generator written here builds one
 * EventRoundTypePointRule per round type (Practice, Qualification, RacerHeat, Race, ReQual,
 * PointsRace) plus that round's position points, all stamped with the given event id. It returns
 * both lists in the same round order. The methods share no state between calls.
 */
using System.Collections.Generic;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PointsHelper
{
    /// <summary>
    /// Determines visibility of PointsRuleSet values per software edition.
    /// </summary>
    public static bool IsPointsRuleSetVisible(PointsRuleSet pointsRuleSet, SoftwareEdition softwareEdition, MainSeedingType mainSeedingType)
    {
        // A two-level lookup: the outer switch picks the preset, the inner switch the edition, and
        // only some branches also look at mainSeedingType. For example, QualifyingScoring with
        // Qualifying seeding shows Traditional, German121, AECAR and Custom, while
        // QualifyingAndRaceScoring with Time seeding shows HRQF, DualMoto and Custom.
        // BestLapStrategyScoring and TwoQualifyingAndRaceScoring only ever see Custom.
        switch (pointsRuleSet)
        {
            // Traditional is offered in the five editions other than BestLapStrategy and
            // TwoQualifyingAndRace, and only when the event is seeded by qualifying; with any
            // other seeding it is hidden in every edition.
            case PointsRuleSet.QualPointsTraditional:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.RaceScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.TimeTrialScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return false;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return false;
                    // Editions not listed hide this preset.
                    default:
                        return false;
                }
            // German121 appears only in the QualifyingScoring edition with qualifying seeding;
            // every other edition hides it whatever the seeding.
            case PointsRuleSet.QualPointsGerman121:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.RaceScoring:
                        return false;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return false;
                    case SoftwareEdition.TimeTrialScoring:
                        return false;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return false;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return false;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return false;
                    default:
                        return false;
                }
            // AECAR follows exactly the same table as German121, so the two are always shown or
            // hidden together.
            case PointsRuleSet.QualPointsAECAR:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return mainSeedingType == MainSeedingType.Qualifying;
                    case SoftwareEdition.RaceScoring:
                        return false;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return false;
                    case SoftwareEdition.TimeTrialScoring:
                        return false;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return false;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return false;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return false;
                    default:
                        return false;
                }
            // HRQF covers the same five editions as Traditional but needs Time seeding instead, so
            // in those editions exactly one of Traditional and HRQF is shown when seeding is
            // Qualifying or Time, and neither for any other seeding value.
            case PointsRuleSet.RacePointsHRQF:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return mainSeedingType == MainSeedingType.Time;
                    case SoftwareEdition.RaceScoring:
                        return mainSeedingType == MainSeedingType.Time;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return mainSeedingType == MainSeedingType.Time;
                    case SoftwareEdition.TimeTrialScoring:
                        return mainSeedingType == MainSeedingType.Time;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return mainSeedingType == MainSeedingType.Time;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return false;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return false;
                    default:
                        return false;
                }
            // DualMoto depends only on the edition: it is shown for QualifyingAndRaceScoring
            // whatever the seeding, and hidden everywhere else.
            case PointsRuleSet.RacePointsDualMoto:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return false;
                    case SoftwareEdition.RaceScoring:
                        return false;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return true;
                    case SoftwareEdition.TimeTrialScoring:
                        return false;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return false;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return false;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return false;
                    default:
                        return false;
                }
            // Custom is visible in every edition, unlisted ones included, and for every seeding
            // type. The list of choices is therefore never empty, and the Custom fallbacks in
            // GetPointsRuleSetDefault always name a visible preset.
            case PointsRuleSet.Custom:
                switch (softwareEdition)
                {
                    case SoftwareEdition.QualifyingScoring:
                        return true;
                    case SoftwareEdition.RaceScoring:
                        return true;
                    case SoftwareEdition.QualifyingAndRaceScoring:
                        return true;
                    case SoftwareEdition.TimeTrialScoring:
                        return true;
                    case SoftwareEdition.WheelsUpQualifyingScoring:
                        return true;
                    case SoftwareEdition.BestLapStrategyScoring:
                        return true;
                    case SoftwareEdition.TwoQualifyingAndRaceScoring:
                        return true;
                    default:
                        return true;
                }
            // A preset value not handled above is hidden.
            default:
                return false;
        }
    }

    /// <summary>
    /// Gets the default points rule set to show as selected.
    /// </summary>
    public static PointsRuleSet GetPointsRuleSetDefault(SoftwareEdition softwareEdition, MainSeedingType mainSeedingType)
    {
        // Checked case by case, the default is always a preset that IsPointsRuleSetVisible returns
        // true for with the same arguments. For example, RaceScoring with Time seeding gives HRQF,
        // which is visible there, and any other seeding value falls back to Custom, which is
        // visible everywhere. Changing one of these two methods without the other can preselect a
        // hidden entry.
        switch (softwareEdition)
        {
            // Qualifying seeding defaults to Traditional and Time seeding to HRQF; RaceScoring
            // below repeats the same mapping.
            case SoftwareEdition.QualifyingScoring:
                switch (mainSeedingType)
                {
                    case MainSeedingType.Qualifying:
                        return PointsRuleSet.QualPointsTraditional;
                    case MainSeedingType.Time:
                        return PointsRuleSet.RacePointsHRQF;
                    default:
                        return PointsRuleSet.Custom;
                }
            case SoftwareEdition.RaceScoring:
                switch (mainSeedingType)
                {
                    case MainSeedingType.Qualifying:
                        return PointsRuleSet.QualPointsTraditional;
                    case MainSeedingType.Time:
                        return PointsRuleSet.RacePointsHRQF;
                    default:
                        return PointsRuleSet.Custom;
                }
            // QualifyingAndRaceScoring is the only edition where DualMoto is visible, and it takes
            // DualMoto as default without looking at the seeding type.
            case SoftwareEdition.QualifyingAndRaceScoring:
                return PointsRuleSet.RacePointsDualMoto;
            // TimeTrial and WheelsUpQualifying can show Traditional or HRQF depending on seeding,
            // but they still default to Custom. BestLapStrategy and TwoQualifyingAndRace have only
            // Custom to choose from.
            case SoftwareEdition.TimeTrialScoring:
                return PointsRuleSet.Custom;
            case SoftwareEdition.WheelsUpQualifyingScoring:
                return PointsRuleSet.Custom;
            case SoftwareEdition.BestLapStrategyScoring:
                return PointsRuleSet.Custom;
            case SoftwareEdition.TwoQualifyingAndRaceScoring:
                return PointsRuleSet.Custom;
            default:
                return PointsRuleSet.Custom;
        }
    }

    /// <summary>
    /// Generates the point calculation objects needed to save the user's point selection in Points Setup > Points Rule Sets and then proceed to the Users screen.
    /// </summary>
    public static (List<EventRoundTypePointRule> eventRoundTypePointRules, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints) GenerateEventPointObjectsFromPointsRuleSet(long eventLID, PointsRuleSet pointsRuleSet)
    {
        (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) wrapper;

        // Each preset has its own generator, which takes only the event id. Custom and any
        // unrecognised value both go to the custom generator, so every input value reaches some
        // generator and the wrapper is always assigned before the return.
        switch (pointsRuleSet)
        {
            case PointsRuleSet.QualPointsTraditional:
                wrapper = GenerateQualPointsTraditionalRuleSet(eventLID);
                break;
            case PointsRuleSet.QualPointsGerman121:
                wrapper = GenerateQualPointsGerman121RuleSet(eventLID);
                break;
            case PointsRuleSet.QualPointsAECAR:
                wrapper = GenerateQualPointsAECARRuleSet(eventLID);
                break;
            case PointsRuleSet.RacePointsHRQF:
                wrapper = GenerateRacePointsHRQFRuleSet(eventLID);
                break;
            case PointsRuleSet.RacePointsDualMoto:
                wrapper = GenerateRacePointsDualMotoRuleSet(eventLID);
                break;
            case PointsRuleSet.Custom: // fall through
            default:
                wrapper = GenerateCustomRuleSet(eventLID);
                break;
        }

        // Item1 is the rule list and Item2 the position-point list, matching the element order of
        // the named return tuple.
        return (wrapper.Item1, wrapper.Item2);
    }

    #region Points Rule Sets

    /// <summary>
    /// Traditional, which relates to the same Qualification results being used for different purposes, and no Qualification Position Points.<br />
    /// May be more commonly used by regional and franchise organizations in America.
    /// </summary>
    public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateQualPointsTraditionalRuleSet(long eventLID)
    {
        // Both lists are filled only at the end, after every round's rule and points have been
        // built.
        List<EventRoundTypePointRule> eventRoundTypePointRules = new();
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new();

        // NoPositionPoints is 998 and the four replacement values are 998 or 999, but every
        // Is...ReplacementEnabled flag is false and all four lap and position adjustments are
        // zero.
        EventRoundTypePointRule eventRoundTypePointRule_Practice = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Practice,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        // Practice position points. Qualification, ReQual, Heat and Main make this same call with
        // only the round type changed, so the five rounds get matching tables.
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Practice = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Practice, SortType.Position, 0, 2, 1, 999);

        // Identical to the Practice rule apart from RoundType; the same holds for the ReQual, Heat
        // and Main rules below.
        EventRoundTypePointRule eventRoundTypePointRule_Qualification = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Qualification,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Qualification = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Qualification, SortType.Position, 0, 2, 1, 999);

        // ReQual is built third here but is appended after Main in both lists.
        EventRoundTypePointRule eventRoundTypePointRule_ReQual = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.ReQual,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_ReQual = GenerateEventRoundTypePositionPoints(eventLID, RoundType.ReQual, SortType.Position, 0, 2, 1, 999);

        // RacerHeat is the round type for heats; it is appended third.
        EventRoundTypePointRule eventRoundTypePointRule_Heat = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.RacerHeat,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Heat = GenerateEventRoundTypePositionPoints(eventLID, RoundType.RacerHeat, SortType.Position, 0, 2, 1, 999);

        // Main uses RoundType.Race and is appended fourth.
        EventRoundTypePointRule eventRoundTypePointRule_Main = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Race,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Main = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Race, SortType.Position, 0, 2, 1, 999);

        // PointsRace carries the same rule fields as the other five rounds; only its position
        // points differ.
        EventRoundTypePointRule eventRoundTypePointRule_PointsRace = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.PointsRace,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        // Unlike the other five rounds, the PointsRace table is generated with the arguments 1, 1,
        // 1, 50. This same rule and call appear unchanged in the German121 and AECAR presets.
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_PointsRace = GenerateEventRoundTypePositionPoints(eventLID, RoundType.PointsRace, SortType.Position, 1, 1, 1, 50);

        // Rules are appended in the order Practice, Qualification, Heat, Main, ReQual, PointsRace,
        // not in the order they were built. German121 and AECAR use the same order, so all three
        // return six rules in matching sequence.
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Practice);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Qualification);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Heat);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Main);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_ReQual);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_PointsRace);

        // Position points are appended in the same round order as the rules, so each round's block
        // sits at the same place in both lists.
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Practice);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Qualification);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Heat);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Main);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_ReQual);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_PointsRace);

        // The target-typed new builds the returned tuple from the two filled lists.
        return new(eventRoundTypePointRules, eventRoundTypePositionPoints);
    }

    /// <summary>
    /// Historically common in Germany, but also commonly used around Europe for national and regional events.
    /// </summary>
    public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateQualPointsGerman121RuleSet(long eventLID)
    {
        // Same structure and round order as the Traditional generator; the differences lie in the
        // five rounds other than PointsRace.
        List<EventRoundTypePointRule> eventRoundTypePointRules = new();
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new();

        // Here NoPositionPoints and every replacement value are 0 rather than 998 or 999. The
        // enable flags stay false and the adjustments stay zero.
        EventRoundTypePointRule eventRoundTypePointRule_Practice = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Practice,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 0,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 0,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 0,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 0,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 0,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        // The rule above uses SortType.Position, but its points are generated with
        // SortType.RoundPoints and the arguments 121, 2, 1, 121. Qualification, ReQual, Heat and
        // Main make the same call with only the round type changed.
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Practice = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Practice, SortType.RoundPoints, 121, 2, 1, 121);

        // Identical to the Practice rule apart from RoundType, as are the ReQual, Heat and Main
        // rules below.
        EventRoundTypePointRule eventRoundTypePointRule_Qualification = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Qualification,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 0,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 0,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 0,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 0,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 0,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Qualification = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Qualification, SortType.RoundPoints, 121, 2, 1, 121);

        EventRoundTypePointRule eventRoundTypePointRule_ReQual = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.ReQual,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 0,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 0,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 0,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 0,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 0,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_ReQual = GenerateEventRoundTypePositionPoints(eventLID, RoundType.ReQual, SortType.RoundPoints, 121, 2, 1, 121);

        EventRoundTypePointRule eventRoundTypePointRule_Heat = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.RacerHeat,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 0,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 0,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 0,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 0,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 0,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Heat = GenerateEventRoundTypePositionPoints(eventLID, RoundType.RacerHeat, SortType.RoundPoints, 121, 2, 1, 121);

        EventRoundTypePointRule eventRoundTypePointRule_Main = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.Race,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 0,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 0,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 0,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 0,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 0,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_Main = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Race, SortType.RoundPoints, 121, 2, 1, 121);

        // PointsRace keeps the 998 and 999 values of the Traditional preset, unlike the five
        // rounds above, so this preset mixes both sets of values.
        EventRoundTypePointRule eventRoundTypePointRule_PointsRace = new()
        {
            EventLID = eventLID,
            RoundType = RoundType.PointsRace,
            SortType = SortType.Position,
            QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998,
            IsNoLapsInRaceReplacementEnabled = false,
            NoLapsInRaceReplacement = 998,
            IsDisqualificationReplacementEnabled = false,
            DisqualificationReplacement = 999,
            IsDidNotStartReplacementEnabled = false,
            DidNotStartReplacement = 999,
            IsDidNotFinishReplacementEnabled = false,
            DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0,
            EachJokerLaneLapAdjustment = 0,
            EachPositionGainedAdjustment = 0,
            EachPositionLostAdjustment = 0
        };
        // Same PointsRace table and arguments as in the Traditional preset.
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints_PointsRace = GenerateEventRoundTypePositionPoints(eventLID, RoundType.PointsRace, SortType.Position, 1, 1, 1, 50);

        // Same append order as Traditional, with ReQual after Main and PointsRace last.
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Practice);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Qualification);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Heat);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_Main);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_ReQual);
        eventRoundTypePointRules.Add(eventRoundTypePointRule_PointsRace);

        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Practice);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Qualification);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Heat);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_Main);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_ReQual);
        eventRoundTypePositionPoints.AddRange(eventRoundTypePositionPoints_PointsRace);

        // Returns six rules, each paired with a position-point block at the same place in the
        // second list.
        return new(eventRoundTypePointRules, eventRoundTypePositionPoints);
    }

    /// <summary>
    /// Spanish national qualifying points (AECAR). Shown where German121 is shown and built the same way: the five
    /// qualifying and race rounds score by position from a round-points table, PointsRace keeps the Traditional rule.
    /// The table starts at 100 for first place and runs over 100 positions.
    /// </summary>
    public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateQualPointsAECARRuleSet(long eventLID)
    {
        // The rule objects are field-for-field the same as German121's, in the same order. Only
        // the two numeric arguments of the round-points call differ: 100 and 100 here, against
        // German121's 121 and 121.
        List<EventRoundTypePointRule> eventRoundTypePointRules = new();
        List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = new();

        // Practice, Qualification, Heat, Main, ReQual: no replacement values, no adjustments.
        foreach (RoundType roundType in new[] { RoundType.Practice, RoundType.Qualification, RoundType.RacerHeat, RoundType.Race, RoundType.ReQual })
        {
            // The loop array fixes the output order Practice, Qualification, RacerHeat, Race,
            // ReQual, which matches the append order of the two generators above. Reordering it
            // would put AECAR's lists out of line with theirs.
            eventRoundTypePointRules.Add(new EventRoundTypePointRule { EventLID = eventLID, RoundType = roundType, SortType = SortType.Position, QualPointsSortingType = SortingType.Down,
                NoPositionPoints = 0, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 0, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 0, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 0, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 0,
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 });
            // Each round's points are appended right after its rule is added, so both lists grow
            // one round at a time and stay in step.
            eventRoundTypePositionPoints.AddRange(GenerateEventRoundTypePositionPoints(eventLID, roundType, SortType.RoundPoints, 100, 2, 1, 100));
        }

        // PointsRace as in the Traditional and German121 presets.
        eventRoundTypePointRules.Add(new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.PointsRace, SortType = SortType.Position, QualPointsSortingType = SortingType.Down,
            NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999,
            EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 });
        // PointsRace is appended after the loop so that it ends both lists, as it does in the
        // other presets.
        eventRoundTypePositionPoints.AddRange(GenerateEventRoundTypePositionPoints(eventLID, RoundType.PointsRace, SortType.Position, 1, 1, 1, 50));

        // Returns six rules, with each round's position points in the same order in the second
        // list.
        return new(eventRoundTypePointRules, eventRoundTypePositionPoints);
    }
    #endregion
}
