/*
 * Answers a device's request for one driver's races at one event. The handler loads rounds, races,
 * race entries and their related records from the data manager in bulk, one query per kind. It
 * then joins these lists in memory by first-match lookups and converts the results into service
 * objects through the Convert helpers. Races are converted first and race entries second. The
 * rounds, races and entries go back together in one response on the connection that sent the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Logging;
using TorteRex.SharedResources;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;
using Race = TorteRex.ScoringEngine.Model.Race;
using Round = TorteRex.ScoringEngine.Model.Round;
using RaceEntry = TorteRex.ScoringEngine.Model.RaceEntry;
using DriverRaceClassTransponder = TorteRex.ScoringEngine.Model.DriverRaceClassTransponder;
using Event = TorteRex.ScoringEngine.Model.Event;
using EventDriverRaceClassTransponderRental = TorteRex.ScoringEngine.Model.EventDriverRaceClassTransponderRental;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ServiceHelper
{
    /// <summary>
    /// The argument must be a ServerRequestEventArgs of RaceEntryByDriverEventRequest, because the
    /// cast below is unchecked and throws for any other type.
    /// </summary>
    public static void SendRaceEntryByDriverEventResponse(EventArgs e)
    {
        // When the service is not hosting connections, the method returns before any data is
        // loaded and no response is sent.
        if (!IsServiceHostingConnections()) return;

        ServerRequestEventArgs<RaceEntryByDriverEventRequest> e2 = (ServerRequestEventArgs<RaceEntryByDriverEventRequest>)e;
        RaceEntryByDriverEventRequest request = e2.Request;

        // The event is later dereferenced through modelEvent.LID for frequencies and rentals, so
        // the requested event LID has to resolve to an event.
        Event modelEvent = ScoringEngineGlobal.DataManager.GetEvent(request.EventLID);
        // Only active rounds for this driver are loaded. A race whose round is missing from this
        // list is converted with a null round.
        List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDDriverLIDByOrderNumber(request.EventLID, request.DriverLID);
        List<DeviceCenter.Objects.Methods.Round> serviceRounds = ConvertModelRoundsToServiceRounds(modelRounds);

        List<Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByEventLIDDriverLID(request.EventLID, request.DriverLID);

        // All race classes are loaded, not only this event's, and each race and registration picks
        // its class by LID.
        List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

        List<EventRaceClassSetting> modelEventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(request.EventLID);

        List<EventRaceClassMainSetting> modelEventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(request.EventLID);

        List<EventTimeTableDetailedItem> modelEventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventLID(request.EventLID);

        List<DeviceCenter.Objects.Methods.Race> serviceRaces = new List<DeviceCenter.Objects.Methods.Race>();
        foreach (Race modelRace in modelRaces)
        {
            Round modelRound = modelRounds.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();
            RaceClass modelRaceClass = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
            // The class setting is matched only on RaceClassLID among this event's settings,
            // taking the first one in list order.
            EventRaceClassSetting modelEventRaceClassSetting = modelEventRaceClassSettings.Where(x => x.RaceClassLID == modelRace.RaceClassLID).FirstOrDefault();
            // A main setting matches on both the letter and the ladder fraction, as long as it
            // belongs to this class's event setting. When several settings qualify, the first in
            // list order is used. This line reads modelEventRaceClassSetting.LID, so the race's
            // class must have a setting for this event or the lookup throws.
            EventRaceClassMainSetting modelEventRaceClassMainSetting = modelEventRaceClassMainSettings.Where(x => x.Letter == modelRace.MainLetter && x.LadderFraction == modelRace.MainLadderFraction && x.EventRaceClassSettingLID == modelEventRaceClassSetting.LID).FirstOrDefault();
            // The whole timetable list is passed, so the converter does its own lookup in it for
            // each race.
            DeviceCenter.Objects.Methods.Race serviceRace = ConvertModelRaceToServiceRace(modelRace, modelRound, modelRaceClass, modelEventRaceClassSetting, modelEventRaceClassMainSetting, modelEventTimeTableDetailedItems);
            serviceRaces.Add(serviceRace);
        }

        // Entries come from a separate query, and each entry's race is looked up among the active
        // races loaded above. An entry whose race is not in that list leaves modelRace null, and
        // reading its RaceClassLID throws.
        List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventLIDDriverLID(request.EventLID, request.DriverLID);

        // The registration LIDs are projected from the entries without removing duplicates, and
        // the same projection is repeated for car information, transponders and drivers.
        List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());

        List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());

        // FPV frequencies and transponder rentals are loaded for the whole event and narrowed by
        // driver and class inside the loop.
        List<EventFPVFrequency> modelEventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(modelEvent.LID);

        List<DriverRaceClassTransponder> modelDriverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());

        List<EventDriverRaceClassTransponderRental> modelEventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(modelEvent.LID);

        List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());

        List<DriverProfile> modelDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(modelDrivers.Select(x => x.LID).ToList());

        List<Country> modelCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        List<DeviceCenter.Objects.Methods.RaceEntry> serviceRaceEntries = new List<DeviceCenter.Objects.Methods.RaceEntry>();
        foreach (RaceEntry modelRaceEntry in modelRaceEntries)
        {
            // Each entry is joined to its race, class and round, and then to its registration. The
            // driver, car information and transponders all follow from that registration.
            Race modelRace = modelRaces.Where(x => x.LID == modelRaceEntry.RaceLID).FirstOrDefault();
            RaceClass modelRaceClass = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
            Round modelRound = modelRounds.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();
            EventRegistration modelEventRegistration = modelEventRegistrations.Where(x => x.LID == modelRaceEntry.EventRegistrationLID).FirstOrDefault();
            Driver modelDriver = modelDrivers.Where(x => x.LID == modelEventRegistration.DriverLID).FirstOrDefault();
            // This is the class of the registration, kept separate from the race's own class in
            // modelRaceClass. Both are handed to the converter.
            RaceClass modelDriverRaceClass = modelRaceClasses.Where(x => x.LID == modelEventRegistration.RaceClassLID).FirstOrDefault();
            // The profile must exist because CountryID is read on the next line. A null CountryID
            // gives a null country without searching the country list.
            DriverProfile modelDriverProfile = modelDriverProfiles.Where(x => x.DriverLID == modelDriver.LID).FirstOrDefault();
            Country modelCountry = modelDriverProfile.CountryID == null ? null : modelCountries.Where(x => x.ID == modelDriverProfile.CountryID.Value).FirstOrDefault();
            // Car information, owned transponders and rentals are all matched on the
            // registration's driver and class pair.
            DriverRaceClassCarInformation modelDriverRaceClassCarInformation = modelDriverRaceClassCarInformations.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID).FirstOrDefault();
            DriverRaceClassTransponder modelDriverRaceClassTransponderPrimary = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Primary).FirstOrDefault();
            DriverRaceClassTransponder modelDriverRaceClassTransponderBackup = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Backup).FirstOrDefault();
            // Rentals must also have InUse set, so for a driver with a returned primary rental and
            // a current one, only the current one is picked.
            EventDriverRaceClassTransponderRental modelEventDriverRaceClassTransponderRentalPrimary = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Primary && x.InUse == true).FirstOrDefault();
            EventDriverRaceClassTransponderRental modelEventDriverRaceClassTransponderRentalBackup = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Backup && x.InUse == true).FirstOrDefault();

            DeviceCenter.Objects.Methods.RaceEntry serviceRaceEntry = ConvertModelRaceEntryToServiceRaceEntry(modelRaceEntry, modelEvent, modelRound, modelRace, modelRaceClass, modelDriver, modelDriverRaceClass, modelCountry, modelDriverRaceClassCarInformation, modelEventRegistration, modelEventFPVFrequencies, modelDriverRaceClassTransponderPrimary, modelEventDriverRaceClassTransponderRentalPrimary, modelDriverRaceClassTransponderBackup, modelEventDriverRaceClassTransponderRentalBackup);
            serviceRaceEntries.Add(serviceRaceEntry);
        }

        // The response is always marked OK with an empty error. A failed lookup above ends in an
        // exception, not an error response.
        RaceEntryByDriverEventResponse response = new RaceEntryByDriverEventResponse();
        response.IsOK = true;
        response.Error = string.Empty;
        response.Rounds = serviceRounds;
        response.Races = serviceRaces;
        response.RaceEntries = serviceRaceEntries;
        // If no service module is present, the null-conditional call skips sending and the built
        // response is dropped.
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceEntryByDriverEventResponse(e2.DeviceConnection, response);
    }
}
