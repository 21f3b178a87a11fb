/*
 * Builds EventSeedingViewModel lists for one event's registrations in the given race classes. The
 * three methods differ only in the prior position each view model gets: a driver's place in a
 * prior event's final results, a driver's place in an active series result, or none. Each method
 * returns an empty list when raceClassLIDs is null or empty. Otherwise it loads the event, its
 * registrations for those classes and the related drivers, race classes, profiles, car
 * information, memberships and countries in bulk from ScoringEngineGlobal.DataManager, then joins
 * them in memory for each registration.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// Seeds from a prior event's final results. A null priorEventLID is passed on as 0, and
        /// isEventIsCompleteRequired goes unchanged to EventHelper.GenerateFinalResultsForEvent.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromCompletedEventFinalResults(long eventLID, List<long> raceClassLIDs, Model.Enums.RoundType roundType, Model.Enums.HeatSeedingType heatSeedingType, long? priorEventLID, bool isEventIsCompleteRequired)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = [];

            // Returning an empty list rather than null lets callers iterate the result without a
            // check, and no data lookups run for a missing class list.
            if (raceClassLIDs == null)
                return eventSeedingViewModels;

            if (raceClassLIDs.Count == 0)
                return eventSeedingViewModels;

            Event evt = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            // Final results are built once here and then matched for each registration inside the
            // loop, so the results are not recomputed per driver.
            List<FinalResult> finalResults = EventHelper.GenerateFinalResultsForEvent(priorEventLID ?? 0, isEventIsCompleteRequired);
            List<EventRegistration> eventRegistrationsOfSeries = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs);

            // Drivers are fetched by registration LIDs. The driver LIDs taken from those drivers
            // then key the profile, car information and membership lookups below.
            List<long> eventRegistrationLIDs = [.. eventRegistrationsOfSeries.Select(x => x.LID)];
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<long> driverLIDs = [.. drivers.Select(x => x.LID)];

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrationsOfSeries)
            {
                // First() throws InvalidOperationException when no loaded driver has the
                // registration's DriverLID. The loop relies on every registration's driver and
                // race class being present in the bulk-loaded lists.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();
                Country? country = null;
                // Country stays null when the driver has no profile, the profile has no CountryID,
                // or no loaded country has that ID.
                DriverProfile? profile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (profile != null)
                    if (profile.CountryID != null)
                        country = countries.Where(x => x.ID == profile.CountryID.Value).FirstOrDefault();

                // Car information is matched on both driver and class, so a driver registered in
                // two classes gets the entry for each class. Membership is matched on driver only,
                // and the first match wins.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Matching on both driver and class keeps classes apart. A driver who finished in
                // position 3 in class A of the prior event and now registers in classes A and B
                // gets 3 for A and null for B.
                FinalResult? priorEventFinalResult = finalResults.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                // In all three methods this constructor call differs only in the prior-position
                // argument. Each view model also receives the full registration list, the heat
                // seeding type and the event's MainSeedingType.
                EventSeedingViewModel RTSVM = new(null,
                                                  eventRegistration,
                                                  driver,
                                                  raceClass,
                                                  country,
                                                  driverRaceClassCarInformation,
                                                  driverMembership,
                                                  [],
                                                  [],
                                                  [],
                                                  [],
                                                  heatSeedingType,
                                                  evt.MainSeedingType,
                                                  0,
                                                  priorEventFinalResult?.Position,
                                                  null,
                                                  eventRegistrationsOfSeries);

                // Output order follows the order in which the data manager returns registrations.
                // Nothing is sorted here.
                eventSeedingViewModels.Add(RTSVM);
            }

            return eventSeedingViewModels;
        }

        /// <summary>
        /// Seeds from series standings instead of a single event's results. A null seriesLID is
        /// passed to SeriesHelper.LoadSeriesResultViewModels as 0.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromActiveSeries(long eventLID, List<long> raceClassLIDs, Model.Enums.RoundType roundType, Model.Enums.HeatSeedingType heatSeedingType, long? seriesLID)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = [];

            if (raceClassLIDs == null)
                return eventSeedingViewModels;

            if (raceClassLIDs.Count == 0)
                return eventSeedingViewModels;

            Event evt = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            List<SeriesResultViewModel> seriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(seriesLID ?? 0);
            // Only active series results are kept before matching. A driver whose only series
            // entry is inactive gets a null prior position, the same as a driver with no series
            // entry.
            seriesResultViewModels = [.. seriesResultViewModels.Where(x => x.IsActive)];
            // The registrations come from the current event, not from the series, so series
            // results for drivers not registered here are never used.
            List<EventRegistration> eventRegistrationsOfSeries = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs);

            List<long> eventRegistrationLIDs = [.. eventRegistrationsOfSeries.Select(x => x.LID)];
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<long> driverLIDs = [.. drivers.Select(x => x.LID)];

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrationsOfSeries)
            {
                // As in the prior-event method, these First() calls throw if a registration's
                // driver or race class was not loaded.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();
                Country? country = null;
                DriverProfile? profile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (profile != null)
                    if (profile.CountryID != null)
                        country = countries.Where(x => x.ID == profile.CountryID.Value).FirstOrDefault();

                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // The series standing is matched on driver and class, so a driver's position in
                // one class never carries over to another class.
                SeriesResultViewModel? priorEventFinalResult = seriesResultViewModels.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();

                // The series position is passed in the same argument slot that the prior-event
                // method uses for the final-result position, so downstream code sees the two
                // sources the same way.
                EventSeedingViewModel RTSVM = new EventSeedingViewModel(null,
                                                  eventRegistration,
                                                  driver,
                                                  raceClass,
                                                  country,
                                                  driverRaceClassCarInformation,
                                                  driverMembership,
                                                  [],
                                                  [],
                                                  [],
                                                  [],
                                                  heatSeedingType,
                                                  evt.MainSeedingType,
                                                  0,
                                                  priorEventFinalResult?.Position,
                                                  null,
                                                  eventRegistrationsOfSeries);

                // One view model is added per registration, so a driver registered in several
                // classes appears once per class.
                eventSeedingViewModels.Add(RTSVM);
            }

            return eventSeedingViewModels;
        }

        /// <summary>
        /// Builds the same view models but reads no results or standings. Every view model gets a
        /// null prior position.
        /// </summary>
        private static List<EventSeedingViewModel> GenerateEventSeedingViewModelsFromOnlineRegistrationDate(long eventLID, List<long> raceClassLIDs, Model.Enums.RoundType roundType, Model.Enums.HeatSeedingType heatSeedingType)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = [];

            if (raceClassLIDs == null)
                return eventSeedingViewModels;

            if (raceClassLIDs.Count == 0)
                return eventSeedingViewModels;

            Event evt = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, roundType);

            // Registrations are loaded the same way as in the other two methods, so all three
            // produce one view model per registered driver and class.
            List<EventRegistration> eventRegistrationsOfSeries = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs);

            List<long> eventRegistrationLIDs = [.. eventRegistrationsOfSeries.Select(x => x.LID)];
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<long> driverLIDs = [.. drivers.Select(x => x.LID)];

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            foreach (EventRegistration eventRegistration in eventRegistrationsOfSeries)
            {
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();
                Country? country = null;
                DriverProfile? profile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (profile != null)
                    if (profile.CountryID != null)
                        country = countries.Where(x => x.ID == profile.CountryID.Value).FirstOrDefault();

                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                // Membership is matched on driver alone, so every class entry of the same driver
                // shares one membership.
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Passing null for the prior position is the only difference from the other two
                // constructor calls.
                EventSeedingViewModel RTSVM = new(null,
                                                  eventRegistration,
                                                  driver,
                                                  raceClass,
                                                  country,
                                                  driverRaceClassCarInformation,
                                                  driverMembership,
                                                  [],
                                                  [],
                                                  [],
                                                  [],
                                                  heatSeedingType,
                                                  evt.MainSeedingType,
                                                  0,
                                                  null,
                                                  null,
                                                  eventRegistrationsOfSeries);

                // The list order here is also the data manager's registration order. This method
                // applies no ordering of its own.
                eventSeedingViewModels.Add(RTSVM);
            }

            return eventSeedingViewModels;
        }
    }
}
