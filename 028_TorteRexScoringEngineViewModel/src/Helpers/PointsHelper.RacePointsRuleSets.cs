/*
 * Builds default scoring setups for an event. Each public method creates one point rule for each
 * of six round types (practice timing, group race, consolation, final, semi round and qualifying),
 * builds the position-points rows for those rounds, and returns both as a pair of new lists. The
 * HRQF set fills every points table through the class's GenerateEventRoundTypePositionPoints
 * helper. The Dual Moto set keeps the same five non-qualifying rounds but replaces the qualifying
 * rule and table with a hand-written 20-place ladder. Neither method reads or writes shared state,
 * so each call builds fresh objects from eventLID alone.
 */
using System.Collections.Generic;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PointsHelper
    {
        /// <summary>
        /// Generates point tables to support Heat Race Qual Final (HRQF) racing.
        /// </summary>
        /// <param name="eventLID">The Event LID</param>
        /// <returns>A DTO containing new Event Point Rules and Position Point Tables</returns>
        public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateRacePointsHRQFRuleSet(long eventLID)
        {
            // Rules are added further down in a fixed round order: practice, group, consolation,
            // final, semi, qualifying. That order yields exactly one rule per RoundType, with none
            // repeated.
            List<EventRoundTypePointRule> roundTypePointRules = new();
            // The tables of all six rounds are concatenated into this one flat list. Rows from
            // different rounds are distinguished only by the RoundType passed when each table is
            // built, not by their place in the list.
            List<EventRoundTypePositionPoint> roundTypePositionPoints = new();

            //Practice
            EventRoundTypePointRule timingPractice = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Timed, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending, 
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The practice table is built with the same RoundType and SortType as the rule above
            // it, which keeps rule and table paired. The arguments 1, 1, 1, 999 repeat for every
            // round except qualifying, so changing one round's table means editing only its own
            // call.
            var timingPracticePointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Timed, SortType.LapTime, 1, 1, 1, 999);

            //Group
            EventRoundTypePointRule heatGroup = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Race, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending, 
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The group rule differs from the practice rule only in RoundType.Race. Every
            // Is...ReplacementEnabled flag is false, so the no-laps, disqualification,
            // did-not-start and did-not-finish values are stored but switched off. All four
            // per-lap and per-position adjustments are zero.
            var heatGroupPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Race, SortType.LapTime, 1, 1, 1, 999);

            //Consi
            EventRoundTypePointRule heatConsi = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Consolation, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The consolation round mirrors the group round field for field, apart from
            // RoundType.Consolation. Its table uses the same helper arguments as the other heat
            // rounds.
            var heatConsiPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Consolation, SortType.LapTime, 1, 1, 1, 999);

            //Final
            EventRoundTypePointRule raceFinal = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Final, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The final is configured exactly like the heats here. It sorts by LapTime, ranks
            // qualifying points descending and has replacements disabled, so nothing in this set
            // gives the final special scoring.
            var raceFinalPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Final, SortType.LapTime, 1, 1, 1, 999);

            //Semis
            EventRoundTypePointRule raceSemi = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Round, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending, 
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The semi round is keyed by RoundType.Round rather than a dedicated semi value. A
            // lookup by round type must therefore use Round to find these settings.
            var raceSemiPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Round, SortType.LapTime, 1, 1, 1, 999);

            //Qual
            EventRoundTypePointRule raceTimed = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Qualifying, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // Qualifying is the only round in this set whose helper call ends in 50 instead of
            // 999. Its rule above is otherwise identical to the other five, so this table is where
            // HRQF qualifying differs.
            var raceTimedPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Qualifying, SortType.LapTime, 1, 1, 1, 50);

            // The order of adding is practice, group, consolation, final, semi, qualifying. This
            // gives six rules, one per RoundType.
            roundTypePointRules.Add(timingPractice);
            roundTypePointRules.Add(heatGroup);
            roundTypePointRules.Add(heatConsi);
            roundTypePointRules.Add(raceFinal);
            roundTypePointRules.Add(raceSemi);
            roundTypePointRules.Add(raceTimed);
            // Tables are appended in the same round order as the rules. Each helper result may
            // hold several rows, so the positions in this list do not line up with the indices in
            // the rule list.
            roundTypePositionPoints.AddRange(timingPracticePointTable);
            roundTypePositionPoints.AddRange(heatGroupPointTable);
            roundTypePositionPoints.AddRange(heatConsiPointTable);
            roundTypePositionPoints.AddRange(raceFinalPointTable);
            roundTypePositionPoints.AddRange(raceSemiPointTable);
            roundTypePositionPoints.AddRange(raceTimedPointTable);

            // Returns an unnamed tuple whose first item is the rule list and whose second is the
            // position-points list. This matches the declared return type, so callers deconstruct
            // by position.
            return (roundTypePointRules, roundTypePositionPoints);
        }

        /// <summary>
        /// Generates point tables to support Dual Moto racing
        /// 
        /// - Dual Moto (3): 25 Points for 1st down to 1 Point for 20th
        /// </summary>
        /// <param name="eventLID">The Event LID</param>
        /// <returns>A DTO containing new Event Point Rules and Position Point Tables</returns>
        public static (List<EventRoundTypePointRule>, List<EventRoundTypePositionPoint>) GenerateRacePointsDualMotoRuleSet(long eventLID)
        {
            // This holds the same six-round layout as the HRQF set. Only the qualifying entry
            // differs, in both its rule and its table.
            List<EventRoundTypePointRule> roundTypePointRules = new();
            // This flat list combines the helper-generated tables for five rounds with the fixed
            // 20-row qualifying ladder built below.
            List<EventRoundTypePositionPoint> roundTypePositionPoints = new();

            //Practice
            EventRoundTypePointRule timingPractice = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Timed, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The practice rule and table are copied verbatim from the HRQF set. Editing one set
            // does not update the other, so shared changes must be made in both methods.
            var timingPracticePointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Timed, SortType.LapTime, 1, 1, 1, 999);

            //Group
            EventRoundTypePointRule heatGroup = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Race, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999,
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The group race settings are identical to HRQF, with LapTime sort, disabled
            // replacements and zero adjustments.
            var heatGroupPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Race, SortType.LapTime, 1, 1, 1, 999);

            //Consi
            EventRoundTypePointRule heatConsi = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Consolation, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999,
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The consolation settings are identical to HRQF, including the 1, 1, 1, 999 helper
            // arguments.
            var heatConsiPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Consolation, SortType.LapTime, 1, 1, 1, 999);

            //Final
            EventRoundTypePointRule raceFinal = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Final, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999,
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The final settings are identical to HRQF. The Dual Moto differences are confined to
            // qualifying.
            var raceFinalPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Final, SortType.LapTime, 1, 1, 1, 999);

            //Semis
            EventRoundTypePointRule raceSemi = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Round, SortType = SortType.LapTime, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 998, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 998, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 999, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 999, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 999,
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // The semi round is again keyed by RoundType.Round, with the same settings as in the
            // HRQF set.
            var raceSemiPointTable = GenerateEventRoundTypePositionPoints(eventLID, RoundType.Round, SortType.LapTime, 1, 1, 1, 999);

            //Dual Moto House Race
            EventRoundTypePointRule raceTimed = new EventRoundTypePointRule { EventLID = eventLID, RoundType = RoundType.Qualifying, SortType = SortType.MyLapsOrbits, QualPointsSortingType = SortingType.Descending,
                NoPositionPoints = 0, IsNoLapsInRaceReplacementEnabled = false, NoLapsInRaceReplacement = 0, IsDisqualificationReplacementEnabled = false, DisqualificationReplacement = 0, IsDidNotStartReplacementEnabled = false, DidNotStartReplacement = 0, IsDidNotFinishReplacementEnabled = false, DidNotFinishReplacement = 0, 
                EachValidLapAdjustment = 0, EachJokerLaneLapAdjustment = 0, EachPositionGainedAdjustment = 0, EachPositionLostAdjustment = 0 };
            // This qualifying table is written out by hand rather than generated, and it covers
            // only positions 1 to 20. Points fall by 3 from 1st to 2nd (25 to 22), then by 2 down
            // to 5th (16), then by 1 per place, so 6th gets 15, 10th gets 11 and 20th gets 1. A
            // position past 20 has no row in this table. The rule above sorts by MyLapsOrbits
            // instead of LapTime, and it sets NoPositionPoints and every replacement value to 0
            // instead of 998/999; its replacement flags stay false.
            var raceTimedPointTable = new List<EventRoundTypePositionPoint>
            {
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 1, Points = 25 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 2, Points = 22 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 3, Points = 20 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 4, Points = 18 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 5, Points = 16 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 6, Points = 15 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 7, Points = 14 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 8, Points = 13 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 9, Points = 12 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 10, Points = 11 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 11, Points = 10 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 12, Points = 9 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 13, Points = 8 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 14, Points = 7 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 15, Points = 6 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 16, Points = 5 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 17, Points = 4 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 18, Points = 3 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 19, Points = 2 },
                new EventRoundTypePositionPoint { EventLID = eventLID, RoundType = RoundType.Qualifying, Position = 20, Points = 1 }
            };

            // Rules are added in the same round order as in the HRQF set, so both methods return
            // the six rules in matching sequence.
            roundTypePointRules.Add(timingPractice);
            roundTypePointRules.Add(heatGroup);
            roundTypePointRules.Add(heatConsi);
            roundTypePointRules.Add(raceFinal);
            roundTypePointRules.Add(raceSemi);
            roundTypePointRules.Add(raceTimed);
            // The five generated tables are appended before the fixed 20-row qualifying ladder,
            // which is added last.
            roundTypePositionPoints.AddRange(timingPracticePointTable);
            roundTypePositionPoints.AddRange(heatGroupPointTable);
            roundTypePositionPoints.AddRange(heatConsiPointTable);
            roundTypePositionPoints.AddRange(raceFinalPointTable);
            roundTypePositionPoints.AddRange(raceSemiPointTable);
            roundTypePositionPoints.AddRange(raceTimedPointTable);

            // The return shape is the same as in the HRQF method, with rules first and position
            // points second, so a caller can take either rule set without special handling.
            return (roundTypePointRules, roundTypePositionPoints);
        }
    }
}
