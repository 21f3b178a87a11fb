/*
 * Answers two kinds of device requests for a race and its entries, converting scoring-engine model
 * records into device-service objects and sending the response back on the requesting connection.
 * One handler takes a prior race and answers with the next active race in the same round; the
 * other takes a race directly. Both bulk-load registrations, drivers, profiles, car information,
 * transponders and rentals for the race's entries. They then match these in memory for each entry
 * before calling the race and entry converters. Both report success even when no race is found,
 * sending a null race and an empty entry list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using DriverRaceClassTransponder = TorteRex.ScoringEngine.Model.DriverRaceClassTransponder;
using Event = TorteRex.ScoringEngine.Model.Event;
using EventDriverRaceClassTransponderRental = TorteRex.ScoringEngine.Model.EventDriverRaceClassTransponderRental;
using Race = TorteRex.ScoringEngine.Model.Race;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
using RaceEntry = TorteRex.ScoringEngine.Model.RaceEntry;
using Round = TorteRex.ScoringEngine.Model.Round;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        #region Public
        /// <summary>
        /// Handles a request for the race after a given one. The argument must be a
        /// ServerRequestEventArgs&lt;RaceEntryByRacePriorRequest&gt;, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static void SendRaceEntryByRacePriorResponse(EventArgs e)
        {
            // When the service is not hosting connections, the handler returns before building
            // anything, so no response is sent.
            if (!IsServiceHostingConnections()) { return; }
            ServerRequestEventArgs<RaceEntryByRacePriorRequest> args = (ServerRequestEventArgs<RaceEntryByRacePriorRequest>)e;
            RaceEntryByRacePriorRequest request = args.Request;
            List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry> raceEntries = new List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry>();
            // If LastRaceLID matches no race, priorRace is null, race stays null and the empty
            // response below is still sent.
            Race priorRace = ScoringEngineGlobal.DataManager.GetRace(request.LastRaceLID);
            Race? race = null;
            TorteRex.DeviceCenter.Objects.Methods.Race? serviceRace = null;
            if (priorRace != null)
            {
                // Only active races of the prior race's own round are candidates, so the next race
                // never comes from another round.
                List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(priorRace.RoundLID);
                // The races are in order-number order, so the race after the prior one is the next
                // element. ElementAtOrDefault returns null when the prior race is last, and the
                // response then carries no race and an empty entry list. The same happens if the
                // prior race is missing from the active list, for example when it is no longer
                // active.
                int priorIndex = races.FindIndex(x => x.LID == priorRace.LID);
                // Example: active races with LIDs 10, 11, 12 and prior race 11 give index 1, so
                // race 12 is chosen. Without the negative check, a missing prior race would give
                // index -1 + 1 = 0 and wrongly select race 10.
                race = priorIndex < 0 ? null : races.ElementAtOrDefault(priorIndex + 1);
            }
            if (race != null)
            {
                // Race-level data is loaded once per request and passed to the converters for the
                // race and for every entry.
                Round round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
                RaceClass raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(race.RaceClassLID);
                // The class setting is keyed by the pair of event and race class. Its LID then
                // selects the main setting that matches the race's main letter or ladder fraction.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(round.EventLID, race.RaceClassLID);
                EventRaceClassMainSetting eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetterOrLadderFraction(eventRaceClassSetting.LID,
                    race.MainLetter, race.MainLadderFraction);
                List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventLID(round.EventLID);
                serviceRace = ConvertModelRaceToServiceRace(race, round, raceClass, eventRaceClassSetting, eventRaceClassMainSetting, eventTimeTableDetailedItems);

                // Entries come sorted by order number, and the loop appends them in that order, so
                // the response keeps the same order.
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(race.LID);

                Event modelEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);
                // Each lookup list below is fetched in one call, keyed by the entries'
                // registration LIDs or the event LID. The loop then matches rows in memory instead
                // of querying once per entry.
                List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(modelEvent.LID);
                List<FPVFrequency> fPVFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
                List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(modelEvent.LID);
                List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                // Profiles are keyed by driver LID, so they depend on the drivers list loaded just
                // above.
                List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
                List<TorteRex.ScoringEngine.Model.Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
                foreach (RaceEntry raceEntry in modelRaceEntries)
                {
                    // FirstOrDefault takes the first match, so if several registrations share a
                    // LID, only the first one is used.
                    EventRegistration eventRegistration = eventRegistrations.
                        Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                    Driver driver = drivers.
                        Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                    // This class comes from the registration, separately from raceClass of the
                    // race; the converter receives both.
                    RaceClass eventRegistrationRaceClass = raceClasses.
                        Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                    DriverProfile driverProfile = driverProfiles.
                        Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                    // Country stays null when the driver has no profile, the profile has no
                    // CountryID, or no country has that ID.
                    Country? country = null;
                    if (driverProfile != null) 
                    {
                        country = !driverProfile.CountryID.HasValue ? null :
                            countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                    }
                    // Car information is matched on the pair of driver and registration class, so
                    // a driver's data for other classes is ignored.
                    DriverRaceClassCarInformation driverRaceClassCarInformation = driverRaceClassCarInformations.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                    // The loaded transponders are split by type, so each entry gets at most one
                    // timer and one FPV transponder for its driver and class.
                    DriverRaceClassTransponder? driverRaceClassTransponderTimer = driverRaceClassTransponders.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.Timer).FirstOrDefault();
                    DriverRaceClassTransponder? driverRaceClassTransponderFPV = driverRaceClassTransponders.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.FPV).FirstOrDefault();
                    // Rentals are loaded for the whole event, so this filter narrows them to this
                    // driver and class and keeps only those marked InUse. A returned rental does
                    // not match.
                    EventDriverRaceClassTransponderRental? eventTransponderRentalTimer = eventDriverRaceClassTransponderRentals.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.Timer &&
                        x.InUse).FirstOrDefault();
                    EventDriverRaceClassTransponderRental? eventTransponderRentalFPV = eventDriverRaceClassTransponderRentals.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.FPV &&
                        x.InUse).FirstOrDefault();
                    // The converter gets both the driver's own transponder and any in-use rental
                    // for each type, plus the event's FPV frequencies. Any of these may be null.
                    TorteRex.DeviceCenter.Objects.Methods.RaceEntry serviceRaceEntry = 
                        ConvertModelRaceEntryToServiceRaceEntry(raceEntry, modelEvent, round, race, raceClass, driver, eventRegistrationRaceClass,
                        country, driverRaceClassCarInformation, eventRegistration, eventFPVFrequencies, driverRaceClassTransponderTimer,
                        eventTransponderRentalTimer, driverRaceClassTransponderFPV, eventTransponderRentalFPV);
                    raceEntries.Add(serviceRaceEntry);
                }
            }
            // IsOK is true and Error is empty even when no race was found. Callers tell that case
            // apart by a null Race and an empty RaceEntries list.
            RaceEntryByRacePriorResponse raceEntryResponse = new RaceEntryByRacePriorResponse();
            raceEntryResponse.IsOK = true;
            raceEntryResponse.Error = string.Empty;
            raceEntryResponse.Race = serviceRace;
            raceEntryResponse.RaceEntries = raceEntries;
            // The response goes to the connection that sent the request. If ServiceModule is null,
            // the null-conditional call skips sending without error.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceEntryByRacePriorResponse(args.DeviceConnection, raceEntryResponse);
        }

        /// <summary>
        /// Handles a request for a race named directly by its LID. It builds the same response
        /// shape as the prior-race handler, but skips the lookup of the next race in the round.
        /// </summary>
        public static void SendRaceEntryByRaceResponse(EventArgs e)
        {
            // No response is sent when the service is not hosting connections. The argument must
            // be a ServerRequestEventArgs<RaceEntryByRaceRequest>, or the cast throws.
            if (!IsServiceHostingConnections()) { return; }
            ServerRequestEventArgs<RaceEntryByRaceRequest> args = (ServerRequestEventArgs<RaceEntryByRaceRequest>)e;
            RaceEntryByRaceRequest request = args.Request;
            List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry> raceEntries = new List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry>();
            // An unknown RaceLID yields a null race, which leads to the empty response below.
            Race race = ScoringEngineGlobal.DataManager.GetRace(request.RaceLID);
            TorteRex.DeviceCenter.Objects.Methods.Race? serviceRace = null;
            if (race != null)
            {
                Round round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
                List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
                RaceClass raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(race.RaceClassLID);
                // The main setting found here depends on this class setting's LID together with
                // the race's main letter or ladder fraction.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(round.EventLID, race.RaceClassLID);
                EventRaceClassMainSetting eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetterOrLadderFraction(eventRaceClassSetting.LID,
                    race.MainLetter, race.MainLadderFraction);
                List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventLID(round.EventLID);
                serviceRace = ConvertModelRaceToServiceRace(race, round, raceClass, eventRaceClassSetting, eventRaceClassMainSetting, eventTimeTableDetailedItems);

                // Entries in order-number order; the response list follows that order.
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(race.LID);
          
                Event modelEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);
                // These lists are loaded once and keyed by the entries' registration LIDs or the
                // event LID, so the loop does only in-memory matching.
                List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(modelEvent.LID);
                List<FPVFrequency> fPVFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
                List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList
                    (modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(modelEvent.LID);
                List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                // Profiles are looked up by the driver LIDs of the drivers just loaded, so this
                // call must follow that one.
                List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
                List<TorteRex.ScoringEngine.Model.Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
                foreach (RaceEntry raceEntry in modelRaceEntries)
                {
                    // Each entry is tied to its registration, and the registration supplies the
                    // driver and class keys for every lookup after it.
                    EventRegistration eventRegistration = eventRegistrations.
                        Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                    Driver driver = drivers.
                        Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                    RaceClass eventRegistrationRaceClass = raceClasses.
                        Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                    DriverProfile driverProfile = driverProfiles.
                        Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                    // Country remains null without a profile, a CountryID, or a matching country
                    // row.
                    Country? country = null;
                    if (driverProfile != null) 
                    {
                        country = !driverProfile.CountryID.HasValue ? null :
                        countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                    }
                    DriverRaceClassCarInformation driverRaceClassCarInformation = driverRaceClassCarInformations.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                    // Timer and FPV transponders are picked separately by type from the same list
                    // for this driver and class.
                    DriverRaceClassTransponder? driverRaceClassTransponderTimer = driverRaceClassTransponders.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.Timer).FirstOrDefault();
                    DriverRaceClassTransponder? driverRaceClassTransponderFPV = driverRaceClassTransponders.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.FPV).FirstOrDefault();
                    // Only rentals with InUse set match, and each is narrowed to this driver,
                    // class and type.
                    EventDriverRaceClassTransponderRental? eventTransponderRentalTimer = eventDriverRaceClassTransponderRentals.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.Timer &&
                        x.InUse).FirstOrDefault();
                    EventDriverRaceClassTransponderRental? eventTransponderRentalFPV = eventDriverRaceClassTransponderRentals.
                        Where(x => x.DriverLID == eventRegistration.DriverLID &&
                        x.RaceClassLID == eventRegistration.RaceClassLID &&
                        x.Type == TorteRex.TimingEngine.Enums.TransponderType.FPV &&
                        x.InUse).FirstOrDefault();
                    // Each converted entry carries both the owned and the rented transponder for
                    // each type, either of which may be null.
                    TorteRex.DeviceCenter.Objects.Methods.RaceEntry serviceRaceEntry = 
                        ConvertModelRaceEntryToServiceRaceEntry(raceEntry, modelEvent, round, race, raceClass, driver, eventRegistrationRaceClass,
                        country, driverRaceClassCarInformation, eventRegistration, eventFPVFrequencies, driverRaceClassTransponderTimer,
                        eventTransponderRentalTimer, driverRaceClassTransponderFPV, eventTransponderRentalFPV);
                    raceEntries.Add(serviceRaceEntry);
                }
            }
            // The response always reports success. A missing race shows up only as a null Race
            // with no entries.
            RaceEntryByRaceResponse raceEntryResponse = new RaceEntryByRaceResponse();
            raceEntryResponse.IsOK = true;
            raceEntryResponse.Error = string.Empty;
            raceEntryResponse.Race = serviceRace;
            raceEntryResponse.RaceEntries = raceEntries;
            // Sent back on the requesting connection, and skipped without error when ServiceModule
            // is null.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceEntryByRaceResponse(args.DeviceConnection, raceEntryResponse);
        }
        #endregion
    }
}
