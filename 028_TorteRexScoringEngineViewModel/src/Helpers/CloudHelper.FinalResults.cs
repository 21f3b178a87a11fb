/*
 * Builds the payloads sent to the cloud for a multi-main result and for an event's final results,
 * reading all data through ScoringEngineGlobal.DataManager. GenerateMultiMainResult collects the
 * sibling races that share a round, race class and main letter. It has RaceHelper compute and sort
 * their combined standings, then groups the drivers by race class into a MultiMainResult.
 * GenerateFinalResults takes the standings from EventHelper.GenerateFinalResultsForEvent and lays
 * them out in the event's class order as a FinalResults. Both return null when a precondition
 * fails; if an exception is thrown, they show an error message and return the object as filled so
 * far.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

using TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

using Microsoft.Web.WebView2.Wpf;
using Race = TorteRex.ScoringEngine.Model.Race;
using Event = TorteRex.ScoringEngine.Model.Event;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
using Round = TorteRex.ScoringEngine.Model.Round;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CloudHelper
    {
        /// <summary>
        /// Returns null when any check fails, otherwise a MultiMainResult whose classes hold one
        /// entry per race class found among the registrations of all sibling races.
        /// </summary>
        private static MultiMainResult? GenerateMultiMainResult(long raceLID)
        {
            // Created before the try block so that the catch path can still return it, possibly
            // only partly filled.
            MultiMainResult result = new();

            try
            {
                // Resolves race, then round, then event, because each lookup needs a key taken
                // from the object before it.
                Race race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
                Round round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
                Event @event = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);

                // Both the point rule and the position points are read for the MultiMain round
                // type of this event, and both feed the calculation and the sort below.
                EventRoundTypePointRule? eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(round.EventLID, RoundType.MultiMain);
                List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(round.EventLID, RoundType.MultiMain);

                // Sibling races are those active in the same round with the same race class and
                // main letter; their count decides whether this is a double or triple main.
                List<Race> multiMainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(round.LID, race.RaceClassLID, race.MainLetter);

                //Checks
                if (!race.IsComplete)
                {
                    // A result is produced only for a completed race in an active round of an
                    // active event.
                    return null;
                }

                if (!round.IsActive)
                {
                    return null;
                }

                if (!@event.IsActive)
                {
                    return null;
                }

                if (round.Type != RoundType.MultiMain)
                {
                    return null;
                }

                // A multi-main needs at least two sibling races; with one or none, nothing is
                // sent.
                if (multiMainRaces.Count < 2)
                {
                    return null;
                }

                // Only the A main of a multi-main produces a cloud result.
                if (race.Type != RaceType.MainA)
                {
                    return null;
                }

                if (race.MainNumber == null)
                {
                    // MainNumber is later cast to long for multi_main_number, so a null value
                    // stops here.
                    return null;
                }

                if (eventRoundTypePointRule == null)
                {
                    return null;
                }

                // Picks each sibling by its main number; with only two races, the third lookup
                // yields null, and the race_3 fields below fall back to 0.
                Race? eventMultiMainSeedingViewModelRace1 = multiMainRaces.Where(x => x.MainNumber == 1).FirstOrDefault();
                Race? eventMultiMainSeedingViewModelRace2 = multiMainRaces.Where(x => x.MainNumber == 2).FirstOrDefault();
                Race? eventMultiMainSeedingViewModelRace3 = multiMainRaces.Where(x => x.MainNumber == 3).FirstOrDefault();

                //Tie Breaker Overrides for UI
                switch (multiMainRaces.Count)
                {
                    // With two races the double-main tie-breaker rule is displayed, with three the
                    // triple-main rule; any other count leaves the display unchanged.
                    case 2:
                        DisplayHelper.LetterDoubleMainResultTieBreakerRuleDisplay(@event.LetterDoubleMainResultTieBreakerRule);
                        break;
                    case 3:
                        DisplayHelper.LetterTripleMainResultTieBreakerRuleDisplay(@event.LetterTripleMainResultTieBreakerRule);
                        break;
                }

                //Get Total Registrations to Check Driver Count in the MultiMainResults
                List<EventRegistration> totalRegistrations = [];

                // Registrations are gathered from every sibling race, so a driver entered in race
                // 1 and race 2 appears twice at first.
                foreach (Race multiMainRace in multiMainRaces)
                {
                    totalRegistrations.AddRange(ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByRaceLID(multiMainRace.LID));
                }

                // Removes duplicates by registration LID, keeping the first copy; for example, two
                // copies of registration 7 from races 1 and 2 become one entry.
                totalRegistrations = [.. totalRegistrations.GroupBy(x => x.LID).Select(g => g.First())];

                //Calculate MultiMainResults with any available races, after every race has been completed the temp race will be removed from MultiMainSeedings
                long raceLIDToUse = eventMultiMainSeedingViewModelRace1.LID;
                if (eventMultiMainSeedingViewModelRace2.IsComplete)
                {
                    // The last completed race wins: if races 1 and 2 are complete but race 3 is
                    // not, race 2's LID is used, so standings cover every race finished so far.
                    raceLIDToUse = eventMultiMainSeedingViewModelRace2.LID;
                }
                if (eventMultiMainSeedingViewModelRace3?.IsComplete == true)
                {
                    raceLIDToUse = eventMultiMainSeedingViewModelRace3.LID;
                }

                // Computes the combined standings up to the chosen race, passing all three
                // tie-breaker rules so the helper can apply whichever one fits the race count.
                List<EventMultiMainSeedingViewModel> multiMainRaceResults = RaceHelper.CalculateMultiMainResultsForRace(eventRoundTypePointRule, eventRoundTypePositionPoints, @event.LetterDoubleMainResultTieBreakerRule, @event.LetterTripleMainResultTieBreakerRule, @event.BracketLastMainResultTieBreakerRule, raceLIDToUse, true);
                // The sort receives the number of sibling races, which decides how ties are broken
                // across the two or three races.
                multiMainRaceResults = RaceHelper.SortMultiMainResultsForRace(race.Type, multiMainRaceResults, eventRoundTypePointRule, eventRoundTypePositionPoints, multiMainRaces.Count, @event.LetterDoubleMainResultTieBreakerRule, @event.LetterTripleMainResultTieBreakerRule, @event.BracketLastMainResultTieBreakerRule);

                //Get Race Classes that match the Registrations
                List<long> raceClassIDs = [.. totalRegistrations.Select(x => x.RaceClassLID).Distinct()];
                // Only classes that have at least one registration in the sibling races get an
                // entry in the result.
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList([.. raceClassIDs]);

                //Setup Final Results to send to cloud
                result.main_letter = race.MainLetter;
                // A missing cloud ID is sent as 0 rather than null; the same mapping is used for
                // race, class and driver IDs below.
                result.event_id = @event.ID == null ? 0 : (long)@event.ID;
                result.multi_main_number = (long)race.MainNumber;
                result.num_races = multiMainRaces.Count;
                result.race_1_race_id = eventMultiMainSeedingViewModelRace1 == null ? 0 : eventMultiMainSeedingViewModelRace1.ID;
                result.race_2_race_id = eventMultiMainSeedingViewModelRace2 == null ? 0 : eventMultiMainSeedingViewModelRace2.ID;
                result.race_3_race_id = eventMultiMainSeedingViewModelRace3 == null ? 0 : eventMultiMainSeedingViewModelRace3.ID;

                result.classes = [];

                foreach (long raceClassLID in raceClassIDs)
                {
                    MultiMainResultClass multiMainResultClass = new();
                    // First throws if a class LID has no matching RaceClass, and the exception is
                    // handled by the catch block below.
                    RaceClass raceClass = raceClasses.Where(x => x.LID == raceClassLID).First();

                    multiMainResultClass.class_id = raceClass.ID == null ? 0 : (long)raceClass.ID;
                    multiMainResultClass.drivers = [];

                    // Standings are taken in their sorted order, so each class's driver list keeps
                    // the order produced by SortMultiMainResultsForRace.
                    foreach (EventMultiMainSeedingViewModel? eventMultiMainSeedingViewModelInRaceClass in multiMainRaceResults.Where(x => x.EventRegistrationRaceClassLID == raceClassLID).ToList())
                    {
                        // A standing is sent only if its registration belongs to the registered
                        // set collected above.
                        if (totalRegistrations.Where(x => x.LID == eventMultiMainSeedingViewModelInRaceClass.EventRegistrationLID).FirstOrDefault() != null)
                        {
                            MultiMainResultClassDriver multiMainResultClassDriver = new();
                            multiMainResultClassDriver.driver_id = eventMultiMainSeedingViewModelInRaceClass.Driver.ID == null ? 0 : (long)eventMultiMainSeedingViewModelInRaceClass.Driver.ID;
                            multiMainResultClassDriver.finish = eventMultiMainSeedingViewModelInRaceClass.Finish;
                            multiMainResultClassDriver.seed_position = eventMultiMainSeedingViewModelInRaceClass.MainSeedPosition;
                            // decimal.MaxValue is a sort value and is sent as 0 points instead.
                            multiMainResultClassDriver.total_points = eventMultiMainSeedingViewModelInRaceClass.SortTotalPoints == decimal.MaxValue ? 0 : eventMultiMainSeedingViewModelInRaceClass.SortTotalPoints;

                            // Race 1 laps become null only when the displayed lap value is null;
                            // otherwise the sort value is sent as it is.
                            multiMainResultClassDriver.race_1_laps = eventMultiMainSeedingViewModelInRaceClass.SingleLaps == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortSingleLaps;
                            multiMainResultClassDriver.race_1_time = eventMultiMainSeedingViewModelInRaceClass.SingleTime;
                            // A per-race value becomes null when its display value is null or its
                            // sort value equals long.MaxValue, so that sort value is never sent as
                            // a real number; the same rule applies to every race 2 and race 3
                            // field.
                            multiMainResultClassDriver.race_1_finish = eventMultiMainSeedingViewModelInRaceClass.SingleFinish == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortSingleFinish == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortSingleFinish;
                            multiMainResultClassDriver.race_1_points = eventMultiMainSeedingViewModelInRaceClass.SinglePoints == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortSinglePoints == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortSinglePoints;

                            multiMainResultClassDriver.race_2_laps = eventMultiMainSeedingViewModelInRaceClass.DoubleLaps == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoubleLaps == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoubleLaps;
                            // Times are copied directly, without any sentinel check.
                            multiMainResultClassDriver.race_2_time = eventMultiMainSeedingViewModelInRaceClass.DoubleTime;
                            multiMainResultClassDriver.race_2_finish = eventMultiMainSeedingViewModelInRaceClass.DoubleFinish == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoubleFinish == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoubleFinish;
                            multiMainResultClassDriver.race_2_points = eventMultiMainSeedingViewModelInRaceClass.DoublePoints == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoublePoints == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortDoublePoints;

                            multiMainResultClassDriver.race_3_laps = eventMultiMainSeedingViewModelInRaceClass.TripleLaps == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortTripleLaps == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortTripleLaps;
                            multiMainResultClassDriver.race_3_time = eventMultiMainSeedingViewModelInRaceClass.TripleTime;
                            multiMainResultClassDriver.race_3_finish = eventMultiMainSeedingViewModelInRaceClass.TripleFinish == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortTripleFinish == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortTripleFinish;
                            multiMainResultClassDriver.race_3_points = eventMultiMainSeedingViewModelInRaceClass.TriplePoints == null ? null : eventMultiMainSeedingViewModelInRaceClass.SortTriplePoints == long.MaxValue ? null : eventMultiMainSeedingViewModelInRaceClass.SortTriplePoints;

                            multiMainResultClass.drivers.Add(multiMainResultClassDriver);
                        }
                    }
                    // A class is added even when none of its standings pass the registration
                    // check, giving an empty drivers list.
                    result.classes.Add(multiMainResultClass);

                }
            }
            catch (Exception ex)
            {
                // The exception is reported to the user and not rethrown, so the caller receives
                // the result as filled so far.
                ScoringEngineGlobal.ShowErrorMessage("GenerateMultiMainResult Error", ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns null only for an inactive event; otherwise a FinalResults with one class entry
        /// for each class that has results and appears in the event's class settings.
        /// </summary>
        private static FinalResults? GenerateFinalResults(long eventLID)
        {
            FinalResults result = new();

            try
            {
                //Checks
                Event @event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

                if (!@event.IsActive)
                {
                    return null;
                }

                result.event_id = @event.ID == null ? 0 : (long)@event.ID;
                result.classes = [];

                //Generate all final results and variables
                List<FinalResult> finalResults = EventHelper.GenerateFinalResultsForEvent(eventLID, true);
                List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList([.. finalResults.Select(x => x.DriverLID)]);
                List<long> raceClassLIDs = [.. finalResults.Select(x => x.RaceClassLID).Distinct()];
                // Classes are looked up only for LIDs present in the standings, so classes without
                // any result never reach the payload.
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

                //Get raceClasses by order
                List<RaceClass> raceClassesByOrder = [];
                // Walking the event's class settings in order-number order sets the class order of
                // the payload; settings whose class has no results are skipped.
                foreach (EventRaceClassSetting eventRaceClassSetting in ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID))
                {
                    RaceClass? raceClass = raceClasses.Where(x => x.LID == eventRaceClassSetting.RaceClassLID).FirstOrDefault();
                    if (raceClass != null)
                    {
                        raceClassesByOrder.Add(raceClass);
                    }
                }

                //Add classes to results
                foreach (RaceClass raceClass in raceClassesByOrder)
                {
                    FinalResultsClass finalResultsClass = new();
                    finalResultsClass.class_id = raceClass.ID == null ? 0 : (long)raceClass.ID;
                    finalResultsClass.drivers = [];

                    // Drivers within a class are sent in ascending Position order, regardless of
                    // the order the helper returned them in.
                    foreach (FinalResult finalResultForEventForRaceClass in finalResults.Where(x => x.RaceClassLID == raceClass.LID).OrderBy(x => x.Position).ToList())
                    {
                        DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == finalResultForEventForRaceClass.DriverLID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

                        FinalResultsClassDriver finalResultsClassDriver = new();
                        // The position, result and race display text are copied unchanged from the
                        // calculated standing.
                        finalResultsClassDriver.overall_position = finalResultForEventForRaceClass.Position;
                        finalResultsClassDriver.driver_id = finalResultForEventForRaceClass.DriverID == null ? 0 : (long)finalResultForEventForRaceClass.DriverID;
                        finalResultsClassDriver.result = finalResultForEventForRaceClass.Result;
                        finalResultsClassDriver.race_display = finalResultForEventForRaceClass.RaceDisplay;

                        finalResultsClass.drivers.Add(finalResultsClassDriver);
                    }

                    // Each class is appended in the order built above, so the cloud receives the
                    // classes in the event's configured sequence.
                    result.classes.Add(finalResultsClass);
                }
            }
            catch (Exception ex)
            {
                // As in GenerateMultiMainResult, the error is shown and the result filled so far
                // is still returned.
                ScoringEngineGlobal.ShowErrorMessage("GenerateFinalResults Error", ex.ToString());
            }

            return result;
        }
    }
}
