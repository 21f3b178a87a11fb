/*
 * Builds the ordered seeding list of drivers for an event's chosen race classes. The seeding type
 * picks one generator, and each generator returns one view model per registration. The public
 * entry point then splits that list with the filter helpers. It marks and sorts the first part,
 * appends the other parts after ShuffleList, and can reverse the whole list. It then ranks the
 * entries per class and applies the position and driver-count limits. The prior-rounds generator
 * loads all its data in batches through ScoringEngineGlobal.DataManager and builds one model per
 * registration. It then computes maxima across all models and passes them back into each model's
 * tie-breaker calculation.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// Produces the final seeding order: generate, split, sort, append the remaining groups,
        /// optionally invert, rank per class, then limit. The list only ever grows by appending
        /// after the sort, so the sorted entries always precede the appended ones until the
        /// optional reversal. Several parameters reach only the branch that needs them, such as
        /// priorEventLID, seriesLID, lastRoundsCount and bestRoundsCount.
        /// </summary>
        public static List<EventSeedingViewModel> GenerateEventSeedingViewModels(
            long eventLID, 
            long? roundLID, 
            ClassRaceCreationType classRaceCreationType, 
            ClassRaceCreationGroupingType classRaceCreationGroupingType, 
            List<long> raceClassLIDs,
            HeatSeedingType heatSeedingType,
            bool isLateRegistrationSortedToTheBack,
            RoundType roundType,
            int lastRoundsCount,
            int bestRoundsCount,
            long? priorEventLID,
            long? seriesLID,
            bool isSeedingInverted,
            int? seedStartingFromPosition,
            int? driverWestRegionLimitCount,
            int? driverEastRegionLimitCount,
            int? driverLimitCount)
        {
            // Any seeding type not handled by the switch leaves this list empty, and the rest of
            // the pipeline then runs on zero entries.
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            switch (heatSeedingType)
            {
                //Based on Prior Round Laps Completed
                case HeatSeedingType.Heat1PipelineAverageLapsRunPriorHeat:
                case HeatSeedingType.Heat1PipelineLapsCompletedPriorHeat:
                case HeatSeedingType.Heat2AverageLapsRun2Rounds:
                case HeatSeedingType.Heat2AverageLapsRun3Rounds:
                case HeatSeedingType.Heat2AverageLapsRun4Rounds:
                case HeatSeedingType.Heat2AverageLapsRun5Rounds:
                case HeatSeedingType.Heat2AverageLapsRun6Rounds:
                case HeatSeedingType.Heat2AverageLapsRun7Rounds:
                case HeatSeedingType.PracticeAverageLapsRun:
                case HeatSeedingType.Heat1Qualifying1LapsCompletedPriorHeat:
                case HeatSeedingType.Heat1Qualifying2LapsCompletedPriorHeat:
                case HeatSeedingType.SeedByFastestTop2Consecutive:
                case HeatSeedingType.SeedByFastestTop3Consecutive:
                case HeatSeedingType.SeedByFastestTop5Average:
                case HeatSeedingType.SeedByFastestLapsTime:
                case HeatSeedingType.SeedByFastestLap:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerLapsTimeOfThatRound:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerMostWinsInHighestPosition:
                case HeatSeedingType.SeedByTotalPoints:
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop3Consecutive:
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop5Average:
                    // Only this branch uses lastRoundsCount and roundLID, which bound how many of
                    // the most recent rounds feed the averages and points.
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromPriorRoundsByRoundType(
                        eventLID, 
                        roundLID, 
                        raceClassLIDs, 
                        roundType,
                        heatSeedingType,
                        lastRoundsCount);
                    break;
                //Based on Prior Rounds Best Laps Completed
                case HeatSeedingType.Heat1PipelineAverageBestLapsRun:
                case HeatSeedingType.Heat1AverageBestLapsRun2Rounds:
                case HeatSeedingType.QualifyingBestLapsRun:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerFastestTop3Consecutive:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerBestCombinedLapsTime:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerIFMARAllClasses:
                    // Only this branch consumes bestRoundsCount. Unlike the prior-rounds branch,
                    // it does not receive lastRoundsCount.
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromBestRoundsByRoundType(
                        eventLID, 
                        roundLID, 
                        raceClassLIDs, 
                        roundType,
                        heatSeedingType,
                        bestRoundsCount);
                    break;
                //Random
                case HeatSeedingType.Random: 
                    // Random seeding receives neither roundType nor roundLID, so no round results
                    // take part in it.
                    eventSeedingViewModels = GenerateEventSeedingViewModelsRandomly(
                        eventLID, 
                        raceClassLIDs,
                        heatSeedingType);
                    break;
                //Permanent Number
                case HeatSeedingType.PermanentNumber:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromPermanentNumbers(
                        eventLID, 
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //Driver Ability
                case HeatSeedingType.DriverAbility:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromDriverAbility(
                        eventLID, 
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //Pill Number
                case HeatSeedingType.PillNumber:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromPillNumber(
                        eventLID, 
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //Current Points by Event
                case HeatSeedingType.CurrentPointsByEvent:
                    // The final argument is passed as the literal true. priorEventLID is forwarded
                    // as given, including null.
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromCompletedEventFinalResults(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType,
                        priorEventLID,
                        true);
                    break;
                //Current Points by Series
                case HeatSeedingType.CurrentPointsBySeries:
                    // seriesLID may be null here. That case is left to the called generator.
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromActiveSeries(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType,
                        seriesLID);
                    break;
                //Online Registration Date
                case HeatSeedingType.OnlineRegistrationDate:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromOnlineRegistrationDate(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //Local Registration Date
                case HeatSeedingType.LocalRegistrationDate:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromLocalRegistrationDate(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //FENNELIX Formula Grade + Driver Ability
                case HeatSeedingType.FENNELIXFormulaGradeDriverAbility:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromFENNELIXFormulaGradeDriverAbility(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
                //FENNELIX Driver Ranking
                case HeatSeedingType.FENNELIXDriverRanking:
                    eventSeedingViewModels = GenerateEventSeedingViewModelsFromFENNELIXDriverRanking(
                        eventLID,
                        raceClassLIDs,
                        roundType,
                        heatSeedingType);
                    break;
            }

            List<EventSeedingViewModel> eventSeedingViewModelsDNF;

            // Splits the generated list in two: the returned list goes on to be marked and sorted,
            // and the out list is set aside and appended after sorting.
            eventSeedingViewModels = FilterOutNullEventSeedingResults(
                eventSeedingViewModels,
                heatSeedingType,
                out eventSeedingViewModelsDNF);

            Event e = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(
                eventLID, 
                roundType);

            // Marking runs before sorting and only on the list returned by the filter. Entries
            // from the out lists are appended later and never pass through this call.
            MarkSortedEventSeedingViewModels(eventSeedingViewModels);
            eventSeedingViewModels = SortEventSeedingViewModels(
                e, 
                classRaceCreationType, 
                classRaceCreationGroupingType, 
                eventRoundTypePointRule,
                eventSeedingViewModels, 
                heatSeedingType);

            List<EventSeedingViewModel> dnfEventSeedingViewModels;

            // The set-aside list is split again. The out list is appended first, directly after
            // the sorted block, and the returned remainder follows it.
            eventSeedingViewModelsDNF = FilterOutDNFEventSeedingResults(
                eventSeedingViewModelsDNF,
                heatSeedingType,
                out dnfEventSeedingViewModels);

            // ShuffleList is applied to the appended groups, so their order comes from that call
            // rather than from any result value.
            ShuffleList(dnfEventSeedingViewModels);
            eventSeedingViewModels.AddRange(dnfEventSeedingViewModels);
            // When late registrations go to the back, the remainder is split by IsLate. Non-late
            // entries are appended before late ones, and each group passes through ShuffleList
            // separately. For example, remainder [A(late), B, C(late)] is appended as B then A and
            // C in the order ShuffleList leaves them.
            if (isLateRegistrationSortedToTheBack)
            {
                List<EventSeedingViewModel> mainEventSeedingViewModels = eventSeedingViewModelsDNF.Where(x => x.EventRegistration.IsLate == false).ToList();
                List<EventSeedingViewModel> lateRegistrationEventSeedingViewModels = eventSeedingViewModelsDNF.Where(x => x.EventRegistration.IsLate == true).ToList();

                ShuffleList(mainEventSeedingViewModels);
                ShuffleList(lateRegistrationEventSeedingViewModels);

                eventSeedingViewModels.AddRange(mainEventSeedingViewModels);
                eventSeedingViewModels.AddRange(lateRegistrationEventSeedingViewModels);
            }
            else
            {
                ShuffleList(eventSeedingViewModelsDNF);
                eventSeedingViewModels.AddRange(eventSeedingViewModelsDNF);
            }

            // Reverse flips the whole list, appended groups included. The last appended entries
            // therefore come first, and the top sorted entry ends up last.
            if (isSeedingInverted)
            {
                eventSeedingViewModels.Reverse();
            }

            // Ranking happens after any inversion, so positions reflect the final order, grouped
            // according to the class creation settings.
            eventSeedingViewModels = RankOrderedEventSeedingViewModelsByRaceClass(
                classRaceCreationType,
                classRaceCreationGroupingType,
                eventSeedingViewModels);

            // Limits are applied last, to the already ranked list. They use the starting position
            // and the regional and overall driver counts, any of which may be null.
            eventSeedingViewModels = TakeDriverLimitsPerClass(
                classRaceCreationType,
                classRaceCreationGroupingType,
                eventSeedingViewModels,
                seedStartingFromPosition,
                driverWestRegionLimitCount,
                driverEastRegionLimitCount,
                driverLimitCount);

            return eventSeedingViewModels;


        }

        /// <summary>
        /// Builds one seeding view model per registration in the given classes. Results come from
        /// the most recent lastRoundsCount rounds of roundType that precede the round being seeded.
        /// Per-driver tie-breakers are computed afterwards from maxima taken over all built models.
        /// It returns an empty list when no classes are given or when no qualifying rounds remain
        /// after filtering.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromPriorRoundsByRoundType(
            long eventLID, 
            long? roundLID, 
            List<long> raceClassLIDs, 
            RoundType roundType,
            HeatSeedingType heatSeedingType,
            int lastRoundsCount)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            // A null or empty class list returns an empty list before any data is loaded.
            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels;
            }

            if (raceClassLIDs.Count == 0)
            {
                return eventSeedingViewModels;
            }

            Event e = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(
                eventLID, 
                roundType);
            
            // Position points are always loaded for Qualifying rounds, whatever roundType is being
            // seeded from.
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(
                eventLID,
                RoundType.Qualifying);
            
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(
                e.LID, 
                roundType);

            if (rounds.Count == 0)
            {
                return new List<EventSeedingViewModel>();
            }

            //Special case adjustment for line and double demotion/promotion in legacy structure
            //Line is duplicate of semi
            //Double is duplicate of quarter
            Round roundToSeed = ScoringEngineGlobal.DataManager.GetRound(roundLID??0);
            // roundLID falls back to 0 when null, and the filter below only applies if that lookup
            // returns a round. If the round being seeded has the same type, only earlier rounds
            // are kept. This stops it and any later rounds from contributing to their own seeding.
            if (roundToSeed != null)
            {
                if (roundToSeed.Type == roundType)
                {
                    // For example, seeding the round with OrderNumber 4 keeps rounds 1 to 3 of
                    // that type.
                    rounds = rounds.Where(x => x.OrderNumber < roundToSeed.OrderNumber).ToList();
                }
            }

            // The round filter above can remove every round, for example when seeding the first
            // round of the type, so emptiness is checked again.
            if (rounds.Count == 0)
            {
                return new List<EventSeedingViewModel>();
            }

            // rounds is non-empty here, so First always finds the highest TypeOrderNumber.
            long roundsHighestTypeOrderNumber = rounds.OrderByDescending(x => x.TypeOrderNumber).Select(x => x.TypeOrderNumber).First();

            // Keeps the last lastRoundsCount rounds by TypeOrderNumber. With highest 5 and
            // lastRoundsCount 2, rounds 4 and 5 pass (> 3). With lastRoundsCount 0 nothing passes,
            // and the later queries then run on empty lists.
            rounds = rounds.Where(x => x.TypeOrderNumber > roundsHighestTypeOrderNumber - lastRoundsCount).ToList();

            // Races and entries are fetched once for all kept rounds. Each model receives these
            // full lists rather than per-driver subsets.
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(
                rounds.Select(x => x.LID).ToList());

            List<long> raceLIDList = races.Select(x => x.LID).ToList();
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(
                raceLIDList);

            // Only registrations in the requested classes are loaded, and the driver, profile, car
            // information and membership lists are keyed off them.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(
                eventLID,
                raceClassLIDs);
            List<long> eventRegistrationLIDList = eventRegistrations.Select(x=>x.LID).ToList();
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(
                eventRegistrationLIDList);
            List<long> driverLIDList = drivers.Select(x => x.LID).ToList();
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(
                raceClassLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(
                driverLIDList);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(
                driverLIDList);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(
                driverLIDList);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // No-grid race entries are loaded for the whole event, not limited by lastRoundsCount
            // or by the round being seeded.
            List<Round> roundsNoGrid = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(
                e.LID,
                RoundType.NoGridRace);
            List<Race> racesNoGrid = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(
                roundsNoGrid.Select(x => x.LID).ToList());
            List<RaceEntry> raceEntriesNoGrid = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(
                racesNoGrid.Select(x => x.LID).ToList());
                
            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // First throws if a registration's driver or class is absent from the loaded
                // lists. Every registration must therefore resolve to a driver and to one of the
                // requested classes.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();
                // Country stays null unless the driver has a profile with a CountryID that matches
                // a loaded country.
                Country? country = null;
                DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID != null)
                    {
                        country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                    }    
                }
                
                // Car information is matched on both driver and the registration's class, so a
                // driver registered in two classes gets a different record for each.
                DriverRaceClassCarInformation? key = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // Only this registration's no-grid entries are passed, while the round race
                // entries go in unfiltered.
                List<RaceEntry> eventRaceEntries = raceEntriesNoGrid.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();

                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(
                    eventRoundTypePointRule,
                    eventRegistration,
                    driver,
                    raceClass,
                    country,
                    key,
                    driverMembership,
                    rounds,
                    races,
                    raceEntries,
                    eventRaceEntries,
                    heatSeedingType,
                    e.MainSeedingType,
                    0,
                    null,
                    eventRoundTypePositionPoints,
                    eventRegistrations);
                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // Finds the largest overall final position across all models' RaceEntries, counting a
            // null position as 1 and never going below 1. Entries with positions 3, null and 7
            // give 7.
            long maxOverallFinalPosition = 1;
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                if (eventSeedingViewModel.RaceEntries != null)
                {
                    if (eventSeedingViewModel.RaceEntries.Count != 0)
                    {
                        if (maxOverallFinalPosition < eventSeedingViewModel.RaceEntries.Max(x => (long)(x.FinalPositionOverall == null ? 1 : x.FinalPositionOverall)))
                        {
                            maxOverallFinalPosition = eventSeedingViewModel.RaceEntries.Max(x => (long)(x.FinalPositionOverall == null ? 1 : x.FinalPositionOverall));
                        }
                    }
                }
            }
            // Tie-breakers use the Qualifying point rule, not the roundType rule loaded earlier.
            EventRoundTypePointRule eventRoundTypePointRuleQualifying = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(
                eventLID, 
                RoundType.Qualifying);

            // maxPoints stays 0 when there are no models, and a model with null or empty round
            // results contributes 0.
            decimal maxPoints = 0;
            if (eventSeedingViewModels != null)
            {
                if (eventSeedingViewModels.Count > 0)
                {
                    // Takes the highest Points of any single round result across all models. Two
                    // drivers with best results of 40 and 55 give maxPoints 55.
                    maxPoints = eventSeedingViewModels.Max(x =>
                    {
                        if (x.EventSeedingRoundResultViewModels != null)
                        {
                            if (x.EventSeedingRoundResultViewModels.Count != 0)
                            {
                                return x.EventSeedingRoundResultViewModels.Max(y => y.Points);
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            return 0;
                        }
                    });
                }
            }

            // Tie-breakers need the cross-driver maxima above, so they can only be calculated
            // after every model is built and both maxima are known.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                eventSeedingViewModel.CalculateHeatSeedingTieBreakers(
                    eventRoundTypePointRuleQualifying,
                    heatSeedingType,
                    maxPoints,
                    rounds,
                    races,
                    raceEntries,
                    maxOverallFinalPosition);
            }

            // The list keeps the order of the loaded registrations. Sorting happens in the caller.
            return eventSeedingViewModels;
        }
    }
}
