/*
 * Builds the per-registration seeding rows for heats, either from results of earlier rounds of one
 * round type or in a random order. Both methods load the event's registrations filtered to the
 * requested race classes. They look up each registration's driver, class, country, car information
 * and membership in lists loaded once up front, and wrap them in an EventSeedingViewModel. The
 * best-rounds path also passes the earlier rounds, races and entries and the driver's main-event
 * entries. It then computes two values across every row and feeds them to each row's tie-breaker
 * calculation. The random path passes empty result lists and hands the rows to ShuffleList.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// Returns an empty list when raceClassLIDs is null or empty, or when the event has no
        /// active rounds of roundType; otherwise it returns one row per registration in the
        /// requested classes, in the order the registrations were returned.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromBestRoundsByRoundType(
            long eventLID,
            long? roundLID,
            List<long> raceClassLIDs,
            RoundType roundType,
            HeatSeedingType heatSeedingType,
            int bestRoundsCount)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels;
            }
            else
            {
                if (raceClassLIDs.Count == 0)
                {
                    return eventSeedingViewModels;
                }
            }

            Event _event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // This rule belongs to the requested round type; the qualifying rule fetched further
            // down is the one used for tie-breakers.
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            // Position points are read for the qualifying round type whatever roundType is.
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, RoundType.Qualifying);

            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(_event.LID, roundType);

            if (rounds.Count == 0)
            {
                return new List<EventSeedingViewModel>();
            }
            else
            {
                // A null roundLID is looked up as 0; when no round comes back, or it has another
                // type, all active rounds of the type stay in the list.
                Round roundToSeed = ScoringEngineGlobal.DataManager.GetRound(roundLID.GetValueOrDefault());
                if (roundToSeed != null)
                {
                    if (roundToSeed.Type == roundType)
                    {
                        // Only rounds ordered before the one being seeded count, so its own
                        // results are not used: with rounds numbered 1, 2 and 3 and round 3 being
                        // seeded, rounds 1 and 2 remain. If nothing is earlier, the list becomes
                        // empty and so do races and raceEntries.
                        rounds = rounds.Where(x => x.OrderNumber < roundToSeed.OrderNumber).ToList();
                    }
                }
            }

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(rounds.Select(x => x.LID).ToList());

            List<long> raceLIDs = races.Select(x => x.LID).ToList();

            // These entries cover every registration in the kept rounds; each row receives the
            // whole list and not just its own entries.
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);

            List<long> raceEntryLIDs = raceEntries.Select(x => x.LID).ToList();

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(
                eventLID: eventLID,
                raceClassLIDs: raceClassLIDs);

            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);

            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);

            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // Main-event entries are loaded for every active main round of the event, without the
            // earlier-round filter applied above.
            List<Round> mainEventRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(_event.LID, RoundType.MainEvent);

            List<Race> mainEventRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(mainEventRounds.Select(x => x.LID).ToList());

            List<RaceEntry> mainEventRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(mainEventRaces.Select(x => x.LID).ToList());

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // First throws when nothing matches, so every registration needs its driver in the
                // loaded list and its class among raceClassLIDs.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();

                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();

                Country country = null;
                // A driver without a profile, or with no CountryID, gets a null country; an ID
                // with no matching country also gives null.
                DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID != null)
                    {
                        country = countries.Where(x => x.ID == (long)driverProfile.CountryID).FirstOrDefault();
                    }
                }

                // Car information is matched on both driver and the registration's class, because
                // one driver can hold a registration in several classes.
                DriverRaceClassCarInformation driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID
                                                                                                             && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                DriverMembership driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Only this registration's main-event entries go into roundResults.
                List<RaceEntry> roundResults = mainEventRaceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();

                eventSeedingViewModels.Add(
                    new EventSeedingViewModel(
                        eventRoundTypePointRule: eventRoundTypePointRule,
                        eventRegistration: eventRegistration,
                        driver: driver,
                        raceClass: raceClass,
                        country: country,
                        driverRaceClassCarInformation: driverRaceClassCarInformation,
                        driverMembership: driverMembership,
                        rounds: rounds,
                        races: races,
                        raceEntries: raceEntries,
                        roundResults: roundResults,
                        heatSeedingType: heatSeedingType,
                        mainSeedingType: _event.MainSeedingType,
                        bestRoundsCount: bestRoundsCount,
                        seedPosition: null,
                        eventRoundTypePositionPoints: eventRoundTypePositionPoints,
                        eventRegistrations: eventRegistrations
                        ));
            }

            // Holds the largest FinalPositionOverall found in any row's RaceEntries, starting at 1
            // and counting a missing position as 1: entries at 4, none and 7 give 7. Rows with
            // null or empty RaceEntries are skipped.
            long finalPositionOverallDictatingTie = 1;
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                if (eventSeedingViewModel.RaceEntries != null)
                {
                    if (eventSeedingViewModel.RaceEntries.Count > 0)
                    {
                        if (finalPositionOverallDictatingTie < eventSeedingViewModel.RaceEntries.Max(x => x.FinalPositionOverall.HasValue ? x.FinalPositionOverall.Value : 1))
                        {
                            finalPositionOverallDictatingTie = eventSeedingViewModel.RaceEntries.Max(x => x.FinalPositionOverall.HasValue ? x.FinalPositionOverall.Value : 1);
                        }
                    }
                }
            }

            // The qualifying point rule drives the tie-breakers even when roundType is something
            // else.
            EventRoundTypePointRule eventQualifyingRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.Qualifying);

            // Highest Points over every row's round results, starting at zero; a row with null or
            // empty results contributes zero. Rows whose best results are 42.5 and 30 give 42.5.
            decimal maxQualifyingPoints = new decimal();
            if (eventSeedingViewModels != null)
            {
                if (eventSeedingViewModels.Count > 0)
                {
                    maxQualifyingPoints = eventSeedingViewModels.Max(
                        x => x.EventSeedingRoundResultViewModels != null
                        ? x.EventSeedingRoundResultViewModels.Count > 0
                            ? x.EventSeedingRoundResultViewModels.Max(y => y.Points)
                            : new decimal()
                        : new decimal());
                }
            }

            // This loop must run after all rows exist, because both maxima it passes are taken
            // across every row.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                eventSeedingViewModel.CalculateHeatSeedingTieBreakers(
                    eventQualifyingRoundTypePointRule,
                    heatSeedingType,
                    maxQualifyingPoints,
                    rounds,
                    races,
                    raceEntries,
                    finalPositionOverallDictatingTie);
            }

            return eventSeedingViewModels;
        }

        /// <summary>
        /// Builds rows without any results (null point rules, empty round lists, zero best rounds)
        /// and leaves their order to ShuffleList; no seed position is set here.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsRandomly(
            long eventLID,
            List<long> raceClassLIDs,
            HeatSeedingType heatSeedingType)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            // The event is loaded before the class check, unlike the best-rounds method, because
            // only its MainSeedingType is needed for each row.
            Event _event = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // A null or empty class list returns an empty list.
            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels;
            }
            else
            {
                if (raceClassLIDs.Count == 0)
                {
                    return eventSeedingViewModels;
                }
            }

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(
                eventLID: eventLID,
                raceClassLIDs: raceClassLIDs);

            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);

            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);

            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // As in the best-rounds method, First throws if a registration's driver or class
                // is not among the loaded lists.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();

                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();

                Country country = null;
                // Country stays null when there is no profile, no CountryID or no country with
                // that ID.
                DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID != null)
                    {
                        country = countries.Where(x => x.ID == (long)driverProfile.CountryID).FirstOrDefault();
                    }
                }

                // Car information is matched on driver and class together.
                DriverRaceClassCarInformation driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID
                                                                                                             && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                DriverMembership driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // All registrations are passed so each row can see the full field even though it
                // has no results of its own.
                eventSeedingViewModels.Add(
                    new EventSeedingViewModel(
                        eventRoundTypePointRule: null,
                        eventRegistration: eventRegistration,
                        driver: driver,
                        raceClass: raceClass,
                        country: country,
                        driverRaceClassCarInformation: driverRaceClassCarInformation,
                        driverMembership: driverMembership,
                        rounds: new List<Round>(),
                        races: new List<Race>(),
                        raceEntries: new List<RaceEntry>(),
                        roundResults: new List<RaceEntry>(),
                        heatSeedingType: heatSeedingType,
                        mainSeedingType: _event.MainSeedingType,
                        bestRoundsCount: 0,
                        seedPosition: null,
                        eventRoundTypePositionPoints: null,
                        eventRegistrations: eventRegistrations));
            }

            // The list is returned in whatever order ShuffleList leaves it, and that order is what
            // the caller receives.
            ShuffleList(eventSeedingViewModels);

            return eventSeedingViewModels;
        }
    }
}
