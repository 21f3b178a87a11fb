/*
 * Builds the final standings for a finished best-qualifier-per-class event straight from
 * qualifying seeding, since no main races feed into them. The method checks the event, its type,
 * completion, its track and its qualifying round count, and returns an empty list as soon as any
 * check fails. It then asks the seeding helper for main-seeding records over the event's classes
 * in order. Each record is mapped to one FinalResult that carries the qualifying position, points
 * and result text, while every main-race field is set to zero, false, null or empty.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class EventHelper
    {
        // Best Qualifier Per Class
        private static List<FinalResult> GenerateFinalResultsForEventBestQualifierPerClass(long eventLID)
        {
            // Every guard below returns this list while it is still empty, so a caller gets no
            // results rather than an error when the event is not ready.
            List<FinalResult> finalResults = new List<FinalResult>();

            Event eventDb = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            if (eventDb == null)
                return finalResults;

            // Only events of the best-qualifier-per-class type are turned into results here; any
            // other type yields an empty list.
            if (eventDb.Type != TorteRex.ScoringEngine.Model.Enums.EventType.BestQualifierPerClass)
                return finalResults;

            // Standings are built only once the event is marked complete.
            if (eventDb.IsComplete == false)
                return finalResults;

            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, TorteRex.ScoringEngine.Model.Enums.RoundType.Main);
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, TorteRex.ScoringEngine.Model.Enums.RoundType.Main);

            Track track = ScoringEngineGlobal.DataManager.GetTrack(eventDb.TrackLID);
            if (track == null)
                return finalResults;

            // Only active rounds are fetched, ordered by their order number; an event with no
            // active rounds gives no results.
            List<Round> roundDbs = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            if (roundDbs.Count == 0)
                return finalResults;

            // Proper number of Qualifiers
            int qualifyingRoundsCount = roundDbs.Where(x => x.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.Qualifying).Count();
            // The check is strict equality. If the event requires 3 qualifiers and 2 active
            // qualifying rounds exist, 2 != 3 and nothing is produced. A fourth active qualifier
            // fails the same way.
            if (qualifyingRoundsCount != eventDb.QualifyingRoundsToComplete)
                return finalResults;

            // Best Qualifier Per Class get Seeds for classes

            List<long> eventRaceClassLIDsInOrder = ScoringEngineGlobal.DataManager.GetRaceClassLIDsInEventLIDsInOrder(eventLID);

            // Seeding uses the MainSeedingRace creation type with no grouping over the class LIDs
            // in event order, with the remaining optional arguments left null or false and the
            // last passed as true. Results keep the order in which the helper yields its records,
            // one FinalResult per record.
            foreach (var record in SeedingHelper.GenerateEventMainSeedingViewModels(eventLID,
                                                                                    ClassRaceCreationType.MainSeedingRace,
                                                                                    ClassRaceCreationGroupingType.None, // When using MainSeedingRace
                                                                                    eventRaceClassLIDsInOrder,
                                                                                    null,
                                                                                    false,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    null,
                                                                                    true))
            {
                FinalResult finalResult = new FinalResult();
                // The overall position is the seeding sort position, so it always equals
                // QualifyingPosition set below.
                finalResult.Position = record.SortPosition;
                finalResult.TrackLID = eventDb.TrackLID;
                finalResult.EventLID = eventDb.LID;
                finalResult.TrackName = track.Name;
                finalResult.EventName = eventDb.Name;   
                finalResult.EventStartDate = eventDb.StartDateTime;
                // A record without a DriverID is stored with driver ID 0.
                finalResult.DriverID = record.DriverID.HasValue ? record.DriverID.Value : 0;
                finalResult.DriverLID = record.EventRegistration.DriverLID;
                finalResult.DriverCalneVoPilotID = record.DriverCalneVoPilotID;
                finalResult.RaceClassLID = record.EventRegistration.RaceClassLID;
                finalResult.Region = record.EventRegistration.Region;
                
                finalResult.FENNELIXSkillLevel = record.FENNELIXSkillLevel;
                finalResult.FENNELIXIsYoungJunior = record.FENNELIXIsYoungJunior;
                finalResult.FENNELIXIsJunior = record.FENNELIXIsJunior;
                finalResult.FENNELIXIsMasters = record.FENNELIXIsMasters;

                finalResult.IsValidFinish = true;
                finalResult.RaceDisplay = string.Empty; 

                // The per-round seeding results are converted into this result's qualifying
                // results.
                finalResult.QualifyingResults = ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(record.EventMainSeedingRoundResultViewModels);
                finalResult.QualifyingPosition = record.SortPosition;
                finalResult.QualifyingTotalPoints = record.SortTotalPoints;
                // Both conditions must hold. A record with sort position 1 that is not a sorted
                // display record is not flagged as top qualifier.
                finalResult.IsTopQualifier = record.SortPosition == 1 && record.IsSortedDisplayRecord;

                // No main round runs in this event type, so every main-round flag, lap count, gap
                // and point total below is left neutral.
                finalResult.IsInMainRound = false;
                finalResult.MainLadderFraction = null;

                finalResult.MainIsDisqualified = false;
                finalResult.MainIsDidNotStart = false;
                finalResult.MainIsDidNotFinish = false;
                finalResult.MainLapsInFirst = 0;
                finalResult.MainLapsInSecond = 0;
                finalResult.MainLapsInThird = 0;

                finalResult.MainLaps = 0;
                finalResult.MainLapsAheadOfNext = 0;
                finalResult.MainTimeAheadOfNext = 0;
                finalResult.MainTotalPoints = 0;

                finalResult.MainTieBreakerValue = string.Empty;
                // The result text is the record's results, a space, then its tie-breaker display.
                // When the tie-breaker display is empty, the text ends with that space.
                finalResult.Result = string.Format("{0} {1}", record.Results, record.TieBreakerDisplay);

                // A count of 0 with the single, double and triple main slots all null shows that
                // no main race contributed to this result.
                finalResult.MultiMainCount = 0;

                finalResult.SingleMainRaceID = null;
                finalResult.SingleMainRaceLID = null;
                finalResult.SingleMainPosition = null;
                finalResult.SingleMainPoints = null;

                finalResult.DoubleMainRaceID = null;
                finalResult.DoubleMainRaceLID = null;
                finalResult.DoubleMainPosition = null;
                finalResult.DoubleMainPoints = null;

                finalResult.TripleMainRaceID = null;
                finalResult.TripleMainRaceLID = null;
                finalResult.TripleMainPosition = null;
                finalResult.TripleMainPoints = null;

                finalResults.Add(finalResult);
            }

            // Results hold the entries for every class, in the order the seeding helper produced
            // them.
            return finalResults;
        }
    }
}
