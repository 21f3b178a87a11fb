using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    /// <summary>
    /// This static class contains helper methods for seeding heats from EventSeedingViewModels.
    /// </summary>
    public static partial class SeedingHelper
    {
        /// <summary>
        /// Generates a List of EventSeedingViewModels for events seeded by Local Registration Date.
        /// This method does not persist anything to a database.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromLocalRegistrationDate(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            // Create an empty list of EventSeedingViewModels that will be populated and returned during this method.
            var eventSeedingViewModels = new List<EventSeedingViewModel>();

            // If no raceClasses are set, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs == null) return eventSeedingViewModels;

            // If the list of raceClassLIDs is empty, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs.Count == 0) return eventSeedingViewModels;

            // Retrieve the event to allocate the MainSeedingType to the EventSeedingViewModels later.
            var eventEntity = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            
            // Retrieve the EventRoundTypePointRule from persisted storage.
            var eventRoundTypePointRuleEntity = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID: eventLID, roundType: roundType);
            
            // Retrieve all EventRegistrations for the current event.
            var eventRegistrationEntities = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID: eventLID, raceClassLIDs);

            // Extract the LIDs contained in the collection of EventRegistration entities.
            var eventRegistrationLIDs = eventRegistrationEntities.Select(x => x.LID).ToList();
            
            // Retrieve all Drivers based on the EventRegistration LIDs contained in the list of EventRegistrationLIDs.
            var driverEntities = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            
            // Extract the LIDs contained in the collection of Driver entities.
            var driverLIDs = driverEntities.Select(x => x.LID).ToList();

            // Retrieve all of the RaceClasses based the LIDs contained in the raceClassLIDs parameter.
            var raceClassEntities = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            
            // Retrieve all available driver profiles from the database based on the list of Driver entity LIDs.
            var driverProfileEntities = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            
            // Retrieve all driver and raceClass specific car information from the database based on the Driver entity LIDs.
            var driverRaceClassCarInfoEntities = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            
            // Retrieve all driver memberships filtered by driver LIDs.
            var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            // Retrieve all countries from the database.
            var allCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            
            // Loop through eventRegistrationEntities and contruct an EventSeedingViewModel for each EventRegistration.
            foreach (var eventRegistration in eventRegistrationEntities)
            {
                // Retrieve the driver entity related to the current EventRegistration.
                var driver = driverEntities.Where(x => x.LID == eventRegistration.DriverLID).First();
                
                // Retrieve the raceClass entity related to the actual EventRegistration.
                var raceClass = raceClassEntities.First(x => x.LID == eventRegistration.RaceClassLID);

                // Retrieves the country entity related to the driver, if any.
                Country? country = null;
                // A driver with no profile keeps a null country rather than failing the
                // registration. If several profiles share this driver LID, only the first one in
                // the returned list is used, so the country depends on the order the data manager
                // returns the profiles.
                var driverProfile = driverProfileEntities.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // The profile lookup uses FirstOrDefault, so a missing profile shows up here as
                // null. Checking it first keeps the CountryID read below from throwing a
                // NullReferenceException.
                if (driverProfile != null)
                {
                    // CountryID is nullable, and reading .Value on a null CountryID would throw
                    // InvalidOperationException. A profile without a country therefore leaves
                    // country as null.
                    if (driverProfile.CountryID != null)
                    {
                        // This uses FirstOrDefault instead of First, so a CountryID that matches
                        // no row in the full country list gives a null country instead of an
                        // exception. The country list is loaded once before the loop, so each
                        // registration only needs an in-memory search.
                        country = allCountries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }


                // Retrieve the DriverRaceClassCarInformation related to the actual EventRegistration.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInfoEntities.Where(
                    x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID
                    ).FirstOrDefault();

                // Retrieve driver membership related to the driver of actual EventRegistration.
                var driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Construct the actual EventSeedingViewModel for this iteration based on the data retrieved above.
                // The Rounds, Races and RaceEntries properties are instansiated with an empty list, as this method
                // should not generate round, races and race entries.
                var eventSeedingViewModel = new EventSeedingViewModel(
                    null, // EventRoundTypePointRule
                    eventRegistration,
                    driver,
                    raceClass,
                    country,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(), // QualifyingRaceEntries
                    new List<RaceEntry>(), // FinalXRaceEntries
                    heatSeedingType,
                    eventEntity.MainSeedingType,
                    0, // QualifyingRaceNumber
                    null, // FinalXNumber
                    null, // PositionPoints
                    eventRegistrationEntities);

                // Add the actual EventSeedingViewModel instance to the list of EventSeedingViewModels that gets returned
                // by this method.
                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // The result holds exactly one record per registration, in the order the registrations
            // were returned. A driver registered in two of the chosen classes therefore appears
            // twice, once for each class. If no registration matches, the result is an empty list,
            // just like when no class LIDs are given.
            return eventSeedingViewModels;
        }

        /// <summary>
        /// Generates a List of EventSeedingViewModels for events seeded by Formula Grade Driver Ability.
        /// This method does not persist anything to a database.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromFENNELIXFormulaGradeDriverAbility(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            // Create an empty list of EventSeedingViewModels that will be populated and returned during this method.
            var eventSeedingViewModels = new List<EventSeedingViewModel>();

            // If no raceClasses are set, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs == null) return eventSeedingViewModels;

            // If the list of raceClassLIDs is empty, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs.Count == 0) return eventSeedingViewModels;

            // Retrieve the event to allocate the MainSeedingType to the EventSeedingViewModels later.
            var eventEntity = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // Retrieve the EventRoundTypePointRule from persisted storage.
            var eventRoundTypePointRuleEntity = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID: eventLID, roundType: roundType);

            // Retrieve all EventRegistrations for the current event.
            var eventRegistrationEntities = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID: eventLID, raceClassLIDs);

            // Extract the LIDs contained in the collection of EventRegistration entities.
            var eventRegistrationLIDs = eventRegistrationEntities.Select(x => x.LID).ToList();

            // Retrieve all Drivers based on the EventRegistration LIDs contained in the list of EventRegistrationLIDs.
            var driverEntities = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            // Extract the LIDs contained in the collection of Driver entities.
            var driverLIDs = driverEntities.Select(x => x.LID).ToList();

            // Retrieve all of the RaceClasses based the LIDs contained in the raceClassLIDs parameter.
            var raceClassEntities = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            
            // Retrieve all available driver profiles from the database based on the list of Driver entity LIDs.
            var driverProfileEntities = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            
            // Retrieve all driver and raceClass specific car information from the database based on the Driver entity LIDs.
            var driverRaceClassCarInfoEntities = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            
            // Retrieve all driver memberships filtered by driver LIDs.
            var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            // Retrieve all countries from the database.
            var allCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // Loop through eventRegistrationEntities and contruct an EventSeedingViewModel for each EventRegistration.
            foreach (var eventRegistration in eventRegistrationEntities)
            {
                // Retrieve the driver entity related to the current EventRegistration.
                var driver = driverEntities.Where(x => x.LID == eventRegistration.DriverLID).First();
                
                // Retrieve the raceClass entity related to the actual EventRegistration.
                var raceClass = raceClassEntities.First(x => x.LID == eventRegistration.RaceClassLID);

                // Retrieves the country entity related to the driver, if any.
                Country? country = null;
                // A driver with no profile keeps a null country rather than failing the
                // registration. If several profiles share this driver LID, only the first one in
                // the returned list is used, so the country depends on the order the data manager
                // returns the profiles.
                var driverProfile = driverProfileEntities.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // The profile lookup uses FirstOrDefault, so a missing profile shows up here as
                // null. Checking it first keeps the CountryID read below from throwing a
                // NullReferenceException.
                if (driverProfile != null)
                {
                    // CountryID is nullable, and reading .Value on a null CountryID would throw
                    // InvalidOperationException. A profile without a country therefore leaves
                    // country as null.
                    if (driverProfile.CountryID != null)
                    {
                        // This uses FirstOrDefault instead of First, so a CountryID that matches
                        // no row in the full country list gives a null country instead of an
                        // exception. The country list is loaded once before the loop, so each
                        // registration only needs an in-memory search.
                        country = allCountries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }


                // Retrieve the DriverRaceClassCarInformation related to the actual EventRegistration.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInfoEntities.Where(
                    x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID
                    ).FirstOrDefault();

                // Retrieve driver membership related to the driver of actual EventRegistration.
                var driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Construct the actual EventSeedingViewModel for this iteration based on the data retrieved above.
                // The Rounds, Races and RaceEntries properties are instansiated with an empty list, as this method
                // should not generate round, races and race entries.
                var eventSeedingViewModel = new EventSeedingViewModel(
                    null, // EventRoundTypePointRule
                    eventRegistration,
                    driver,
                    raceClass,
                    country,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(), // QualifyingRaceEntries
                    new List<RaceEntry>(), // FinalXRaceEntries
                    heatSeedingType,
                    eventEntity.MainSeedingType,
                    0, // QualifyingRaceNumber
                    null, // FinalXNumber
                    null, // PositionPoints
                    eventRegistrationEntities);

                // Add the actual EventSeedingViewModel instance to the list of EventSeedingViewModels that gets returned
                // by this method.
                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // The result holds exactly one record per registration, in the order the registrations
            // were returned. A driver registered in two of the chosen classes therefore appears
            // twice, once for each class. If no registration matches, the result is an empty list,
            // just like when no class LIDs are given.
            return eventSeedingViewModels;
        }

        /// <summary>
        /// Generates a List of EventSeedingViewModels for events seeded by Driver Ranking.
        /// This method does not persist anything to a database.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromFENNELIXDriverRanking(long eventLID, List<long> raceClassLIDs, RoundType roundType, HeatSeedingType heatSeedingType)
        {
            // Create an empty list of EventSeedingViewModels that will be populated and returned during this method.
            var eventSeedingViewModels = new List<EventSeedingViewModel>();

            // If no raceClasses are set, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs == null) return eventSeedingViewModels;

            // If the list of raceClassLIDs is empty, the method should abort because we can not return any relevant entities.
            if (raceClassLIDs.Count == 0) return eventSeedingViewModels;

            // Retrieve the event to allocate the MainSeedingType to the EventSeedingViewModels later.
            var eventEntity = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // Retrieve the EventRoundTypePointRule from persisted storage.
            var eventRoundTypePointRuleEntity = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID: eventLID, roundType: roundType);

            // Retrieve all EventRegistrations for the current event.
            var eventRegistrationEntities = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID: eventLID, raceClassLIDs);

            // Extract the LIDs contained in the collection of EventRegistration entities.
            var eventRegistrationLIDs = eventRegistrationEntities.Select(x => x.LID).ToList();

            // Retrieve all Drivers based on the EventRegistration LIDs contained in the list of EventRegistrationLIDs.
            var driverEntities = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);

            // Extract the LIDs contained in the collection of Driver entities.
            var driverLIDs = driverEntities.Select(x => x.LID).ToList();

            // Retrieve all of the RaceClasses based the LIDs contained in the raceClassLIDs parameter.
            var raceClassEntities = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            
            // Retrieve all available driver profiles from the database based on the list of Driver entity LIDs.
            var driverProfileEntities = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            
            // Retrieve all driver and raceClass specific car information from the database based on the Driver entity LIDs.
            var driverRaceClassCarInfoEntities = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            
            // Retrieve all driver memberships filtered by driver LIDs.
            var driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            // Retrieve all countries from the database.
            var allCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // Loop through eventRegistrationEntities and contruct an EventSeedingViewModel for each EventRegistration.
            foreach (var eventRegistration in eventRegistrationEntities)
            {
                // Retrieve the driver entity related to the current EventRegistration.
                var driver = driverEntities.Where(x => x.LID == eventRegistration.DriverLID).First();
                
                // Retrieve the raceClass entity related to the actual EventRegistration.
                var raceClass = raceClassEntities.First(x => x.LID == eventRegistration.RaceClassLID);

                // Retrieves the country entity related to the driver, if any.
                Country? country = null;
                // A driver with no profile keeps a null country rather than failing the
                // registration. If several profiles share this driver LID, only the first one in
                // the returned list is used, so the country depends on the order the data manager
                // returns the profiles.
                var driverProfile = driverProfileEntities.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                // The profile lookup uses FirstOrDefault, so a missing profile shows up here as
                // null. Checking it first keeps the CountryID read below from throwing a
                // NullReferenceException.
                if (driverProfile != null)
                {
                    // CountryID is nullable, and reading .Value on a null CountryID would throw
                    // InvalidOperationException. A profile without a country therefore leaves
                    // country as null.
                    if (driverProfile.CountryID != null)
                    {
                        // This uses FirstOrDefault instead of First, so a CountryID that matches
                        // no row in the full country list gives a null country instead of an
                        // exception. The country list is loaded once before the loop, so each
                        // registration only needs an in-memory search.
                        country = allCountries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
                    }
                }


                // Retrieve the DriverRaceClassCarInformation related to the actual EventRegistration.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInfoEntities.Where(
                    x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID
                    ).FirstOrDefault();

                // Retrieve driver membership related to the driver of actual EventRegistration.
                var driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Construct the actual EventSeedingViewModel for this iteration based on the data retrieved above.
                // The Rounds, Races and RaceEntries properties are instansiated with an empty list, as this method
                // should not generate round, races and race entries.
                var eventSeedingViewModel = new EventSeedingViewModel(
                    null, // EventRoundTypePointRule
                    eventRegistration,
                    driver,
                    raceClass,
                    country,
                    driverRaceClassCarInformation,
                    driverMembership,
                    new List<Round>(),
                    new List<Race>(),
                    new List<RaceEntry>(), // QualifyingRaceEntries
                    new List<RaceEntry>(), // FinalXRaceEntries
                    heatSeedingType,
                    eventEntity.MainSeedingType,
                    0, // QualifyingRaceNumber
                    null, // FinalXNumber
                    null, // PositionPoints
                    eventRegistrationEntities);

                // Add the actual EventSeedingViewModel instance to the list of EventSeedingViewModels that gets returned
                // by this method.
                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // The result holds exactly one record per registration, in the order the registrations
            // were returned. A driver registered in two of the chosen classes therefore appears
            // twice, once for each class. If no registration matches, the result is an empty list,
            // just like when no class LIDs are given.
            return eventSeedingViewModels;
        }
    }
}
