/*
 * Answers driver-lookup, online-registration-sync and practice-lap requests from connected
 * devices, and sends each reply back on the connection the request arrived on through the device
 * center's service module. Every handler first calls IsServiceHostingConnections and returns
 * without replying if it fails. Each then casts the incoming EventArgs to the
 * ServerRequestEventArgs of its own request type, so a caller must pass the matching type or the
 * cast throws. Driver data comes from ScoringEngineGlobal.DataManager and is shaped by
 * ConvertDriversIntoLocalDrivers. The membership-number lookup and the sync handler can also
 * import online registration data for the selected event before they reply.
 */
using TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.TimingEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DriverRaceClassTransponder = TorteRex.ScoringEngine.Model.DriverRaceClassTransponder;
using Event = TorteRex.ScoringEngine.Model.Event;
using PracticeLap = TorteRex.ScoringEngine.Model.PracticeLap;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ServiceHelper
{
    /// <summary>
    /// Finds the active driver for an AMA number. If there is no match and the selected event is
    /// linked to online registration, it asks the cloud to add that member to the event, imports
    /// the event's registration data and looks the driver up again. A found driver whose membership
    /// record is missing or expired gets a failure response instead of driver data.
    /// </summary>
    public static void SendLocalDriverByAmericanMotorcyclistAssociationNumberResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<LocalDriverByAmericanMotorcyclistAssociationNumberRequest> args = (ServerRequestEventArgs<LocalDriverByAmericanMotorcyclistAssociationNumberRequest>)e;
        LocalDriverByAmericanMotorcyclistAssociationNumberRequest request = args.Request;

        // A null number ends the handler without sending any response, so the device receives no
        // reply.
        if (request.AmericanMotorcyclistAssociationNumber == null)
        {
            return;
        }

        // Leading zeros are stripped so that, for example, "00123" and "123" match the same stored
        // number. This also changes the request object itself.
        request.AmericanMotorcyclistAssociationNumber = request.AmericanMotorcyclistAssociationNumber.TrimStart('0');

        Driver? driver = ScoringEngineGlobal.DataManager.GetDriverActiveByAmericanMotorcyclistAssociationNumber(request.AmericanMotorcyclistAssociationNumber);
        if (driver == null)
        {
            Event? selectedEvent = ScoringEngineGlobal.SelectedEvent;
            // Only an event linked to an online registration event can pull the member in from the
            // cloud; otherwise the code goes straight to the second lookup.
            if (selectedEvent?.OnlineRegistrationEventID is not null)
            {
                RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest onlineRegistrationRequest = new RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest
                {
                    event_id = ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value,
                    membership_type = (long)Cloud.Objects.Constants.MembershipType.AmericanMotorcyclistAssociation,
                    membership_number = request.AmericanMotorcyclistAssociationNumber.TrimStart('0')
                };

                // The import runs after the cloud request so that any driver the import creates
                // locally can be found by the repeated lookup below.
                ScoringEngineGlobal.CloudWorker.SendRegistrationAddUserToEventBy3rdPartyMembershipNumberRequest(onlineRegistrationRequest);
                OnlineRegistrationHelper.ImportUnimportedOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value);
            }

            // This second lookup runs whether or not an import happened, and it is the last chance
            // to find the driver.
            driver = ScoringEngineGlobal.DataManager.GetDriverActiveByAmericanMotorcyclistAssociationNumber(request.AmericanMotorcyclistAssociationNumber);
            if (driver == null)
            {
                // "Not found" is reported as success with an empty list, which keeps it apart from
                // the membership failure below, where IsOK is false.
                LocalDriverResponse response = new LocalDriverResponse
                {
                    IsOK = true,
                    Error = string.Empty,
                    LocalDrivers = new List<LocalDriver>()
                };

                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, response);
                return;
            }
        }

        DriverMembership? driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(driver.LID);
        // An expiration date equal to today still passes, because only dates before DateTime.Today
        // are rejected. For example, yesterday's date fails and today's date succeeds.
        if (driverMembership == null || driverMembership.AmericanMotorcyclistAssociationExpirationDate < DateTime.Today)
        {
            LocalDriverResponse response = new LocalDriverResponse
            {
                IsOK = false,
                Error = "Your AMA membership is expired.  Registration can not continue.  Please see the AMA desk.",
                LocalDrivers = new List<LocalDriver>()
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, response);
            return;
        }

        // The single matched driver is wrapped in a one-element collection, because
        // ConvertDriversIntoLocalDrivers takes a list.
        LocalDriverResponse localDriverResponse = new LocalDriverResponse
        {
            IsOK = true,
            Error = string.Empty,
            LocalDrivers = ConvertDriversIntoLocalDrivers([driver])
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, localDriverResponse);
    }
    /// <summary>
    /// Searches drivers by name like SendLocalDriverByNameResponse, but keeps only drivers
    /// registered in the requested race class for the selected event. It then overlays that
    /// registration's car number, colors and manufacturer on each result.
    /// </summary>
    public static void SendLocalDriverByEventRaceClassNameResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<LocalDriverByEventRaceClassNameRequest> args = (ServerRequestEventArgs<LocalDriverByEventRaceClassNameRequest>)e;
        LocalDriverByEventRaceClassNameRequest request = args.Request;
        string name = request.Name.Trim();
        // The first and last space positions let the input be read two ways: as first name then
        // last name, and as last name then first name.
        int nameFirstSpace = name.IndexOf(' ');
        int nameLastSpace = name.LastIndexOf(' ');
        List<Driver> midNameFirstNameResults = new List<Driver>();
        List<Driver> firstNameLastNameResults = new List<Driver>();
        // A single word is tried once as the start of a first name and once as the start of a last
        // name.
        if (nameFirstSpace < 0)
        {
            midNameFirstNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(name, null);
            firstNameLastNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(null, name);
        }
        else
        {
            // Example "Ann Lee": the first query passes ("Ann", "Lee"), and the second below
            // passes ("Lee", "Ann"). With "Ann Marie Lee", the first query passes ("Ann", "Marie
            // Lee") and the second passes ("Lee", "Ann Marie").
            string part1 = name.Substring(0, nameFirstSpace);
            string part2 = name.Substring(nameFirstSpace + 1, name.Length - nameFirstSpace - 1);
            midNameFirstNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(part1, part2);

            string part3 = name.Substring(nameLastSpace + 1, name.Length - nameLastSpace - 1);
            string part4 = name.Substring(0, nameLastSpace);
            firstNameLastNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(part3, part4);
        }

        // Both queries can return the same driver, so this combined list may hold duplicates.
        List<Driver> fullResults = midNameFirstNameResults.Concat(firstNameLastNameResults).ToList();

        List<Driver> distinctFullResults = new List<Driver>();
        if (fullResults.Count > 0)
        {
            // The list is de-duplicated on a "first|last" key, keeping the first driver found for
            // each name pair. Two different drivers with identical first and last names therefore
            // come back as one.
            foreach (string driverFirstLastName in fullResults.Select(x => x.FirstName + "|" + x.LastName).Distinct().ToList())
            {
                string firstNameMatch = driverFirstLastName.Substring(0, driverFirstLastName.IndexOf('|'));
                string lastNameMatch = driverFirstLastName.Substring(driverFirstLastName.IndexOf('|') + 1, driverFirstLastName.Length - driverFirstLastName.IndexOf('|') - 1);
                distinctFullResults.Add(fullResults.Where(x => x.FirstName == firstNameMatch && x.LastName == lastNameMatch).FirstOrDefault());
            }

            distinctFullResults = distinctFullResults.OrderBy(x => x.FirstName).ThenBy(x => x.LastName).ToList();
        }

        // With no selected event, the query is made with event LID 0.
        List<EventRegistration> fullEventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(ScoringEngineGlobal.SelectedEvent?.LID ?? 0);
        // The loop runs over an array copy because removing items from the list while enumerating
        // the list itself would throw.
        foreach (Driver distinctFullResult in distinctFullResults.ToArray())
        {
            EventRegistration? foundFullEventRegistration = fullEventRegistrationList.Where(x =>
                x.DriverLID == distinctFullResult.LID &&
                x.RaceClassLID == request.RaceClassLID).FirstOrDefault();
            if (foundFullEventRegistration == null)
            {
                // Drops drivers who have no registration for the requested race class in this
                // event.
                distinctFullResults.Remove(distinctFullResult);
            }
        }

        // After conversion, each local driver's number, colors and manufacturer are replaced with
        // the values from its registration in this class.
        List<LocalDriver> localDrivers = ConvertDriversIntoLocalDrivers(distinctFullResults);
        foreach (LocalDriver localDriver in localDrivers)
        {
            EventRegistration? eventRegistrationList = fullEventRegistrationList.Where(x =>
                x.DriverLID == localDriver.DriverLID &&
                x.RaceClassLID == request.RaceClassLID).FirstOrDefault();
            if (eventRegistrationList != null)
            {
                localDriver.PermanentNumber = eventRegistrationList.PermanentNumber;
                localDriver.PrimaryColor = eventRegistrationList.PrimaryColor;
                localDriver.SecondaryColor = eventRegistrationList.SecondaryColor;
                localDriver.GlobalManufacturerID = eventRegistrationList.GlobalManufacturerID;
            }
        }

        LocalDriverResponse localDriverResponse = new LocalDriverResponse
        {
            IsOK = true,
            Error = string.Empty,
            LocalDrivers = localDrivers
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, localDriverResponse);
    }

    /// <summary>
    /// Finds drivers in the requested race class of the selected event whose permanent car number
    /// starts with the given text. It fills car details from the event registration, or from the
    /// car information record when there is no registration.
    /// </summary>
    public static void SendLocalDriverByEventRaceClassPermanentCarNumberResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<LocalDriverByEventRaceClassPermanentCarNumberRequest> args = (ServerRequestEventArgs<LocalDriverByEventRaceClassPermanentCarNumberRequest>)e;
        LocalDriverByEventRaceClassPermanentCarNumberRequest request = args.Request;
        string carNumber = request.PermanentCarNumber.Trim();

        List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(ScoringEngineGlobal.SelectedEvent?.LID ?? 0);
        // Only registrations in the requested class are kept, so both the car information lookup
        // and the later registration match are limited to that class.
        eventRegistrations = eventRegistrations.Where(x => x.RaceClassLID == request.RaceClassLID).ToList();

        List<DriverRaceClassCarInformation> driverRaceCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
        // This is a prefix match: "1" matches "1", "12" and "105". Records with a null number are
        // skipped.
        driverRaceCarInformations = driverRaceCarInformations.Where(x => x.PermanentNumber != null && x.PermanentNumber.StartsWith(carNumber)).ToList();
        List<LocalDriver> localDrivers = ConvertDriversIntoLocalDrivers(ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverRaceCarInformations.Select(x => x.DriverLID).ToList()));
        foreach (LocalDriver localDriver in localDrivers)
        {
            EventRegistration? eventRegistrationList = eventRegistrations.Where(x =>
                x.DriverLID == localDriver.DriverLID &&
                x.RaceClassLID == request.RaceClassLID).FirstOrDefault();
            DriverRaceClassCarInformation? driverRaceCarInformation = driverRaceCarInformations.Where(x =>
                x.DriverLID == localDriver.DriverLID &&
                x.RaceClassLID == request.RaceClassLID).FirstOrDefault();
            if (driverRaceCarInformation != null)
            {
                // When a registration exists for the driver and class, its values win; the car
                // information record is used only when there is no registration.
                localDriver.PermanentNumber = eventRegistrationList == null ? driverRaceCarInformation.PermanentNumber : eventRegistrationList.PermanentNumber;
                localDriver.PrimaryColor = eventRegistrationList == null ? driverRaceCarInformation.PrimaryColor : eventRegistrationList.PrimaryColor;
                localDriver.SecondaryColor = eventRegistrationList == null ? driverRaceCarInformation.SecondaryColor : eventRegistrationList.SecondaryColor;
                localDriver.GlobalManufacturerID = eventRegistrationList == null ? driverRaceCarInformation.GlobalManufacturerID : eventRegistrationList.GlobalManufacturerID;
            }
        }

        LocalDriverResponse localDriverResponse = new LocalDriverResponse
        {
            IsOK = true,
            Error = string.Empty,
            LocalDrivers = localDrivers
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, localDriverResponse);
    }

    /// <summary>
    /// Searches all active drivers by name, with no event or class filter, using the same two-way
    /// split and de-duplication as the race-class name search.
    /// </summary>
    public static void SendLocalDriverByNameResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<LocalDriverByNameRequest> args = (ServerRequestEventArgs<LocalDriverByNameRequest>)e;
        string name = args.Request.DriverName.Trim();
        int nameFirstSpace = name.IndexOf(' ');
        int nameLastSpace = name.LastIndexOf(' ');
        List<Driver> midNameFirstNameResults = new List<Driver>();
        List<Driver> firstNameLastNameResults = new List<Driver>();
        // A name without a space is matched as the start of either the first name or the last
        // name.
        if (nameFirstSpace < 0)
        {
            midNameFirstNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(name, null);
            firstNameLastNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(null, name);
        }
        else
        {
            // Example "Lee Ann": the first query passes ("Lee", "Ann") and the second passes
            // ("Ann", "Lee"), so the name is found whichever order it was typed in.
            string part1 = name.Substring(0, nameFirstSpace);
            string part2 = name.Substring(nameFirstSpace + 1, name.Length - nameFirstSpace - 1);
            midNameFirstNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(part1, part2);

            string part3 = name.Substring(nameLastSpace + 1, name.Length - nameLastSpace - 1);
            string part4 = name.Substring(0, nameLastSpace);
            firstNameLastNameResults = ScoringEngineGlobal.DataManager.GetDriversActiveByStartingFirstNameLastName(part3, part4);
        }

        List<Driver> fullResults = midNameFirstNameResults.Concat(firstNameLastNameResults).ToList();

        List<Driver> distinctFullResults = new List<Driver>();
        if (fullResults.Count > 0)
        {
            // Drivers sharing a first and last name collapse to the first one found. The survivors
            // are then sorted by first name and then last name.
            foreach (string driverFirstLastName in fullResults.Select(x => x.FirstName + "|" + x.LastName).Distinct().ToList())
            {
                string firstNameMatch = driverFirstLastName.Substring(0, driverFirstLastName.IndexOf('|'));
                string lastNameMatch = driverFirstLastName.Substring(driverFirstLastName.IndexOf('|') + 1, driverFirstLastName.Length - driverFirstLastName.IndexOf('|') - 1);
                distinctFullResults.Add(fullResults.Where(x => x.FirstName == firstNameMatch && x.LastName == lastNameMatch).FirstOrDefault());
            }

            distinctFullResults = distinctFullResults.OrderBy(x => x.FirstName).ThenBy(x => x.LastName).ToList();
        }

        LocalDriverResponse localDriverResponse = new LocalDriverResponse
        {
            IsOK = true,
            Error = string.Empty,
            LocalDrivers = ConvertDriversIntoLocalDrivers(distinctFullResults)
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, localDriverResponse);
    }

    /// <summary>
    /// Returns the drivers linked to transponder records that match both the transponder number and
    /// the car ID in the request.
    /// </summary>
    public static void SendLocalDriverByTransponderResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<LocalDriverByTransponderRequest> args = (ServerRequestEventArgs<LocalDriverByTransponderRequest>)e;
        LocalDriverByTransponderRequest request = args.Request;

        List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByTransponderNumberCarID(request.TransponderNumber, request.CarID);
        List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverRaceClassTransponders.Select(x => x.DriverLID).ToList());
        LocalDriverResponse localDriverResponse = new LocalDriverResponse
        {
            IsOK = true,
            Error = string.Empty,
            LocalDrivers = ConvertDriversIntoLocalDrivers(drivers)
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLocalDriverResponse(args.DeviceConnection, localDriverResponse);
    }

    /// <summary>
    /// Triggers an import of online registration changes for the selected event and reports whether
    /// it succeeded.
    /// </summary>
    public static void SendOnlineRegistrationSyncChangesResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        // With no selected event, or an event not linked to online registration, the handler
        // returns without sending any response.
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }

        if (ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID == null)
        {
            return;
        }

        ServerRequestEventArgs<OnlineRegistrationSyncChangesRequest> args = (ServerRequestEventArgs<OnlineRegistrationSyncChangesRequest>)e;
        OnlineRegistrationSyncChangesRequest request = args.Request;

        OnlineRegistrationSyncChangesResponse response = new OnlineRegistrationSyncChangesResponse();
        // Any exception from the import becomes IsOK false, with the full exception text as the
        // error. This means a response is always sent once the checks above pass.
        try
        {
            OnlineRegistrationHelper.ImportUnimportedOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value);

            response.IsOK = true;
            response.Error = string.Empty;
        }
        catch (Exception ex)
        {
            response.IsOK = false;
            response.Error = ex.ToString();
        }
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendOnlineRegistrationSyncChangesResponse(args.DeviceConnection, response);
    }

    /// <summary>
    /// Returns every lap stored for the requested practice session.
    /// </summary>
    public static void SendPracticeLapResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<PracticeLapRequest> args = (ServerRequestEventArgs<PracticeLapRequest>)e;
        PracticeLapRequest request = args.Request;

        List<PracticeLap> practiceLaps = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLID(request.PracticeSessionLID);

        // The count check only skips sorting an empty list; a session with no laps still gets a
        // successful response with no laps.
        if (practiceLaps.Count > 0)
        {
            // Laps are ordered by MicrosecondsUTC ascending, so the oldest lap comes first.
            practiceLaps = practiceLaps.OrderBy(x => x.MicrosecondsUTC).ToList();
        }

        PracticeLapResponse passingSportResponse = new PracticeLapResponse
        {
            IsOK = true,
            Error = string.Empty,
            PracticeLaps = ConvertModelPracticeLapsToServicePracticeLaps(practiceLaps)
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendPracticeLapResponse(args.DeviceConnection, passingSportResponse);
    }
}
