/*
 * Builds the seeding rows for an event, one EventSeedingViewModel for each registration in the
 * requested race classes, carrying the driver, class, profile country, class car information and
 * membership. Each method first loads all needed records in bulk through
 * ScoringEngineGlobal.DataManager, then joins them in memory for each registration with LINQ
 * lookups. All three methods run the same steps on the same inputs and build their lists the same
 * way. The HeatSeedingType passed in and the event's MainSeedingType are stored on each row rather
 * than used to order rows here. A null or empty class list gives an empty list before any data is
 * loaded.
 */
using System.Collections.Generic;
using System.Linq;

using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using ModelDriverProfile = TorteRex.ScoringEngine.Model.DriverProfile;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        #region Seeding

        /// <summary>
        /// Returns one row per registration, in the order the data manager returns registrations; a
        /// driver registered in two classes gets two rows, each with its own class and car
        /// information.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromPermanentNumbers(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            // Null and empty class lists both return the empty list at once, so no registration
            // query runs without a class filter.
            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels!;
            }

            if (raceClassLIDs.Count == 0)
            {
                return eventSeedingViewModels!;
            }

            // Only MainSeedingType is read from this event, inside the loop, so a missing event
            // throws only when at least one registration exists.
            Event? firstRoundEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs!);
            
            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            // Drivers are fetched by registration IDs, and the driver IDs from that result drive
            // the profile, car information and membership queries, so those lists hold only
            // drivers in these registrations.
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<ModelDriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);
            // Countries are loaded in full because the CountryID to match is known only per driver
            // inside the loop.
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // First throws InvalidOperationException if a registration's driver or class is
                // absent from the bulk lists, so every registration must point at a loaded driver
                // and at one of the requested classes.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();

                // Stays null when the driver has no profile, the profile has no CountryID, or no
                // loaded country has that ID.
                Country? driverProfileCountry = null;
                ModelDriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID.HasValue)
                    {
                        driverProfileCountry = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }

                // Matched on both driver and class: a driver registered in classes A and B gets
                // the A record on one row and the B record on the other, and null where none
                // exists.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Every row starts with empty round, race and race entry lists, a zero and two
                // nulls, and receives the same registration list instance.
                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(
                    null,
                    eventRegistration,
                    driver,
                    raceClass,
                    driverProfileCountry,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(),
                    new List<RaceEntry>(),
                    heatSeedingType,
                    firstRoundEvent!.MainSeedingType,
                    0,
                    null,
                    null,
                    eventRegistrations);

                eventSeedingViewModels.Add(eventSeedingViewModel);
            }
            return eventSeedingViewModels;
        }

        /// <summary>
        /// Runs the same load-then-join steps as the permanent-number method and returns rows in
        /// registration order with no ordering by ability applied here.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromDriverAbility(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels!;
            }

            if (raceClassLIDs.Count == 0)
            {
                return eventSeedingViewModels!;
            }

            // A null event is tolerated here but dereferenced for every row below, so an empty
            // registration list is the only case where it passes unnoticed.
            Event? firstRoundEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs!);

            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            // Driver records come back keyed by the registration IDs, and their own IDs then
            // filter the per-driver lists that follow.
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<ModelDriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // Each lookup scans its list from the start: with 50 registrations and 50 drivers
                // the driver match alone costs up to 2,500 comparisons.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();

                Country? driverProfileCountry = null;
                // Where several profiles share a DriverLID, FirstOrDefault takes the first one in
                // list order.
                ModelDriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID.HasValue)
                    {
                        driverProfileCountry = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }

                // A missing car record for this driver and class leaves the value null rather than
                // failing the row.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                // Membership is matched by driver only, so a driver in two classes carries the
                // same membership on both rows.
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // The event's MainSeedingType is stamped on every row alongside the
                // heatSeedingType argument.
                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(
                    null,
                    eventRegistration,
                    driver,
                    raceClass,
                    driverProfileCountry,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(),
                    new List<RaceEntry>(),
                    heatSeedingType,
                    firstRoundEvent!.MainSeedingType,
                    0,
                    null,
                    null,
                    eventRegistrations);

                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            return eventSeedingViewModels;
        }

        /// <summary>
        /// Same inputs, steps and results as the other two generators; the rows carry no pill-based
        /// ordering when they leave this method.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromPillNumber(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            if (raceClassLIDs == null)
            {
                return eventSeedingViewModels!;
            }

            if (raceClassLIDs.Count == 0)
            {
                return eventSeedingViewModels!;
            }

            // Read once before the loop and reused for each row's MainSeedingType.
            Event? firstRoundEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            // Only registrations the data manager reports as registered for this event and in the
            // given classes are returned, so each becomes exactly one row.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs!);

            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            // Classes are loaded from the requested IDs, which is why a registration in any other
            // class fails the First lookup below.
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<ModelDriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // Both First calls throw rather than skip, so one registration without a loaded
                // driver or class stops the whole list from being built.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();

                Country? driverProfileCountry = null;
                ModelDriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID.HasValue)
                    {
                        // The country lookup runs only when a profile with a CountryID exists;
                        // otherwise the row carries a null country.
                        driverProfileCountry = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }

                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                // First membership for the driver in list order, or null when the driver has none.
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Round, race and race entry collections are new empty lists for each row, so rows
                // never share those lists.
                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(
                    null,
                    eventRegistration,
                    driver,
                    raceClass,
                    driverProfileCountry,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(),
                    new List<RaceEntry>(),
                    heatSeedingType,
                    firstRoundEvent!.MainSeedingType,
                    0,
                    null,
                    null,
                    eventRegistrations);

                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // An empty registration result reaches here with an empty list, having loaded the
            // other data without building any row.
            return eventSeedingViewModels;
        }

        #endregion
    }
}
