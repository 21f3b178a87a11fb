/*
 * Answers requests that arrive from connected devices about a driver's race-class transponders,
 * about events, and for a final results PDF. Most handlers follow the same path. They check
 * IsServiceHostingConnections, cast the incoming EventArgs to the matching
 * ServerRequestEventArgs<T>, and query ScoringEngineGlobal.DataManager. They then reply through
 * DeviceCenterManager.ServiceModule on the same DeviceConnection the request came from.
 * ScoringEngineGlobal.SelectedEvent and SelectedTrack are shared state that decide whether some
 * handlers reply at all and which data they use. Adding a transponder either records an event
 * rental or creates a driver-owned transponder, and raises the matching ScoringEngineGlobal
 * notification.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ServiceHelper
{
    /// <summary>
    /// Rejects a transponder that is already on the driver's event rentals or own transponders.
    /// Otherwise it assigns the transponder as an event rental when a rental record matches it, or
    /// as a new driver transponder when none does. One response is sent per call: IsOK true on
    /// success, or an error text.
    /// </summary>
    public static void SendDriverRaceClassTransponderAddResponse(EventArgs e)
    {
        // When the service is not hosting connections, the method returns without sending any
        // reply, so the device gets no response.
        if (!IsServiceHostingConnections())
        {
            return;
        }

        // The cast sits outside the try block. A request of another type therefore throws to the
        // caller rather than producing an "An error occurred" reply.
        ServerRequestEventArgs<DriverRaceClassTransponderAddRequest> args = (ServerRequestEventArgs<DriverRaceClassTransponderAddRequest>)e;
        DriverRaceClassTransponderAddRequest request = args.Request;

        try
        {
            // With no selected event the query runs with event LID 0. The lookup is keyed only on
            // driver, class and type, so the Where clause also matches the transponder number. For
            // example, if the driver already has number 1234 of this type rented in the event,
            // adding 1234 again is refused.
            if (ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLIDType(ScoringEngineGlobal.SelectedEvent?.LID ?? 0, request.DriverLID, request.RaceClassLID, request.TransponderType)
                .Where(x => x.Type == request.TransponderType && x.TransponderNumber == request.TransponderNumber).Any())
            {
                DriverRaceClassTransponderAddResponse errorResponse = new()
                {
                    IsOK = false,
                    Error = "Transponder already assigned"
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderAddResponse(args.DeviceConnection, errorResponse);
                return;
            }

            // This list is read before any new record is created. The loop at the demotion step
            // later walks it, so a newly created transponder is never among the records changed
            // there.
            List<ScoringEngine.Model.DriverRaceClassTransponder> transponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(request.DriverLID, request.RaceClassLID, request.TransponderType);

            // The same duplicate check runs against the driver's own transponders, so one number
            // cannot be added twice for the same driver, class and type.
            if (transponders.Where(x => x.Type == request.TransponderType && x.TransponderNumber == request.TransponderNumber).Any())
            {
                DriverRaceClassTransponderAddResponse errorResponse = new()
                {
                    IsOK = false,
                    Error = "Transponder already assigned"
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderAddResponse(args.DeviceConnection, errorResponse);
                return;
            }

            ScoringEngine.Model.TransponderRental? transponderRental = null;
            // Two different rental lookups are tried, and the second only when the first returns
            // null. A match from either one turns the request into a rental assignment rather than
            // a driver-owned transponder.
            transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeNumber(request.TransponderType, request.TransponderNumber);
            if (transponderRental == null)
            {
                transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(request.TransponderType, request.TransponderNumber);
            }

            // Rentals are recorded per event, so a matching rental with no selected event is
            // refused. This check also guarantees SelectedEvent is non-null for the dereferences
            // in the rental branch below.
            if (transponderRental != null && ScoringEngineGlobal.SelectedEvent == null)
            {
                DriverRaceClassTransponderAddResponse errorResponse = new()
                {
                    IsOK = false,
                    Error = "Event must be selected to assign rental"
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderAddResponse(args.DeviceConnection, errorResponse);
                return;
            }

            if (transponderRental != null)
            {
                // Existing rentals for this event, driver, class and type are marked not in use
                // before the new rental is created. This leaves the new one as the only rental in
                // use for that combination.
                TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(
                    ScoringEngineGlobal.SelectedEvent.LID,
                    request.DriverLID,
                    request.RaceClassLID,
                    request.TransponderType);

                // The color, number and transponder number stored come from the rental record
                // found above, not from the request. The created record is passed straight to the
                // rental-added notification.
                ScoringEngineGlobal.OnEventDriverRaceClassTransponderRentalAdded(ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(
                        ScoringEngineGlobal.SelectedEvent.LID,
                        request.DriverLID,
                        request.RaceClassLID,
                        request.TransponderType,
                        transponderRental.Color,
                        transponderRental.Number,
                        transponderRental.TransponderNumber,
                        true,
                        false));
            }
            else
            {
                // The new transponder is created first. The existing ones in transponders are then
                // set non-primary, so only the new record keeps IsPrimary from this call.
                ScoringEngine.Model.DriverRaceClassTransponder newDriverRaceClassTransponder = ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(
                        request.DriverLID,
                        request.RaceClassLID,
                        request.TransponderType,
                        true,
                        request.TransponderNumber);

                // One database context collects every IsPrimary change so they are written
                // together by the single SaveChanges call below.
                using (var dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (ScoringEngine.Model.DriverRaceClassTransponder driverRaceClassTransponder in transponders)
                    {
                        driverRaceClassTransponder.IsPrimary = false;
                        ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder, dbContext);
                    }

                    dbContext.SaveChanges();
                }

                // The added notification is raised only after the demotions are saved.
                ScoringEngineGlobal.OnDriverRaceClassTransponderAdded(newDriverRaceClassTransponder);
            }

            // The success reply carries no data beyond IsOK; the device must request the
            // transponder list again to see the change.
            DriverRaceClassTransponderAddResponse response = new()
            {
                IsOK = true,
                Error = string.Empty,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderAddResponse(args.DeviceConnection, response);
        }
        catch (Exception ex)
        {
            // Any exception in the lookups, creation or saving is answered with a generic error.
            // Only ex.Message is logged, so the stack trace is not kept.
            DriverRaceClassTransponderAddResponse errorResponse = new()
            {
                IsOK = false,
                Error = "An error occurred"
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderAddResponse(args.DeviceConnection, errorResponse);

            Logger.LogAndSend("SendDriverRaceClassTransponderAddResponse", ex.Message);
        }
    }

    /// <summary>
    /// Returns all transponders for the requested driver and race class. Race-class details are
    /// loaded once for the distinct class LIDs and joined in by the conversion helper.
    /// </summary>
    public static void SendDriverRaceClassTranspondersByEventResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<DriverRaceClassTranspondersByEventRequest> args = (ServerRequestEventArgs<DriverRaceClassTranspondersByEventRequest>)e;
        DriverRaceClassTranspondersByEventRequest request = args.Request;

        List<DriverRaceClassTransponder> driverRaceClassTransponders = new();

        List<ScoringEngine.Model.DriverRaceClassTransponder> driverRaceClassTranspondersForModel
            = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(request.DriverLID, request.RaceClassLID);

        // Distinct keeps the class lookup from receiving the same LID more than once when the
        // driver has several transponders in one class.
        List<ScoringEngine.Model.RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(
            driverRaceClassTranspondersForModel.Select(x => x.RaceClassLID).Distinct().ToList());

        driverRaceClassTransponders = ConvertModelDriverRaceClassTranspondersToServiceDriverRaceClassTransponders(driverRaceClassTranspondersForModel, raceClasses);

        DriverRaceClassTransponderResponse response = new()
        {
            IsOK = true,
            Error = string.Empty,
            DriverRaceClassTransponders = driverRaceClassTransponders
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderResponse(args.DeviceConnection, response);
    }

    /// <summary>
    /// Builds a driver's transponder list in one of two ways. It can be limited to classes the
    /// driver is registered in for the selected event, or cover every active race class.
    /// </summary>
    public static void SendDriverRaceClassTransponderResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        ServerRequestEventArgs<DriverRaceClassTransponderRequest> args = (ServerRequestEventArgs<DriverRaceClassTransponderRequest>)e;
        DriverRaceClassTransponderRequest request = args.Request;

        List<DriverRaceClassTransponder> driverRaceClassTransponders = new();

        // When IsForCurrentEventOnly is set but there is no selected event, or the driver has no
        // registrations in it, the reply is still IsOK true with an empty list.
        if (request.IsForCurrentEventOnly)
        {
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                List<ScoringEngine.Model.EventRegistration> eventRegistrations =
                    ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventLIDDriverLID(ScoringEngineGlobal.SelectedEvent.LID, request.DriverLID);
                if (eventRegistrations.Count > 0)
                {
                    // Race classes come from the registrations, so only classes the driver entered
                    // for this event are looked up.
                    List<ScoringEngine.Model.RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(eventRegistrations.Select(x => x.RaceClassLID).ToList());

                    // Transponders are fetched by registration LID, so records not tied to one of
                    // these registrations are left out.
                    List<ScoringEngine.Model.DriverRaceClassTransponder> driverRaceClassTranspondersForModel
                         = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());

                    foreach (ScoringEngine.Model.DriverRaceClassTransponder driverRaceClassTransponderForModel in driverRaceClassTranspondersForModel)
                    {
                        // A transponder whose race class was not loaded is skipped rather than
                        // sent with blank class fields.
                        ScoringEngine.Model.RaceClass? raceClass = raceClasses.Where(x => x.LID == driverRaceClassTransponderForModel.RaceClassLID).FirstOrDefault();
                        if (raceClass != null)
                        {
                            DriverRaceClassTransponder driverRaceClassTransponder = new()
                            {
                                RaceClassLID = raceClass.LID,
                                RaceClassColor = raceClass.Color,
                                RaceClassName = raceClass.Name,
                                TransponderType = driverRaceClassTransponderForModel.Type,
                                IsPrimary = driverRaceClassTransponderForModel.IsPrimary,
                                TransponderNumber = driverRaceClassTransponderForModel.TransponderNumber,
                                CarID = driverRaceClassTransponderForModel.CarID
                            };

                            driverRaceClassTransponders.Add(driverRaceClassTransponder);
                        }
                    }
                }
            }
        }
        else
        {
            // Only active race classes are loaded. A driver transponder in an inactive class finds
            // no match below and is left out of the reply.
            List<ScoringEngine.Model.RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();
            foreach (ScoringEngine.Model.DriverRaceClassTransponder driverRaceClassTransponderForModel in ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLID(request.DriverLID))
            {
                ScoringEngine.Model.RaceClass? raceClass = raceClasses.Where(x => x.LID == driverRaceClassTransponderForModel.RaceClassLID).FirstOrDefault();
                if (raceClass != null)
                {
                    DriverRaceClassTransponder driverRaceClassTransponder = new()
                    {
                        RaceClassLID = raceClass.LID,
                        RaceClassColor = raceClass.Color,
                        RaceClassName = raceClass.Name,
                        TransponderType = driverRaceClassTransponderForModel.Type,
                        IsPrimary = driverRaceClassTransponderForModel.IsPrimary,
                        TransponderNumber = driverRaceClassTransponderForModel.TransponderNumber,
                        CarID = driverRaceClassTransponderForModel.CarID
                    };

                    driverRaceClassTransponders.Add(driverRaceClassTransponder);
                }
            }
        }
        DriverRaceClassTransponderResponse response = new()
        {
            IsOK = true,
            Error = string.Empty,
            DriverRaceClassTransponders = driverRaceClassTransponders
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendDriverRaceClassTransponderResponse(args.DeviceConnection, response);
    }

    /// <summary>
    /// Lists the selected track's active events for the last 14 days up to now. The request's
    /// contents are not used, and no reply is sent when no track is selected.
    /// </summary>
    public static void SendEventResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        if (ScoringEngineGlobal.SelectedTrack == null)
        {
            return;
        }

        ServerRequestEventArgs<EventRequest> args = (ServerRequestEventArgs<EventRequest>)e;
        _ = args.Request;

        // The null argument leaves the name filter open. The window runs from exactly 14 days
        // before the current local time to the current local time.
        List<Event> events = ConvertModelEventsToServiceEvents(
            ScoringEngineGlobal.DataManager.GetEventsActiveByTrackLIDNameDuringDate(
                ScoringEngineGlobal.SelectedTrack.LID,
                null,
                DateTime.Now.AddDays(-14),
                DateTime.Now));

        EventResponse response = new()
        {
            IsOK = true,
            Error = string.Empty,
            Events = events
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendEventResponse(args.DeviceConnection, response);
    }

    /// <summary>
    /// Lists events a driver is registered in between the request's from and to times. A selected
    /// track is required before replying, although the query itself does not filter by track.
    /// </summary>
    public static void SendEventByDriverResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        if (ScoringEngineGlobal.SelectedTrack == null)
        {
            return;
        }

        ServerRequestEventArgs<EventByDriverRequest> args = (ServerRequestEventArgs<EventByDriverRequest>)e;
        EventByDriverRequest request = args.Request;

        List<Event> events = ConvertModelEventsToServiceEvents(
            ScoringEngineGlobal.DataManager.GetEventsActiveByEventRegistrationDriverLIDDuringDate(
                request.DriverLID,
                request.FromDateTime,
                request.ToDateTime));

        EventByDriverResponse response = new()
        {
            IsOK = true,
            Error = string.Empty,
            Events = events
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendEventByDriverResponse(args.DeviceConnection, response);
    }

    public static void SendFalseStartRaceResponse(EventArgs e)
    {
    }

    /// <summary>
    /// Builds the final results report for the requested event, filtered by points, as a PDF. It
    /// sends it back, and on any failure only logs the error without replying.
    /// </summary>
    public static void SendFinalResultsReportPDFResponse(EventArgs e)
    {
        // The try block covers the hosting check and the cast as well, so a wrong request type is
        // logged here instead of thrown.
        try
        {
            if (!IsServiceHostingConnections())
            {
                return;
            }

            ServerRequestEventArgs<FinalResultsReportPDFRequest> args = (ServerRequestEventArgs<FinalResultsReportPDFRequest>)e;
            FinalResultsReportPDFRequest finalResultsReportPDFRequest = args.Request;

            byte[]? reportPDF = null;
            // Dispatcher.Invoke runs the report build synchronously on the application's UI
            // thread. This means reportPDF is already set by the time the null check below runs.
            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                TorteRex.Reporting.Objects.ReportData.ReportData reportData =
                    ReportHelper.GetFinalResultsReportData(
                        finalResultsReportPDFRequest.EventLID,
                        TorteRex.Reporting.Objects.Enums.FinalResultsFilterType.Points,
                        ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);

                // Page size follows the primary printer's configured size, converted to the
                // reporting library's type.
                reportPDF = TorteRex.Reporting.Rdlc.RdlcReportingManager.GeneratePDFReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize));
            });

            // A null PDF ends the call silently, so the device gets no response in that case.
            if (reportPDF == null)
            {
                return;
            }

            ReportPDFResponse response = new() { ReportPDF = reportPDF };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendReportPDFResponse(args.DeviceConnection, response);
        }
        catch (Exception ex)
        {
            Logger.LogAndSend("SendFinalResultsReportPDFResponse Error", ex.ToString());
        }
    }

    public static void SendFinishRaceResponse(EventArgs e)
    {
    }

    /// <summary>
    /// Lists active events in the request's date range. It covers all drivers when DriverLID is
    /// null, or only events the given driver is registered in otherwise.
    /// </summary>
    public static void SendEventByDateRangeDriverResponse(EventArgs e)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }

        // A selected track is required before replying, although neither query below filters by
        // track.
        if (ScoringEngineGlobal.SelectedTrack == null)
        {
            return;
        }

        ServerRequestEventArgs<EventByDateRangeDriverRequest> args = (ServerRequestEventArgs<EventByDateRangeDriverRequest>)e;
        EventByDateRangeDriverRequest request = args.Request;

        List<ScoringEngine.Model.Event> events = new();

        // A null DriverLID switches to the unfiltered query. The else branch can therefore read
        // DriverLID.Value without a null check.
        if (request.DriverLID == null)
        {
            events = ScoringEngineGlobal.DataManager.GetEventsActiveDuringDate(
                request.FromDateTime,
                request.ToDateTime);
        }
        else
        {
            events = ScoringEngineGlobal.DataManager.GetEventsActiveByEventRegistrationDriverLIDDuringDate(
                request.DriverLID.Value,
                request.FromDateTime,
                request.ToDateTime);
        }

        List<Event> responseEvents = ConvertModelEventsToServiceEvents(events);

        EventByDateRangeDriverResponse response = new()
        {
            IsOK = true,
            Error = string.Empty,
            Events = responseEvents
        };
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendEventByDateRangeDriverResponse(args.DeviceConnection, response);
    }
}
