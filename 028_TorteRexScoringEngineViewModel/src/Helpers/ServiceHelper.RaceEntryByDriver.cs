/*
 * Answers a device's request for one driver's race entries within a date window, then sends the
 * reply back to the connection that asked. The handler loads the driver and the active events at
 * the selected track, then the driver's registrations in those events. It then bulk-loads car
 * information, frequencies, transponders, rentals, rounds, races and race entries, each once, by
 * lists of IDs. Each race entry is matched in memory against those lists. Only entries that
 * resolve fully and belong to completed races are converted and returned. Nothing is sent when the
 * service is not hosting connections.
 */
#nullable enable

using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using DriverRaceClassTransponder = TorteRex.ScoringEngine.Model.DriverRaceClassTransponder;
using Event = TorteRex.ScoringEngine.Model.Event;
using EventDriverRaceClassTransponderRental = TorteRex.ScoringEngine.Model.EventDriverRaceClassTransponderRental;
using Race = TorteRex.ScoringEngine.Model.Race;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
using Round = TorteRex.ScoringEngine.Model.Round;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        public static void SendRaceEntryByDriverResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            // The cast throws if the event arguments carry any other request type, so this handler
            // must only be wired to race-entry-by-driver requests.
            ServerRequestEventArgs<RaceEntryByDriverRequest> request = (ServerRequestEventArgs<RaceEntryByDriverRequest>)e;

            RaceEntryByDriverRequest methodRequest = request.Request;

            List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry> raceEntryList = new List<TorteRex.DeviceCenter.Objects.Methods.RaceEntry>();

            // The driver and country are looked up once and shared by every converted entry, since
            // all entries belong to the same driver.
            Model.Driver driver = ScoringEngineGlobal.DataManager.GetDriver(methodRequest.DriverLID);
            DriverProfile driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(methodRequest.DriverLID);
            Country country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(methodRequest.DriverLID);

            // This event list is also the lookup used later to resolve each round's event.
            List<Event> events = ScoringEngineGlobal.DataManager.GetEventsActiveByTrackLIDNameDuringDate(ScoringEngineGlobal.SelectedTrack.LID, string.Empty, methodRequest.FromDateTime, methodRequest.ToDateTime);

            // Registrations are fetched for this driver only, which is what later limits the race
            // entries to the driver's own.
            List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventLIDListDriverLID(events.Select(x => x.LID).ToList(), driver.LID);

            List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(modelEventRegistrations.Select(x => x.LID).ToList());

            // Keeps only events with at least one of the driver's registrations. For example,
            // events A, B and C with registrations in A and C give A and C, and the loads below
            // scan only those.
            List<Event> modelEventsToScan = events.Where(x => modelEventRegistrations.Select(y => y.EventLID).Contains(x.LID)).ToList();

            List<EventFPVFrequency> modelEventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLIDList(modelEventsToScan.Select(x => x.LID).ToList());

            List<DriverRaceClassTransponder> modelDriverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(modelEventRegistrations.Select(x => x.LID).ToList());

            List<EventDriverRaceClassTransponderRental> modelEventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDList(modelEventsToScan.Select(x => x.LID).ToList());

            List<Round> modelRoundsToScan = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByEventLIDList(modelEventsToScan.Select(x => x.LID).ToList());

            List<Race> modelRacesToScan = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(modelRoundsToScan.Select(x => x.LID).ToList());

            // These are the entries of every race in the scanned rounds, including other drivers'
            // entries. Those are dropped at the registration match below.
            List<Model.RaceEntry> modelRaceEntriesToIncludeInTransmission = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(modelRacesToScan.Select(x => x.LID).ToList());

            List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();

            foreach (Model.RaceEntry modelRaceEntry in modelRaceEntriesToIncludeInTransmission)
            {
                // A race entry whose registration is not one of this driver's is skipped.
                EventRegistration? modelEventRegistration = modelEventRegistrations.Where(x => x.LID == modelRaceEntry.EventRegistrationLID).FirstOrDefault();

                if (modelEventRegistration == null)
                    continue;

                // This is the class the driver registered in. It is kept apart from the race's own
                // class, resolved further down, and both are passed to the conversion.
                RaceClass? modelRaceClass = modelRaceClasses.Where(x => x.LID == modelEventRegistration.RaceClassLID).FirstOrDefault();

                if (modelRaceClass == null)
                    continue;

                // Car information is matched by driver and class rather than by registration ID,
                // and the first match wins if several exist.
                DriverRaceClassCarInformation? modelDriverRaceClassCarInformation = modelDriverRaceClassCarInformations.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID).FirstOrDefault();

                if (modelDriverRaceClassCarInformation == null)
                    continue;

                Race? modelRace = modelRacesToScan.Where(x => x.LID == modelRaceEntry.RaceLID).FirstOrDefault();

                // Entries from races that are missing or not yet complete are left out of the
                // reply.
                if (modelRace == null || !modelRace.IsComplete)
                    continue;

                RaceClass? modelRaceRaceClass = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();

                if (modelRaceRaceClass == null)
                    continue;

                Round? modelRound = modelRoundsToScan.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();

                if (modelRound == null)
                    continue;

                Event? modelEvent = events.Where(x => x.LID == modelRound.EventLID).FirstOrDefault();

                if (modelEvent == null)
                    continue;

                // An event with no frequencies yields an empty list, not a skip.
                List<EventFPVFrequency> modelEventFPVFrequenciesToReturn = modelEventFPVFrequencies.Where(x => x.EventLID == modelEvent.LID).ToList();

                // Transponders and rentals are optional. A missing primary or secondary stays null
                // and is passed on as such, and rentals count only while marked in use.
                DriverRaceClassTransponder? modelDriverRaceClassTransponderPrimary = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Primary).FirstOrDefault();

                DriverRaceClassTransponder? modelDriverRaceClassTransponderSecondary = modelDriverRaceClassTransponders.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Secondary).FirstOrDefault();

                EventDriverRaceClassTransponderRental? modelEventDriverRaceClassTransponderRentalPrimary = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Primary && x.InUse).FirstOrDefault();

                EventDriverRaceClassTransponderRental? modelEventDriverRaceClassTransponderRentalSecondary = modelEventDriverRaceClassTransponderRentals.Where(x => x.DriverLID == modelEventRegistration.DriverLID && x.RaceClassLID == modelEventRegistration.RaceClassLID && x.Type == TransponderType.Secondary && x.InUse).FirstOrDefault();

                // The conversion may return null, and such entries are dropped without failing the
                // whole response.
                TorteRex.DeviceCenter.Objects.Methods.RaceEntry? raceEntry = ConvertModelRaceEntryToServiceRaceEntry(modelRaceEntry, modelEvent, modelRound, modelRace, modelRaceRaceClass, driver, modelRaceClass, country, modelDriverRaceClassCarInformation, modelEventRegistration, modelEventFPVFrequenciesToReturn, modelDriverRaceClassTransponderPrimary, modelEventDriverRaceClassTransponderRentalPrimary, modelDriverRaceClassTransponderSecondary, modelEventDriverRaceClassTransponderRentalSecondary);

                if (raceEntry == null)
                    continue;

                raceEntryList.Add(raceEntry);
            }

            // The response is marked OK with an empty error whenever this point is reached, even
            // if no entries matched.
            RaceEntryByDriverResponse response = new RaceEntryByDriverResponse();
            response.IsOK = true;
            response.Error = string.Empty;
            response.RaceEntries = raceEntryList;

            // If no service module is present, the null-conditional call skips sending and the
            // built response is discarded.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceEntryByDriverResponse(request.DeviceConnection, response);
        }
    }
}
