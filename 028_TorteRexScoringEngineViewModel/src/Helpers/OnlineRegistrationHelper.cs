/*
 * Pulls online registration data from the cloud service through ScoringEngineGlobal.CloudWorker
 * and merges it into the local store through ScoringEngineGlobal.DataManager. The small query
 * methods return the response data, or null or an empty list when the call fails. The import
 * methods report each failure with ScoringEngineGlobal.ShowErrorMessage instead. A full import
 * runs four steps in a fixed order: event dates, race classes, contingency programs, then
 * participants with their registrations, transponders and contingency enrollments, and finally
 * queues the entry list. Each step loads its local lists once, matches cloud records by cloud ID
 * or a fallback key, and adds every record it creates to those lists so later records in the same
 * response find it. The rental transponder import works the same way and keeps one in-use rental
 * of a given type for each driver.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.Diagnostics;
using ReportParameter = Microsoft.Reporting.WinForms.ReportParameter;
using TorteRex.TimingEngine;
using Event = TorteRex.ScoringEngine.Model.Event;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// Stateless helper: every method makes one synchronous cloud request and, for imports, writes the
/// result straight through DataManager. Error code 2 always triggers CloudHelper.ReLogin without a
/// retry, so the caller has to run the operation again.
/// </summary>
public static class OnlineRegistrationHelper
{
  #region GetEvent

  /// <summary>
  /// Returns the cloud's event record for the given online registration event, or null when there
  /// is no response or the error code is 1.
  /// </summary>
  public static TorteRex.Cloud.Objects.Methods.RegistrationGetEvent.RegistrationGetEventResponse? GetEvent(long onlineRegistrationEventID)
  {
    // The online registration event ID is the cloud-side ID, not a local LID.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEvent.RegistrationGetEventRequest request = new()
    {
      event_id = onlineRegistrationEventID
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEvent.RegistrationGetEventResponse>? registrationGetEventResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventRequest(request);

    // A null response means no result came back, so there is nothing to return.
    if (registrationGetEventResponse is null)
      return null;

    // The ?. chain makes a missing error object count as no error, so only an explicit code 1
    // gives null here.
    if (registrationGetEventResponse?.error?.code == 1)
      return null;

    // Any other error code, including 2, is not checked in this method, and the data is returned
    // as received. Debug.Assert only runs in debug builds, so a release build may return null
    // here.
    Debug.Assert(registrationGetEventResponse?.data is not null);
    return registrationGetEventResponse.data;
  }

  #endregion

  #region GetAvailableEvents

  /// <summary>
  /// Asks the cloud for events in the given date range with the given day buffer; the filtering
  /// happens on the server. Every failure gives an empty list, so a caller cannot tell a failed
  /// call from a range with no events.
  /// </summary>
  public static List<TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents.RegistrationGetAvailableEventsResponseEvent> GetAvailableEvents(DateTime startDateTime, DateTime endDateTime, int dayBuffer)
  {
    // The three request fields are passed through unchanged; the range is not checked or swapped
    // here when the start is after the end.
    TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents.RegistrationGetAvailableEventsRequest request = new()
    {
      event_start_date = startDateTime,
      event_end_date = endDateTime,
      day_buffer = dayBuffer
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents.RegistrationGetAvailableEventsResponse>? registrationGetAvailableEventsResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetAvailableEventsRequest(request);

    // No response at all is treated the same as an empty result.
    if (registrationGetAvailableEventsResponse is null)
      return [];

    // Error code 1 ends the call with an empty list and shows no message.
    if (registrationGetAvailableEventsResponse?.error?.code == 1)
      return [];

    // Error code 2 refreshes the cloud login and still returns empty, because the request is not
    // sent again here.
    if (registrationGetAvailableEventsResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      return [];
    }

    // Error codes other than 1 and 2 fall through to these data checks, so the result depends on
    // what data came back with them.
    if (registrationGetAvailableEventsResponse.data is null)
      return [];

    // A response that has data but no event list also gives an empty list, never null.
    if (registrationGetAvailableEventsResponse.data.events is null)
      return [];

    // The list object from the response is returned as is, not copied.
    return registrationGetAvailableEventsResponse.data.events;
  }

  #endregion

  #region GetEventClasses

  /// <summary>
  /// Returns the cloud's class list for one online registration event, or an empty list on any
  /// failure, with the same checks as GetAvailableEvents.
  /// </summary>
  public static List<TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses.RegistrationGetEventClassesResponseClass> GetEventClasses(long onlineRegistrationEventID)
  {
    // The request carries only the cloud event ID.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses.RegistrationGetEventClassesRequest request = new()
    {
      event_id = onlineRegistrationEventID
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses.RegistrationGetEventClassesResponse>? registrationGetEventClassesResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventClassesRequest(request);

    // A missing response gives an empty list.
    if (registrationGetEventClassesResponse is null)
      return [];

    // Error code 1 gives an empty list without a message.
    if (registrationGetEventClassesResponse?.error?.code == 1)
      return [];

    // Error code 2 logs in again but does not resend the request.
    if (registrationGetEventClassesResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      return [];
    }

    // A response with no data or no class list also ends with an empty list.
    if (registrationGetEventClassesResponse.data is null)
      return [];

    if (registrationGetEventClassesResponse.data.classes is null)
      return [];

    return registrationGetEventClassesResponse.data.classes;
  }

  #endregion

  #region GetEventContingencyPrograms

  /// <summary>
  /// Returns the cloud's contingency programs for one online registration event, with the same
  /// null, code 1, code 2 and empty-data handling as the other query methods.
  /// </summary>
  public static List<TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms.RegistrationGetEventContingencyProgramsResponseContingencyProgram> GetEventContingencyPrograms(long onlineRegistrationEventID)
  {
    // The request carries only the cloud event ID.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms.RegistrationGetEventContingencyProgramsRequest request = new()
    {
      event_id = onlineRegistrationEventID
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms.RegistrationGetEventContingencyProgramsResponse>? registrationGetEventContingencyProgramsResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventContingencyProgramsRequest(request);

    // A missing response gives an empty list.
    if (registrationGetEventContingencyProgramsResponse is null)
      return [];

    // Error code 1 gives an empty list without a message.
    if (registrationGetEventContingencyProgramsResponse?.error?.code == 1)
      return [];

    // Error code 2 refreshes the login and returns empty; the caller has to ask again.
    if (registrationGetEventContingencyProgramsResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      return [];
    }

    // Missing data or a missing program list gives an empty list rather than null.
    if (registrationGetEventContingencyProgramsResponse.data is null)
      return [];

    if (registrationGetEventContingencyProgramsResponse.data.contingency_programs is null)
      return [];

    return registrationGetEventContingencyProgramsResponse.data.contingency_programs;
  }

  #endregion

  #region ImportAllOnlineRegistrationEventData

  /// <summary>
  /// Fetches every registration of the online event (send_only_unimported is 0) and imports it into
  /// the local event. importEventClassesOnly limits the import to classes that already exist
  /// locally and are already part of the event.
  /// </summary>
  public static void ImportAllOnlineRegistrationEventData(long eventLID, long onlineRegistrationEventID, bool importEventClassesOnly)
  {
    // A send_only_unimported of 0 asks for all registrations; the unimported-only import sets it
    // to 1.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsRequest request = new()
    {
      event_id = onlineRegistrationEventID,
      send_only_unimported = 0
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsResponse>? registrationGetEventRegistrationsResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventRegistrationsRequest(request);

    // Unlike the query methods, the import paths tell the user about every failure they detect.
    if (registrationGetEventRegistrationsResponse is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned from the sync attempt.");

      return;
    }

    // With code 1 the server's own error message is shown.
    if (registrationGetEventRegistrationsResponse?.error?.code == 1)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", registrationGetEventRegistrationsResponse.error.message);

      return;
    }

    // After code 2 the login is refreshed, and the user is asked to start the import again, since
    // nothing was imported.
    if (registrationGetEventRegistrationsResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned due to having to re-login.  Please try again.");

      return;
    }

    // Other error codes are not handled here and go on to the import. A null data object is also
    // accepted there, because ImportEventRegistrations returns at once on null.
    Debug.Assert(registrationGetEventRegistrationsResponse?.data is not null);
    ImportEventRegistrations(eventLID, onlineRegistrationEventID, registrationGetEventRegistrationsResponse.data, importEventClassesOnly);
  }

  #endregion

  #region ImportUnimportedOnlineRegistrationEventData

  /// <summary>
  /// Same flow as ImportAllOnlineRegistrationEventData. The differences are that
  /// send_only_unimported is 1 and the import always runs with importEventClassesOnly false, so
  /// classes and participants that are not yet local are created.
  /// </summary>
  public static void ImportUnimportedOnlineRegistrationEventData(long eventLID, long onlineRegistrationEventID)
  {
    // A send_only_unimported of 1 is the only request difference from the full import.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsRequest request = new()
    {
      event_id = onlineRegistrationEventID,
      send_only_unimported = 1
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsResponse>? registrationGetEventRegistrationsResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventRegistrationsRequest(request);

    // A missing response is reported and nothing is imported.
    if (registrationGetEventRegistrationsResponse is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned from the sync attempt.");

      return;
    }

    // The ?? string.Empty gives the message box an empty string when the server sends no message
    // text.
    if (registrationGetEventRegistrationsResponse?.error?.code == 1)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", registrationGetEventRegistrationsResponse?.error.message ?? string.Empty);

      return;
    }

    // Code 2 refreshes the login, reports the failure and imports nothing.
    if (registrationGetEventRegistrationsResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned due to having to re-login.  Please try again.");

      return;
    }

    // Any other code proceeds; a null data object simply makes the import do nothing.
    Debug.Assert(registrationGetEventRegistrationsResponse?.data is not null);
    // importEventClassesOnly is fixed to false for this import.
    ImportEventRegistrations(eventLID, onlineRegistrationEventID, registrationGetEventRegistrationsResponse.data, false);
  }

  #endregion

  #region ImportJustClassesOnlineRegistrationEventData

  /// <summary>
  /// Fetches the full registration response but imports only its class list. Event dates,
  /// contingency programs and participants are not touched, and the entry list is not queued.
  /// </summary>
  public static void ImportJustClassesOnlineRegistrationEventData(long eventLID, long onlineRegistrationEventID)
  {
    // Requests all registrations, as the full import does, even though only the classes are used.
    TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsRequest request = new()
    {
      event_id = onlineRegistrationEventID,
      send_only_unimported = 0
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsResponse>? registrationGetEventRegistrationsResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventRegistrationsRequest(request);

    // A missing response is reported and nothing is imported.
    if (registrationGetEventRegistrationsResponse is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned from the sync attempt.");

      return;
    }

    // Code 1 shows the server's message.
    if (registrationGetEventRegistrationsResponse?.error?.code == 1)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", registrationGetEventRegistrationsResponse.error.message);

      return;
    }

    // Code 2 refreshes the login and asks the user to retry.
    if (registrationGetEventRegistrationsResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", "No result was returned due to having to re-login.  Please try again.");

      return;
    }

    // Other codes go on to the class import; a null class list is ignored there.
    Debug.Assert(registrationGetEventRegistrationsResponse?.data is not null);
    // Passing false lets classes that are not yet local be created and added to the event. Unlike
    // ImportEventRegistrations, this call has no try/catch around it, so an exception from the
    // class import reaches the caller.
    ImportEventRegistrationsClasses(eventLID, registrationGetEventRegistrationsResponse?.data?.classes, false);
  }

  #endregion

  #region ImportEventDriverRentalTransponders

  /// <summary>
  /// Pulls the rental transponders recorded online for the event and links them to local drivers
  /// and classes for one transponder type. For each driver the newest linked rental of that type
  /// becomes the only one in use, across all of that driver's classes in the event.
  /// </summary>
  public static void ImportEventDriverRentalTransponders(long eventLID, TransponderType transponderType)
  {
    // The request uses the local event's cloud ID, so the event must already be synced; an event
    // with no ID is rejected before any request is made.
    Event? currentEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
    if (currentEvent is null || currentEvent.ID is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Pull Rentals Error", "Event needs to be synced before a pull can be completed.  Please verify the sync and try again.");
      return;
    }

    // The cloud ID is read from the local event rather than passed in as a parameter.
    TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders.RegistrationGetEventDriverRentalTranspondersRequest request = new()
    {
      event_id = currentEvent.ID.Value
    };

    TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders.RegistrationGetEventDriverRentalTranspondersResponse>? registrationGetEventDriverRentalTranspondersResponse = ScoringEngineGlobal.CloudWorker.SendRegistrationGetEventDriverRentalTranspondersRequest(request);

    // Each failure shows a message and makes no local change.
    if (registrationGetEventDriverRentalTranspondersResponse is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Pull Rentals Error", "No result was returned from the sync attempt.");

      return;
    }

    // Code 1 shows the server's message, or an empty string when there is none.
    if (registrationGetEventDriverRentalTranspondersResponse?.error?.code == 1)
    {
      ScoringEngineGlobal.ShowErrorMessage("Pull Rentals Error", registrationGetEventDriverRentalTranspondersResponse?.error.message ?? string.Empty);

      return;
    }

    // Code 2 refreshes the login and asks the user to try again.
    if (registrationGetEventDriverRentalTranspondersResponse?.error?.code == 2)
    {
      CloudHelper.ReLogin();

      ScoringEngineGlobal.ShowErrorMessage("Pull Rentals Error", "No result was returned due to having to re-login.  Please try again.");

      return;
    }

    // A response with no rental list is reported as an error, but an empty list simply changes
    // nothing.
    if (registrationGetEventDriverRentalTranspondersResponse?.data?.rentals is null)
    {
      ScoringEngineGlobal.ShowErrorMessage("Pull Rentals Error", "No rental data was returned.");

      return;
    }

    // Everything is loaded once before the loop. Drivers and classes come only from the event's
    // registrations, so a cloud rental for a driver or class not registered in this event finds no
    // match and is skipped.
    List<TransponderRental> transponderRentalList = ScoringEngineGlobal.DataManager.GetTransponderRentalsByType(transponderType);
    List<EventRegistration> eventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
    List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentalList = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(eventLID);
    List<Driver> driverList = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(eventRegistrationList.Select(x => x.DriverLID).ToList());
    List<RaceClass> raceClassList = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventRegistrationList.Select(x => x.RaceClassLID).ToList());

    foreach (TorteRex.Cloud.Objects.Methods.RegistrationGetEventDriverRentalTransponders.RegistrationGetEventDriverRentalTranspondersResponseRental rental in registrationGetEventDriverRentalTranspondersResponse.data.rentals)
    {
      // Drivers and classes are matched on their cloud IDs, not on local LIDs.
      Driver? driver = driverList.Where(x => x.ID == rental.driver_id).FirstOrDefault();
      if (driver is null)
        continue;

      RaceClass? raceClass = raceClassList.Where(x => x.ID == rental.class_id).FirstOrDefault();
      if (raceClass is null)
        continue;

      // The driver must be registered in this exact class; a driver who is registered only in
      // other classes is skipped for this rental.
      if (eventRegistrationList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault() is null)
      {
        continue;
      }

      // An existing rental is matched by rental number only, within the same driver, class and type.
      EventDriverRaceClassTransponderRental? eventDriverRaceClassTransponderRentalFromDatabase = eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == transponderType && x.Number == rental.rental_transponder_number).FirstOrDefault();
      // When the matching rental is already in use, nothing is changed for it, and the driver's
      // other rentals keep their current state.
      if (eventDriverRaceClassTransponderRentalFromDatabase is not null)
      {
        // A rental already in use is left as it is. Otherwise it becomes the driver's only rental
        // of this type in use. This covers all of the driver's rentals of this type in the event,
        // across every class.
        if (!eventDriverRaceClassTransponderRentalFromDatabase.InUse)
        {
          // The list is built from all classes of the event for this driver and type, and it still
          // contains the matched rental itself.
          List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentalToSaveList = [.. eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.Type == transponderType)];

          // Removing the matched rental keeps the loop below from setting it back to not in use
          // right after it is marked in use.
          eventDriverRaceClassTransponderRentalToSaveList.Remove(eventDriverRaceClassTransponderRentalFromDatabase);

          // Each change is saved one record at a time with its own update call.
          eventDriverRaceClassTransponderRentalFromDatabase.InUse = true;
          ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalFromDatabase);

          foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalToSave in eventDriverRaceClassTransponderRentalToSaveList)
          {
            eventDriverRaceClassTransponderRentalToSave.InUse = false;
            ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalToSave);
          }
        }
      }
      else
      {
        // A rental number from the cloud that is not in the local rental pool of this type is
        // skipped without a message.
        TransponderRental? databaseTransponderRental = transponderRentalList.Where(x => x.Number == rental.rental_transponder_number).FirstOrDefault();
        // The pool lookup takes the first rental with that number, and the type is already fixed
        // by the list this pool was loaded from.
        if (databaseTransponderRental is not null)
        {
          // All of the driver's rentals of this type in the event, in any class, are set to not in
          // use before the new in-use rental is created.
          List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentalToSaveList = [.. eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.Type == transponderType)];

          // Clearing happens before the create, so only the new record stays in use. For example,
          // with rental 12 in use for the driver in one class and a cloud rental 15 in another
          // class, 12 is set to not in use and 15 is created in use.
          foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalToSave in eventDriverRaceClassTransponderRentalToSaveList)
          {
            eventDriverRaceClassTransponderRentalToSave.InUse = false;
            ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalToSave);
          }

          // The color, rental number and transponder number are copied from the pool rental; the
          // record is created with InUse true.
          EventDriverRaceClassTransponderRental createdTransponderRental = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(eventLID, driver.LID, raceClass.LID, transponderType, databaseTransponderRental.Color, databaseTransponderRental.Number, databaseTransponderRental.TransponderNumber, true, false, false, null);

          // Adding the new record to the list lets later rentals in the same response see it. If
          // the response holds two new rentals for one driver, the second clears the first, so the
          // last one wins.
          eventDriverRaceClassTransponderRentalList.Add(createdTransponderRental);
        }
      }
    }
  }

  #endregion

  #region ImportEventRegistrations

  /// <summary>
  /// Import event registrations.
  /// </summary>
  /// <param name="eventLID">Event LID.</param>
  /// <param name="onlineRegistrationEventID">Online registration event ID.</param>
  /// <param name="registrationGetEventRegistrationsResponse">Registration get event registrations response.</param>
  public static void ImportEventRegistrations(long eventLID, long onlineRegistrationEventID, TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsResponse? registrationGetEventRegistrationsResponse, bool importEventClassesOnly)
  {
    // A null response data object is a no-op, so callers can pass response data on without
    // checking it.
    if (registrationGetEventRegistrationsResponse is null)
      return;

    // The first exception stops the remaining steps and is shown in full. Changes already made
    // through DataManager by earlier steps are not undone here.
    try
    {
      // Event dates go first; they do not depend on the other steps.
      ImportEventRegistrationsEventInformation(eventLID, registrationGetEventRegistrationsResponse.event_information);

      // Classes are imported before participants. The participant step reloads race classes and
      // event race class settings from DataManager, so it can find classes created here, and it
      // drops participant classes that have no local class.
      ImportEventRegistrationsClasses(eventLID, registrationGetEventRegistrationsResponse.classes, importEventClassesOnly);

      // Contingency programs are stored under the online registration event ID, not the local
      // event LID.
      ImportEventRegistrationsContingencyPrograms(eventLID, onlineRegistrationEventID, registrationGetEventRegistrationsResponse.contingency_programs);

      // The participant step also needs the event's sync type, which is read from the event
      // record.
      ImportEventRegistrationsParticipants(eventLID, registrationGetEventRegistrationsResponse.participants, importEventClassesOnly);

      // Reached only when every step finished without an exception.
      CloudHelper.QueueEntryList(eventLID);
    }
    catch (Exception exception)
    {
      ScoringEngineGlobal.ShowErrorMessage("Online Registration Sync Error", exception.ToString());
    }
  }

  #endregion

  #region ImportEventRegistrationsEventInformation

  /// <summary>
  /// Import event registrations event information.
  /// </summary>
  /// <param name="eventLID">Event lid.</param>
  /// <param name="registrationGetEventRegistrationsResponseEvent">Registration get event registrations response event.</param>
  private static void ImportEventRegistrationsEventInformation(long eventLID, RegistrationGetEventRegistrationsResponseEvent? registrationGetEventRegistrationsResponseEvent)
  {
    // A missing event block in the response leaves the local event unchanged.
    if (registrationGetEventRegistrationsResponseEvent is null)
      return;

    // An unknown local event LID is skipped without a message.
    Event? eventDataObject = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
    if (eventDataObject is null)
      return;

    // Only the start and end dates come from the cloud; no other event fields are touched.
    eventDataObject.StartDateTime = registrationGetEventRegistrationsResponseEvent.event_start_date;
    eventDataObject.EndDateTime = registrationGetEventRegistrationsResponseEvent.event_end_date;

    ScoringEngineGlobal.DataManager.UpdateEvent(eventDataObject);

    // When the imported event is the selected one, its in-memory dates are set as well, so they
    // match what was just saved.
    if (ScoringEngineGlobal.SelectedEvent is not null && eventLID == ScoringEngineGlobal.SelectedEvent.LID)
    {
      ScoringEngineGlobal.SelectedEvent.StartDateTime = registrationGetEventRegistrationsResponseEvent.event_start_date;
      ScoringEngineGlobal.SelectedEvent.EndDateTime = registrationGetEventRegistrationsResponseEvent.event_end_date;
    }
  }

  #endregion

  #region ImportEventRegistrationsClasses

  /// <summary>
  /// Import event registrations classes.
  /// </summary>
  /// <param name="eventLID">Event lid.</param>
  /// <param name="registrationGetEventRegistrationsResponseClasses">Registration get event registrations response classes.</param>
  private static void ImportEventRegistrationsClasses(long eventLID, List<RegistrationGetEventRegistrationsResponseClass>? registrationGetEventRegistrationsResponseClasses, bool importEventClassesOnly)
  {
    // A null class list is a no-op; an empty list only loads the local lists.
    if (registrationGetEventRegistrationsResponseClasses is null)
      return;

    // Local lists are loaded once and extended as classes are created, so a repeated cloud class
    // ID in the same list updates the class created the first time instead of creating a second
    // one.
    List<RaceClass> raceClassList = ScoringEngineGlobal.DataManager.GetRaceClasses();

    List<RaceClassDefaultSetting> raceClassDefaultSettingList = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettings();

    List<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettingList = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettings();

    List<EventRaceClassSetting> eventRaceClassSettingList = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

    foreach (RegistrationGetEventRegistrationsResponseClass cloudRaceClass in registrationGetEventRegistrationsResponseClasses)
    {
      // Local classes are matched on their cloud ID. When none matches, raceClass?.LID is null, so
      // no event setting is found either.
      RaceClass? raceClass = raceClassList.Where(x => x.ID == cloudRaceClass.id).FirstOrDefault();
      EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettingList.Where(x => x.RaceClassLID == raceClass?.LID).FirstOrDefault();

      // In classes-only mode, a class that is missing locally or not yet in this event is skipped,
      // so this mode updates existing event classes and never creates any.
      if (importEventClassesOnly && (raceClass is null || eventRaceClassSetting is null))
        continue;

      // The account override check, keyed by user name and cloud class ID, can exclude a class
      // from import for this user.
      if (!AccountOverrideHelper.IsClassAllowedForImport(ScoringEngineGlobal.UserName, cloudRaceClass.id))
        continue;

      if (raceClass is null)
      {
        // A cloud color with no value gets a fixed default; otherwise a '#' is put in front of the
        // value sent by the cloud.
        string raceClassColor = cloudRaceClass.color is null ? "#01B2F0" : $"#{cloudRaceClass.color}";

        // The new class keeps the cloud ID and GUID, so the ID match above finds it on the next
        // import.
        raceClass = ScoringEngineGlobal.DataManager.CreateRaceClass(cloudRaceClass.id, cloudRaceClass.guid, true, cloudRaceClass.name, null, raceClassColor, cloudRaceClass.notes, cloudRaceClass.global_race_class_category_id, cloudRaceClass.global_race_class_id, null);

        // Every new class gets a default setting from PlanTypeHelper, which the event setting
        // below is built from.
        RaceClassDefaultSetting raceClassDefaultSetting = PlanTypeHelper.CreateRaceClassDefaultSetting(raceClass.LID);

        // Both new records are added to the in-memory lists so the default-setting lookup below
        // finds them.
        raceClassList.Add(raceClass);
        raceClassDefaultSettingList.Add(raceClassDefaultSetting);
      }
      else
      {
        // For an existing class the category, global class, name, color and notes are overwritten
        // from the cloud; its LID and cloud ID stay the same.
        raceClass.GlobalRaceClassCategoryID = cloudRaceClass.global_race_class_category_id;
        raceClass.GlobalRaceClassID = cloudRaceClass.global_race_class_id;
        raceClass.Name = cloudRaceClass.name;
        raceClass.Color = $"#{cloudRaceClass.color}";
        raceClass.Notes = cloudRaceClass.notes;

        ScoringEngineGlobal.DataManager.UpdateRaceClass(raceClass);
      }

      // A class that is not yet part of this event gets a new event setting, main settings and
      // split settings.
      if (eventRaceClassSetting is null)
      {
        // The default setting is expected to exist: for a class created above it was just added to
        // the list, and otherwise it comes from the list loaded at the start of this method.
        RaceClassDefaultSetting? raceClassDefaultSetting = raceClassDefaultSettingList.Where(x => x.RaceClassLID == raceClass.LID).FirstOrDefault();

        // The split defaults are picked by the default setting's LID and copied to the event
        // below.
        List<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettingForRaceClassList = raceClassDefaultSplitSettingList.Where(x => x.RaceClassDefaultSettingLID == raceClassDefaultSetting!.LID).ToList();

        // These defaults come from PlanTypeHelper and fill the per-round blocks of the new event
        // setting.
        LengthType defaultLengthType = PlanTypeHelper.GetDefaultLengthType();
        long defaultLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();
        long defaultLastChanceQualifierLengthSeconds = PlanTypeHelper.GetDefaultLastChanceQualifierLengthSeconds();
        StartType defaultStartType = PlanTypeHelper.GetDefaultStartType();
        StartType mainRoundStartType = PlanTypeHelper.GetDefaultMainRoundStartType();
        RaceClassSortingType defaultRaceClassResultsSortingType = PlanTypeHelper.GetDefaultRaceClassSortingType();
        SortingType defaultSortingType = PlanTypeHelper.GetDefaultSortingType();
        SortingType defaultLastChanceQualifierSortingType = PlanTypeHelper.GetDefaultLastChanceQualifierSortingType();
        MainType mainType = PlanTypeHelper.GetDefaultMainType();
        long defaultBracketNumberOfDriversPerRace = PlanTypeHelper.GetDefaultBracketNumberOfDriversPerRace();

        // The order number is the current count plus one, which puts the class at the end. With
        // three settings it gets 4, and adding it to the list makes the next new class 5. Timing,
        // flag, start-delay and lane behavior are copied from the class default setting, and each
        // round block repeats the plan defaults with the fixed values shown.
        eventRaceClassSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSetting(eventLID, raceClass.LID, eventRaceClassSettingList.Count + 1, raceClassDefaultSetting!.CountdownAudioType, raceClassDefaultSetting.CountdownTicks, raceClassDefaultSetting.CountdownTickDelaySeconds, raceClassDefaultSetting.IsStartDelayRandom, raceClassDefaultSetting.StartDelayRandomFromSeconds, raceClassDefaultSetting.StartDelayRandomToSeconds, raceClassDefaultSetting.StartDelaySeconds, raceClassDefaultSetting.LapMode, raceClassDefaultSetting.MinimumLapTimeSeconds, raceClassDefaultSetting.MaximumLapTimeSeconds, raceClassDefaultSetting.HeadsUpFirstLapType, raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds, raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated, raceClassDefaultSetting.IsClockPausedUnderCaution, raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag, raceClassDefaultSetting.IsPassingAllowedDuringRedFlag, raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics, raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics, raceClassDefaultSetting.IsCautionLapsAllowedInStatistics, raceClassDefaultSetting.IsBrokenDetectionEnabled, raceClassDefaultSetting.BrokenAfterMultiplier, raceClassDefaultSetting.IsAutoCompleteEnabled, raceClassDefaultSetting.IsAutoIsDidNotStart, raceClassDefaultSetting.IsAutoIsDidNotFinish, defaultStartType, true, true, defaultLengthType, 10L, defaultLengthSeconds, 50L, false, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultSortingType, false, defaultSortingType, defaultStartType, true, true, defaultLengthType, 10L, defaultLengthSeconds, 50L, false, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultSortingType, false, defaultSortingType, defaultStartType, true, false, defaultLengthType, 10L, defaultLengthSeconds, 50L, false, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultSortingType, false, defaultSortingType, defaultStartType, true, false, defaultLengthType, 10L, defaultLengthSeconds, 50L, false, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultSortingType, false, defaultSortingType, defaultStartType, false, false, defaultLengthType, 5L, defaultLastChanceQualifierLengthSeconds, 50L, true, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultLastChanceQualifierSortingType, false, defaultLastChanceQualifierSortingType, mainRoundStartType, true, false, defaultLengthType, false, 5L, false, 2L, true, defaultRaceClassResultsSortingType, false, defaultRaceClassResultsSortingType, defaultSortingType, false, defaultSortingType, mainType, MainLadderFinalSeedingOrder.FastestQualifierWins, 1L, 10L, defaultLengthSeconds, 50L, 0L, BumpUpsType.HalfField, BracketType.Vertical, 4L, defaultBracketNumberOfDriversPerRace, raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced, raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds, raceClassDefaultSetting.StaggeredStartCalloutAudioType, raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds, raceClassDefaultSetting.StaggeredFirstPassingAudioType, raceClassDefaultSetting.SplitEnforcementType, raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot, raceClassDefaultSetting.IsJokerLaneCountedImmediately, raceClassDefaultSetting.JokerLaneMaximumCountsPerLap, raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds, raceClassDefaultSetting.IsInvalidAfterJokerLane, raceClassDefaultSetting.InvalidAfterJokerLaneCount, raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap, raceClassDefaultSetting.PitLaneMinimumTimeSeconds, raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds, raceClassDefaultSetting.IsSpeedTrapMaximumEnabled, raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH, raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled, raceClassDefaultSetting.GPSSpeedDisqualifyKPH);

        // Adding the setting keeps the order numbers in sequence for the remaining classes in this
        // response.
        eventRaceClassSettingList.Add(eventRaceClassSetting);

        // The main settings use the plan's default length as their maximum length.
        long defaultMaximumMainLengthSeconds = PlanTypeHelper.GetDefaultLengthSeconds();

        // Three main settings are created for the new event class: the first is labelled "A" with
        // no number, and the next two have no label and the numbers 1 and 2.
        ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, "A", null, 0, 10, defaultMaximumMainLengthSeconds, 50, 0, BumpUpsType.HalfField);
        ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 1, 0, 10, defaultMaximumMainLengthSeconds, 50, 0, BumpUpsType.HalfField);
        ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(eventRaceClassSetting.LID, 1, null, 2, 0, 10, defaultMaximumMainLengthSeconds, 50, 0, BumpUpsType.HalfField);

        // Each sector split default of the class becomes an event split setting with the same
        // sector number and minimum times.
        foreach (RaceClassDefaultSplitSetting raceClassDefaultSplitSetting in raceClassDefaultSplitSettingForRaceClassList)
        {
          ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(eventRaceClassSetting.LID, raceClassDefaultSplitSetting.SectorNumber, raceClassDefaultSplitSetting.FirstLapMinimumLapToSectorTimeSeconds, raceClassDefaultSplitSetting.MinimumLapToSectorTimeSeconds);
        }
      }
    }
  }

  #endregion

  #region ImportEventRegistrationsContingencyPrograms

  /// <summary>
  /// Import event registrations contingency programs.
  /// </summary>
  /// <param name="eventLID">Event lid.</param>
  /// <param name="registrationGetEventRegistrationsResponseContingencyPrograms">Registration get event registrations response contingency programs.</param>
  private static void ImportEventRegistrationsContingencyPrograms(long eventLID, long onlineRegistrationEventID, List<RegistrationGetEventRegistrationsResponseContingencyPrograms>? registrationGetEventRegistrationsResponseContingencyPrograms)
  {
    // A null program list is a no-op.
    if (registrationGetEventRegistrationsResponseContingencyPrograms is null)
      return;

    // GetEventContingencyPrograms takes no event argument, so a cloud program is matched by cloud
    // ID against every stored program.
    List<EventContingencyProgram> eventContingencyProgramList = ScoringEngineGlobal.DataManager.GetEventContingencyPrograms();

    foreach (RegistrationGetEventRegistrationsResponseContingencyPrograms cloudEventContingencyProgram in registrationGetEventRegistrationsResponseContingencyPrograms)
    {
      EventContingencyProgram? eventContingencyProgram = eventContingencyProgramList.Where(x => x.ID == cloudEventContingencyProgram.id).FirstOrDefault();

      // New programs are stored with the online registration event ID and the cloud program's
      // text, link and payout positions.
      if (eventContingencyProgram is null)
      {
        eventContingencyProgram = ScoringEngineGlobal.DataManager.CreateEventContingencyProgram(cloudEventContingencyProgram.id, onlineRegistrationEventID, cloudEventContingencyProgram.title, cloudEventContingencyProgram.description, cloudEventContingencyProgram.additional_info_url, cloudEventContingencyProgram.payout_positions);

        // Adding to the list lets a repeated program ID in the same response update the record
        // instead of creating a second one.
        eventContingencyProgramList.Add(eventContingencyProgram);
      }
      else
      {
        // For an existing program the title, description, link and payout positions are
        // overwritten, including with null values from the cloud.
        eventContingencyProgram.Title = cloudEventContingencyProgram.title;
        eventContingencyProgram.Description = cloudEventContingencyProgram.description;
        eventContingencyProgram.AdditionalInfoURL = cloudEventContingencyProgram.additional_info_url;
        eventContingencyProgram.PayoutPositions = cloudEventContingencyProgram.payout_positions;

        ScoringEngineGlobal.DataManager.UpdateEventContingencyProgram(eventContingencyProgram);
      }
    }
  }

  #endregion

  #region ImportEventRegistrationsParticipants

  /// <summary>
  /// Import event registrations participants.
  /// </summary>
  /// <param name="eventLID">Event lid.</param>
  /// <param name="registrationGetEventRegistrationsResponseParticipants">Registration get event registrations response participants.</param>
  private static void ImportEventRegistrationsParticipants(long eventLID, List<RegistrationGetEventRegistrationsResponseParticipant>? registrationGetEventRegistrationsResponseParticipants, bool importEventClassesOnly)
  {
    // A null participant list is a no-op.
    if (registrationGetEventRegistrationsResponseParticipants is null)
      return;

    // The event's OnlineRegistrationSyncType decides how the pre-registered and registered flags
    // are set below.
    Event? eventDataObject = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

    // Classes and event settings are reloaded here, so classes created by the class step are
    // found.
    List<EventRaceClassSetting>? eventRaceClassSettingList = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

    List<RaceClass> raceClassList = ScoringEngineGlobal.DataManager.GetRaceClasses();

    List<Driver> driverList = ScoringEngineGlobal.DataManager.GetDrivers();

    List<DriverProfile> driverProfileList = ScoringEngineGlobal.DataManager.GetDriverProfiles();

    List<DriverMembership> driverMembershipList = ScoringEngineGlobal.DataManager.GetDriverMemberships();

    // Only this event's registrations are loaded; registrations of other events are never matched.
    List<EventRegistration> eventRegistrationList = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);

    List<DriverRaceClassCarInformation> driverRaceClassCarInformationList = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformations();

    // Rental pools and driver-owned transponders are kept separately for the two transponder types
    // handled below.
    List<TransponderRental> transponderRentalList = ScoringEngineGlobal.DataManager.GetTransponderRentalsByType(TransponderType.MYLAPSX2Transponder);

    List<TransponderRental> gpsTransponderRentalList = ScoringEngineGlobal.DataManager.GetTransponderRentalsByType(TransponderType.GPS);

    List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentalList = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLID(eventLID);

    List<DriverRaceClassTransponder> driverRaceClassTransponderList = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.MYLAPSX2Transponder);

    List<DriverRaceClassTransponder> gpsDriverRaceClassTransponderList = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByType(TransponderType.GPS);

    List<EventDriverRaceClassContingencyProgram> eventDriverRaceClassContingencyProgramList = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassContingencyProgramsByEventLID(eventLID);

    // Each participant is matched to a driver, then the profile, membership and each active class
    // registration are created or updated in turn.
    foreach (RegistrationGetEventRegistrationsResponseParticipant cloudParticipant in registrationGetEventRegistrationsResponseParticipants)
    {
      // Drivers are matched first on PGID, which holds the cloud participant ID.
      Driver? driver = driverList.Where(x => x.PGID == cloudParticipant.id).FirstOrDefault();

      if (driver is null)
      {
        // The fallback takes a driver not yet linked to any participant whose first and last names
        // match while ignoring letter case, and links it by storing the participant ID. A driver
        // already linked to another participant is never taken this way.
        driver = driverList.Where(x => x.PGID == null && x.FirstName.Equals(cloudParticipant.participant_first_name, StringComparison.InvariantCultureIgnoreCase) && x.LastName.Equals(cloudParticipant.participant_last_name, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

        if (driver is not null)
        {
          driver.PGID = cloudParticipant.id;

          ScoringEngineGlobal.DataManager.UpdateDriver(driver);
        }
      }
      // With no PGID or name match, a new driver is created and linked, with the phonetic name set
      // to first and last name joined by a space.
      if (driver is null)
      {
        driver = ScoringEngineGlobal.DataManager.CreateDriver(cloudParticipant.id, null, cloudParticipant.participant_first_name, cloudParticipant.participant_last_name, string.Empty, $"{cloudParticipant.participant_first_name} {cloudParticipant.participant_last_name}");

        driverList.Add(driver);
      }

      // A participant in the response always makes the matched driver active again.
      if (!driver.IsActive)
      {
        driver.IsActive = true;

        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
      }

      // The comparison here is exact, so a driver matched by name with different letter case takes
      // the cloud spelling and has its phonetic name rebuilt.
      if (driver.FirstName != cloudParticipant.participant_first_name || driver.LastName != cloudParticipant.participant_last_name)
      {
        driver.FirstName = cloudParticipant.participant_first_name;
        driver.LastName = cloudParticipant.participant_last_name;
        driver.PhoneticName = $"{cloudParticipant.participant_first_name} {cloudParticipant.participant_last_name}";

        ScoringEngineGlobal.DataManager.UpdateDriver(driver);
      }

      // One profile per driver; the first found for the driver LID is used.
      DriverProfile? driverProfile = driverProfileList.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

      if (driverProfile is null)
      {
        driverProfile = ScoringEngineGlobal.DataManager.CreateDriverProfile(driver.LID, cloudParticipant.email, cloudParticipant.mobile_phone, cloudParticipant.birthday, ConvertOnlineRegistrationGenderToModelGender(cloudParticipant.gender), cloudParticipant.address_1, cloudParticipant.address_2, cloudParticipant.city, cloudParticipant.state_id, cloudParticipant.zip, cloudParticipant.country_id, cloudParticipant.emergency_contact_name, cloudParticipant.emergency_contact_phone, cloudParticipant.hometown, cloudParticipant.year_started_racing, cloudParticipant.sponsors, cloudParticipant.shout_out);

        driverProfileList.Add(driverProfile);
      }
      else
      {
        // Every profile field is overwritten from the cloud, so a field the cloud sends empty
        // clears the stored value.
        driverProfile.Email = cloudParticipant.email;
        driverProfile.PhoneNumber = cloudParticipant.mobile_phone;
        driverProfile.Birthday = cloudParticipant.birthday;
        // A gender the converter does not know becomes null and clears the stored gender.
        driverProfile.Gender = ConvertOnlineRegistrationGenderToModelGender(cloudParticipant.gender);
        driverProfile.Address1 = cloudParticipant.address_1;
        driverProfile.Address2 = cloudParticipant.address_2;
        driverProfile.City = cloudParticipant.city;
        driverProfile.StateID = cloudParticipant.state_id;
        driverProfile.ZipCode = cloudParticipant.zip;
        driverProfile.CountryID = cloudParticipant.country_id;
        driverProfile.EmergencyContactName = cloudParticipant.emergency_contact_name;
        driverProfile.EmergencyContactPhoneNumber = cloudParticipant.emergency_contact_phone;
        driverProfile.Hometown = cloudParticipant.hometown;
        driverProfile.YearStartedRacing = cloudParticipant.year_started_racing;
        driverProfile.Sponsors = cloudParticipant.sponsors;
        driverProfile.Shoutout = cloudParticipant.shout_out;

        ScoringEngineGlobal.DataManager.UpdateDriverProfile(driverProfile);
      }

      DriverMembership? driverMembership = driverMembershipList.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
      // Only the membership with id 1 is read; it fills the association number and expiration
      // fields. When the participant has none, both are null.
      RegistrationGetEventRegistrationsResponseParticipantMembership? registrationGetEventRegistrationsResponseParticipantMembershipAMA = cloudParticipant.memberships.Where(x => x.id == 1).FirstOrDefault();

      if (driverMembership is null)
      {
        // A new membership gets only those two values from the cloud, the Novice skill level and
        // false for the three flags; every other field is null.
        driverMembership = ScoringEngineGlobal.DataManager.CreateDriverMembership(driver.LID, null, null, null, null, FENNELIXSkillLevel.Novice, false, false, false, null, null, null, registrationGetEventRegistrationsResponseParticipantMembershipAMA?.membership_number, registrationGetEventRegistrationsResponseParticipantMembershipAMA?.membership_expiration_date, null, null, null, null, null, null, null, null, null);

        driverMembershipList.Add(driverMembership);
      }
      else
      {
        // On update only the two association fields change, and a participant without that
        // membership clears them.
        driverMembership.AmericanMotorcyclistAssociationNumber = registrationGetEventRegistrationsResponseParticipantMembershipAMA?.membership_number;
        driverMembership.AmericanMotorcyclistAssociationExpirationDate = registrationGetEventRegistrationsResponseParticipantMembershipAMA?.membership_expiration_date;

        ScoringEngineGlobal.DataManager.UpdateDriverMembership(driverMembership);
      }

      // Each class entry of the participant is handled on its own; an entry that is skipped leaves
      // any local registration for it unchanged.
      foreach (RegistrationGetEventRegistrationsResponseParticipantClass? cloudParticipantClass in cloudParticipant.classes)
      {
        // Inactive entries are skipped entirely, so no car information, registration, transponder
        // or enrollment is written for them.
        if (cloudParticipantClass.is_active == 0)
        {
          continue;
        }

        RaceClass? raceClass = raceClassList.Where(x => x.ID == cloudParticipantClass.id).FirstOrDefault();
        // As in the class import, a class with no local match finds no event setting either.
        EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettingList.Where(x => x.RaceClassLID == raceClass?.LID).FirstOrDefault();

        // In classes-only mode, entries for classes missing locally or not in this event are
        // skipped.
        if (importEventClassesOnly && (raceClass is null || eventRaceClassSetting is null))
          continue;

        // The same account override check as the class import filters entries by user name and
        // cloud class ID.
        if (!AccountOverrideHelper.IsClassAllowedForImport(ScoringEngineGlobal.UserName, cloudParticipantClass.id))
          continue;

        // Car information is kept per driver and class.
        DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformationList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();

        if (driverRaceClassCarInformation is null)
        {
          // New car information starts with fixed primary and secondary colors and takes the
          // number and manufacturer IDs from the cloud.
          driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.CreateDriverRaceClassCarInformation(driver.LID, raceClass.LID, cloudParticipantClass.number, "#000000", "#FFFFFF", cloudParticipantClass.manufacturer_id, cloudParticipantClass.chassis_manufacturer_id);

          driverRaceClassCarInformationList.Add(driverRaceClassCarInformation);
        }
        else
        {
          // On update only the number and manufacturer IDs are overwritten; colors, model name and
          // year are kept.
          driverRaceClassCarInformation.PermanentNumber = cloudParticipantClass.number;
          driverRaceClassCarInformation.GlobalManufacturerID = cloudParticipantClass.manufacturer_id;
          driverRaceClassCarInformation.GlobalChassisManufacturerID = cloudParticipantClass.chassis_manufacturer_id;

          ScoringEngineGlobal.DataManager.UpdateDriverRaceClassCarInformation(driverRaceClassCarInformation);
        }

        // A registration is matched first on its online registration ID, then on the driver and
        // class pair, so a local registration made before the sync is linked rather than
        // duplicated.
        EventRegistration? registration = eventRegistrationList.Where(x => x.OnlineRegistrationID == cloudParticipantClass.registration_id).FirstOrDefault();

        if (registration is null)
        {
          registration = eventRegistrationList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).FirstOrDefault();
        }

        if (registration is null)
        {
          // The pre-registered flag is true only with the check-in sync type and is_active 1.
          // Registered is is_active 1 under the all sync type; under other types it also needs a
          // local registration date. For example, check-in with is_active 1 and no local date
          // gives pre-registered true and registered false. Team name, colors, model name and year
          // come from local data, the rest from the cloud.
          registration = ScoringEngineGlobal.DataManager.CreateEventRegistration(eventLID, raceClass.LID, driver.LID, eventDataObject!.OnlineRegistrationSyncType == OnlineRegistrationSyncType.OnlineRegistrationSyncCheckin ? cloudParticipantClass.is_active == 1 : false, cloudParticipantClass.registration_id, cloudParticipantClass.is_alternate == 1, eventDataObject.OnlineRegistrationSyncType != OnlineRegistrationSyncType.OnlineRegistrationSyncAll ? cloudParticipantClass.local_registration_date != null ? cloudParticipantClass.is_active == 1 : false : cloudParticipantClass.is_active == 1, cloudParticipantClass.online_registration_date, cloudParticipantClass.local_registration_date, cloudParticipantClass.is_late == 1, cloudParticipantClass.is_paid_online == 1, null, null, null, null, false, false, false, cloudParticipantClass.frame_number, null, cloudParticipantClass.additional_info, driver.TeamName, cloudParticipantClass.number, driverRaceClassCarInformation.PrimaryColor, driverRaceClassCarInformation.SecondaryColor, cloudParticipantClass.manufacturer_id, cloudParticipantClass.chassis_manufacturer_id, driverRaceClassCarInformation.ModelName, driverRaceClassCarInformation.ModelYear, cloudParticipant.hometown, cloudParticipant.sponsors);

          // Adding the registration lets a repeated entry in the same response update it instead
          // of creating another.
          eventRegistrationList.Add(registration);
        }
        else
        {
          // The same flag rules as for a new registration are applied on every sync, so flags
          // changed locally are replaced.
          registration.IsPreRegistered = eventDataObject!.OnlineRegistrationSyncType == OnlineRegistrationSyncType.OnlineRegistrationSyncCheckin ? cloudParticipantClass.is_active == 1 : false;
          registration.OnlineRegistrationID = cloudParticipantClass.registration_id;
          registration.IsAlternate = cloudParticipantClass.is_alternate == 1;
          registration.IsRegistered = eventDataObject.OnlineRegistrationSyncType != OnlineRegistrationSyncType.OnlineRegistrationSyncAll ? cloudParticipantClass.local_registration_date != null ? cloudParticipantClass.is_active == 1 : false : cloudParticipantClass.is_active == 1;
          registration.OnlineRegisteredDateTime = cloudParticipantClass.online_registration_date;
          registration.LocalRegisteredDateTime = cloudParticipantClass.local_registration_date;
          registration.IsLate = cloudParticipantClass.is_late == 1;
          registration.IsPaid = cloudParticipantClass.is_paid_online == 1;
          // A blank frame number from the cloud keeps the local one; every other field is
          // overwritten.
          registration.FrameNumber = string.IsNullOrWhiteSpace(cloudParticipantClass.frame_number) ? registration.FrameNumber : cloudParticipantClass.frame_number;
          registration.AdditionalInfo = cloudParticipantClass.additional_info;
          registration.PermanentNumber = cloudParticipantClass.number;
          registration.GlobalManufacturerID = cloudParticipantClass.manufacturer_id;
          registration.GlobalChassisManufacturerID = cloudParticipantClass.chassis_manufacturer_id;
          registration.Hometown = cloudParticipant.hometown;
          registration.Sponsors = cloudParticipant.sponsors;

          ScoringEngineGlobal.DataManager.UpdateEventRegistration(registration);
        }

        // A rental already on the event for this driver and class is looked up by transponder
        // number, then by rental number. If one is found, nothing is changed, including its in-use
        // flag.
        if (cloudParticipantClass.transponder_number != null)
        {
          EventDriverRaceClassTransponderRental? rental = eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.MYLAPSX2Transponder && x.TransponderNumber == cloudParticipantClass.transponder_number).FirstOrDefault();
          if (rental is null)
          {
            rental = eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.MYLAPSX2Transponder && x.Number == cloudParticipantClass.transponder_number).FirstOrDefault();
          }
          // Without an event rental, the rental pool is searched by transponder number and then by
          // rental number; a match becomes a new in-use event rental.
          if (rental is null)
          {
            TransponderRental? databaseTransponderRental = transponderRentalList.Where(x => x.Type == TransponderType.MYLAPSX2Transponder && x.TransponderNumber == cloudParticipantClass.transponder_number).FirstOrDefault();
            if (databaseTransponderRental is null)
            {
              databaseTransponderRental = transponderRentalList.Where(x => x.Type == TransponderType.MYLAPSX2Transponder && x.Number == cloudParticipantClass.transponder_number).FirstOrDefault();
            }
            if (databaseTransponderRental is not null)
            {
              rental = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(eventLID, driver.LID, raceClass.LID, TransponderType.MYLAPSX2Transponder, databaseTransponderRental.Color, databaseTransponderRental.Number, databaseTransponderRental.TransponderNumber, true, false, false);

              // Only rentals of the same class are set to not in use here, unlike the rental pull,
              // which clears them across classes. The new rental is added only after this loop, so
              // the clearing pass leaves it alone.
              foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalToSave in eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.MYLAPSX2Transponder && x.TransponderNumber != cloudParticipantClass.transponder_number).ToList())
              {
                eventDriverRaceClassTransponderRentalToSave.InUse = false;
                ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalToSave);
              }

              eventDriverRaceClassTransponderRentalList.Add(rental);
            }
            else
            {
              // A number not found in the rental pool is treated as the driver's own transponder
              // for this class. It is created as primary when no transponder with that number
              // exists; an existing one is left unchanged.
              DriverRaceClassTransponder? driverRaceClassTransponder = driverRaceClassTransponderList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.MYLAPSX2Transponder && x.TransponderNumber == cloudParticipantClass.transponder_number).FirstOrDefault();
              if (driverRaceClassTransponder is null)
              {
                // The null check above makes Value safe to read here, and a missing car ID is
                // stored as 0.
                driverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.MYLAPSX2Transponder, true, cloudParticipantClass.transponder_number!.Value, cloudParticipantClass.car_id ?? 0);

                // The other transponders of this type that the driver has for the class stop being
                // primary, leaving the new one as the only primary.
                foreach (DriverRaceClassTransponder driverRaceClassTransponderToSave in driverRaceClassTransponderList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.MYLAPSX2Transponder && x.TransponderNumber != cloudParticipantClass.transponder_number).ToList())
                {
                  driverRaceClassTransponderToSave.IsPrimary = false;
                  ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponderToSave);
                }

                // Adding it lets a repeat of the same number for this driver and class find it
                // instead of creating another.
                driverRaceClassTransponderList.Add(driverRaceClassTransponder);
              }
            }
          }
        }

        // GPS transponders follow the same three-way lookup as the X2 transponders above, using
        // the GPS rental pool and GPS driver transponders.
        if (cloudParticipantClass.gps_transponder_number != null)
        {
          EventDriverRaceClassTransponderRental? rental = eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS && x.TransponderNumber == cloudParticipantClass.gps_transponder_number).FirstOrDefault();
          if (rental is null)
          {
            rental = eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS && x.Number == cloudParticipantClass.gps_transponder_number).FirstOrDefault();
          }
          if (rental is null)
          {
            TransponderRental? databaseTransponderRental = gpsTransponderRentalList.Where(x => x.Type == TransponderType.GPS && x.TransponderNumber == cloudParticipantClass.gps_transponder_number).FirstOrDefault();
            if (databaseTransponderRental is null)
            {
              databaseTransponderRental = gpsTransponderRentalList.Where(x => x.Type == TransponderType.GPS && x.Number == cloudParticipantClass.gps_transponder_number).FirstOrDefault();
            }
            if (databaseTransponderRental is not null)
            {
              // The new GPS rental is created in use, and other GPS rentals for the same driver
              // and class are then set to not in use.
              rental = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(eventLID, driver.LID, raceClass.LID, TransponderType.GPS, databaseTransponderRental.Color, databaseTransponderRental.Number, databaseTransponderRental.TransponderNumber, true, false, false);

              foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRentalToSave in eventDriverRaceClassTransponderRentalList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS && x.TransponderNumber != cloudParticipantClass.gps_transponder_number).ToList())
              {
                eventDriverRaceClassTransponderRentalToSave.InUse = false;
                ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRentalToSave);
              }

              eventDriverRaceClassTransponderRentalList.Add(rental);
            }
            else
            {
              DriverRaceClassTransponder? driverRaceClassTransponder = gpsDriverRaceClassTransponderList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS && x.TransponderNumber == cloudParticipantClass.gps_transponder_number).FirstOrDefault();
              if (driverRaceClassTransponder is null)
              {
                // A GPS number not in the pool becomes a primary driver-owned GPS transponder,
                // with a missing car ID stored as 0.
                driverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(driver.LID, raceClass.LID, TransponderType.GPS, true, cloudParticipantClass.gps_transponder_number!.Value, cloudParticipantClass.car_id ?? 0);

                foreach (DriverRaceClassTransponder driverRaceClassTransponderToSave in gpsDriverRaceClassTransponderList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.Type == TransponderType.GPS && x.TransponderNumber != cloudParticipantClass.gps_transponder_number).ToList())
                {
                  driverRaceClassTransponderToSave.IsPrimary = false;
                  ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponderToSave);
                }

                gpsDriverRaceClassTransponderList.Add(driverRaceClassTransponder);
              }
            }
          }
        }

        // Each enrollment ID from the cloud gets a driver-class link when none exists, created
        // with false as its flag.
        foreach (int contingency_enrollment_id in cloudParticipantClass.contingency_enrollments)
        {
          EventDriverRaceClassContingencyProgram? eventDriverRaceClassContingencyProgram = eventDriverRaceClassContingencyProgramList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID && x.EventContingencyProgramID == contingency_enrollment_id).FirstOrDefault();
          if (eventDriverRaceClassContingencyProgram == null)
          {
            eventDriverRaceClassContingencyProgram = ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassContingencyProgram(eventLID, driver.LID, raceClass.LID, contingency_enrollment_id, false);

            eventDriverRaceClassContingencyProgramList.Add(eventDriverRaceClassContingencyProgram);
          }
        }

        // ToList takes a snapshot, so deleting inside the loop does not disturb the query. Links
        // whose program ID is no longer in the cloud's enrollment list are deleted, which makes
        // the local enrollments match the cloud's list for this driver and class.
        foreach (EventDriverRaceClassContingencyProgram eventDriverRaceClassContingencyProgram in eventDriverRaceClassContingencyProgramList.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == raceClass.LID).ToList())
        {
          // The stored program ID is cast to int to compare it with the cloud's integer list.
          if (!cloudParticipantClass.contingency_enrollments.Contains((int)eventDriverRaceClassContingencyProgram.EventContingencyProgramID))
          {
            ScoringEngineGlobal.DataManager.BulkDeleteEventDriverRaceClassContingencyProgram(eventDriverRaceClassContingencyProgram);
          }
        }
      }
    }
  }

#endregion

#region ConvertOnlineRegistrationGenderToModelGender

  /// <summary>
  /// Convert online registration gender to model gender.
  /// </summary>
  /// <returns>The online registration gender to model gender.</returns>
  /// <param name="gender">Gender.</param>
  private static Gender? ConvertOnlineRegistrationGenderToModelGender(string? gender)
  {
    // Only the exact, upper-case codes "M" and "F" map to a gender; any other value, including
    // null, lower case or an empty string, gives null.
    return gender switch
    {
      "M" => Gender.Male,
      "F" => Gender.Female,
      _ => null,
    };
  }

  #endregion
}
