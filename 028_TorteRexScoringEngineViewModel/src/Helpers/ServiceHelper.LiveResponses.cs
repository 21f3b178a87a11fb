/*
 * Answers requests from connected devices to the live service. Each method first checks that the
 * service is hosting connections, then casts the incoming EventArgs to the typed
 * ServerRequestEventArgs for its request. It builds a response and sends it back on the same
 * device connection through the DeviceCenterManager's service module. The transponder-rental and
 * leaderboard-PDF handlers read data through the DataManager. The live handlers mostly copy values
 * and view-model collections passed in by the caller, through converter methods of this partial
 * class. The service module is reached with null-conditional calls, so when it is null no reply is
 * sent and no error is raised.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.TimingEngine.Enums;
using MathNet.Spatial.Euclidean;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Media3D;
using TorteRex.ScoringEngine.Model;
using Event = TorteRex.ScoringEngine.Model.Event;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        /// <summary>
        /// Attaches a rental transponder to a driver in a race class. It rejects the request if a
        /// rental with the same type and number already exists for that event, driver and class. It
        /// also rejects it if no rental record matches the type and number. Otherwise it marks the
        /// existing rentals for that combination as not in use, creates the new rental as in use,
        /// raises the added notification and replies OK. Each outcome, including an exception,
        /// sends exactly one response.
        /// </summary>
        public static void SendEventDriverRaceClassTransponderRentalAddResponse(EventArgs e)
        {
            // When the service is not hosting, the method returns before reading the request, so
            // the device gets no reply at all.
            if (!IsServiceHostingConnections()) return;

            // This cast is outside the try block, so an EventArgs of another type throws out of
            // this method and no error response is sent.
            var args =
                (ServerRequestEventArgs<EventDriverRaceClassTransponderRentalAddRequest>)e;
            var driverRaceClassTransponderAddRequest = args.Request;
            try
            {
                // The query is already narrowed by event, driver, class and type; the Where also
                // requires a matching Number. For example, if type A number 12 is already stored
                // for this driver and class, the result is true and the request is refused.
                var existingEventDriverRaceClassTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLIDType(
                        driverRaceClassTransponderAddRequest.EventLID, driverRaceClassTransponderAddRequest.DriverLID, driverRaceClassTransponderAddRequest.RaceClassLID, driverRaceClassTransponderAddRequest.TransponderType)
                    .Where(x => x.Type == driverRaceClassTransponderAddRequest.TransponderType &&
                                x.Number == driverRaceClassTransponderAddRequest.Number).Any();
                // A duplicate ends the request here, before anything is deactivated or created.
                if (existingEventDriverRaceClassTransponderRental)
                {
                    var response = new EventDriverRaceClassTransponderRentalAddResponse
                    {
                        IsOK = false, Error = $"Transponder already assigned"
                    };
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule
                        ?.SendEventDriverRaceClassTransponderRentalAddResponse(args.DeviceConnection, response);
                    return;
                }

                // The rental pool entry supplies the Color and TransponderNumber copied onto the
                // new assignment; only the type and number come from the request.
                var transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeNumber(
                    driverRaceClassTransponderAddRequest.TransponderType, driverRaceClassTransponderAddRequest.Number);
                if (transponderRental == null)
                {
                    var response = new EventDriverRaceClassTransponderRentalAddResponse
                    {
                        IsOK = false, Error = $"Rental not found"
                    };
                    ScoringEngineGlobal.DeviceCenterManager.ServiceModule
                        ?.SendEventDriverRaceClassTransponderRentalAddResponse(args.DeviceConnection, response);
                    return;
                }

                // The duplicate check above uses the request's EventLID, while this step and the
                // create step use the currently selected event's LID. This call runs before the
                // create, so the rental created next does not exist yet when the others are set to
                // not in use.
                TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(
                    ScoringEngineGlobal.SelectedEvent.LID,
                    driverRaceClassTransponderAddRequest.DriverLID,
                    driverRaceClassTransponderAddRequest.RaceClassLID,
                    driverRaceClassTransponderAddRequest.TransponderType);

                // The final true argument creates the new assignment as in use, leaving it as the
                // active rental for this driver, class and type.
                var newEventDriverRaceClassTransponderRental =
                    ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(
                        ScoringEngineGlobal.SelectedEvent.LID,
                        driverRaceClassTransponderAddRequest.DriverLID,
                        driverRaceClassTransponderAddRequest.RaceClassLID,
                        driverRaceClassTransponderAddRequest.TransponderType,
                        transponderRental.Color, transponderRental.Number,
                        transponderRental.TransponderNumber, true);
                // Listeners are told about the new rental before the device receives its OK reply.
                ScoringEngineGlobal.OnEventDriverRaceClassTransponderRentalAdded(
                    newEventDriverRaceClassTransponderRental);

                var driverRaceClassTransponderAddResponse = new EventDriverRaceClassTransponderRentalAddResponse
                {
                    IsOK = true, Error = string.Empty
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule
                    ?.SendEventDriverRaceClassTransponderRentalAddResponse(args.DeviceConnection,
                        driverRaceClassTransponderAddResponse);
            }
            catch (Exception e2)
            {
                // Any exception in the steps above produces a generic error reply to the device.
                // The log records only the exception message, not the stack trace.
                var response = new EventDriverRaceClassTransponderRentalAddResponse
                {
                    IsOK = false, Error = $"An error occurred"
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule
                    ?.SendEventDriverRaceClassTransponderRentalAddResponse(args.DeviceConnection, response);
                Logger.LogAndSend("SendEventDriverRaceClassTransponderRentalAddResponse", e2.Message,
                    "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Replies with every transponder rental of a driver in a race class for the requested
        /// event. Unlike the add handler, it has no try block, so a data or conversion exception
        /// propagates to the caller without a reply. An empty result still produces an OK response
        /// with an empty list.
        /// </summary>
        public static void EventDriverRaceClassTransponderRentalsResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<EventDriverRaceClassTransponderRentalsRequest>)e;
            var driverRaceClassTransponderAddRequest = args.Request;
            // This empty list is replaced by the converter's result below; it only fixes the
            // service-side element type.
            var eventDriverRaceClassTransponderRentals = new List<TorteRex.DeviceCenter.Objects.Methods.EventDriverRaceClassTransponderRental>();
            var modelEventDriverRaceClassTransponderRentals =
                ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLID(
                    driverRaceClassTransponderAddRequest.EventLID,
                    driverRaceClassTransponderAddRequest.DriverLID,
                    driverRaceClassTransponderAddRequest.RaceClassLID);
            // Race classes are fetched once per distinct class LID found in the rentals, so the
            // converter can attach class details. For example, three rentals all in class 7 cause
            // a lookup of the list [7].
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(
                modelEventDriverRaceClassTransponderRentals.Select(x => x.RaceClassLID).Distinct().ToList());

            eventDriverRaceClassTransponderRentals =
                ConvertModelEventDriverRaceClassTransponderRentalsToServiceEventDriverRaceClassTransponderRentals(
                    modelEventDriverRaceClassTransponderRentals, raceClasses);
            var driverRaceClassTransponderAddResponse = new EventDriverRaceClassTransponderRentalsResponse
            {
                IsOK = true, Error = string.Empty, EventDriverRaceClassTransponderRentals = eventDriverRaceClassTransponderRentals
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendEventDriverRaceClassTransponderRentalsResponse(
                args.DeviceConnection, driverRaceClassTransponderAddResponse);
        }

        /// <summary>
        /// Builds the qualifying leaderboard as a PDF and sends its bytes. Unlike the other
        /// handlers, the hosting check and the cast are inside the try block, so failures at any
        /// step are only logged. No error response goes back to the device.
        /// </summary>
        public static void SendLeaderboardReportPDFResponse(EventArgs e)
        {
            try
            {
                if (!IsServiceHostingConnections()) return;

                var args =
                    (ServerRequestEventArgs<LeaderboardReportPDFRequest>)e;
                var leaderboardReportPDFRequest = args.Request;
                var eventModel = ScoringEngineGlobal.DataManager.GetEvent(leaderboardReportPDFRequest.EventLID);
                // Only active rounds are counted, so rounds not returned by this query do not
                // raise the qualifying count.
                var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(leaderboardReportPDFRequest.EventLID);
                var actualTotalNumberOfQualifyingRounds = rounds.Where(x => x.Type == RoundType.Qualifying).Count();
                // The best-rounds count passed to the report can't exceed the qualifying rounds
                // actually present. For example, an event set to best 4 with only 3 qualifying
                // rounds uses 3; with 5 rounds it uses 4.
                var bestNumberOfRoundsCount = Math.Min(actualTotalNumberOfQualifyingRounds, eventModel.BestNumberOfQualifyingRounds);
                byte[]? reportPDF = null;
                // Dispatcher.Invoke runs the report building synchronously on the application's
                // dispatcher thread and blocks until it finishes. That is why reportPDF, assigned
                // inside the lambda, can be read right after this call.
                ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                {
                    var reportData = ReportHelper.GetLeaderboardReportData(
                        leaderboardReportPDFRequest.EventLID, null,
                        bestNumberOfRoundsCount, actualTotalNumberOfQualifyingRounds, RoundType.Qualifying,
                        ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations);
                    reportPDF = RdlcReportingManager.GeneratePDFReport(reportData,
                        ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal
                            .PrimaryPrinterPageSize));
                });

                // When no PDF bytes were produced, the method returns silently and the device
                // receives nothing.
                if (reportPDF == null)
                    return;

                var response = new ReportPDFResponse
                {
                    ReportPDF = reportPDF
                };

                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendReportPDFResponse(args.DeviceConnection,
                    response);
            }
            catch (Exception e2)
            {
                // The full exception text, including the stack trace, is logged here.
                Logger.LogAndSend("SendLeaderboardReportPDFResponse Error", e2.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Sends the estimated-position board. The sort text, final-position visibility and race
        /// class color and name are copied onto the response unchanged. The practice and qualifying
        /// visibility flags and the view-model collection, which may be null, go only to the
        /// converter that builds LiveEstimatedPositions. IsDelta is taken from the caller, so the
        /// same method serves both full and delta updates.
        /// </summary>
        public static void SendLiveEstimatedPositionResponse(EventArgs e, bool isDelta, string estimatedPositionSortText,
            bool isEstimatedFinalPositionVisible, string estimatedPositionRaceClassColor,
            string estimatedPositionRaceClassName, bool isPracticeBestResultVisible, bool isPracticeBestTop2ConsecutiveVisible,
            bool isPracticeBestTop3ConsecutiveVisible, bool isPracticeBestTop5AverageVisible, bool isPracticeBestFastestLapVisible,
            bool isQualifyingBestResultVisible, bool isQualifyingCurrentRoundResultVisible,
            ObservableCollection<EventEstimatedPositionViewModel>? estimatedPositionViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveEstimatedPositionRequest>)e;
            LiveEstimatedPositionResponse response = new LiveEstimatedPositionResponse()
            {
                IsOK = true,
                Error = string.Empty,
                IsDelta = isDelta,
                EstimatedPositionSortText = estimatedPositionSortText,
                IsEstimatedFinalPositionVisible = isEstimatedFinalPositionVisible,
                EstimatedPositionRaceClassColor = estimatedPositionRaceClassColor,
                EstimatedPositionRaceClassName = estimatedPositionRaceClassName,
                LiveEstimatedPositions = ConvertEventEstimatedPositionViewModelsToLiveEstimatedPositions(isPracticeBestResultVisible, isPracticeBestTop2ConsecutiveVisible, isPracticeBestTop3ConsecutiveVisible, isPracticeBestTop5AverageVisible, isPracticeBestFastestLapVisible, isQualifyingBestResultVisible, isQualifyingCurrentRoundResultVisible, estimatedPositionViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveEstimatedPositionResponse(
                args.DeviceConnection, response);
        }

        /// <summary>
        /// Reports the current live state and the selected event. When no event is selected,
        /// EventName becomes an empty string and Event is null rather than a converted event.
        /// </summary>
        public static void SendLiveEventStateResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveStateRequest>)e;
            LiveStateResponse response = new LiveStateResponse()
            {
                IsOK = true, Error = string.Empty, LiveState = GetLiveState(),
                EventName = ScoringEngineGlobal.SelectedEvent == null ? string.Empty : ScoringEngineGlobal.SelectedEvent.Name,
                Event = ScoringEngineGlobal.SelectedEvent == null ? null : ConvertModelEventToServiceEvent(ScoringEngineGlobal.SelectedEvent)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveStateResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends the GPS course and timeline for live timing; the overload below takes the replay
        /// view models instead. Both answer the same LiveGPSMapRequest, and an overload of the same
        /// converter name builds the map for each pair of collection types.
        /// </summary>
        public static void SendLiveGPSMapResponse(EventArgs e, ObservableCollection<GPSCourseViewModel>? gpsCourseViewModels, ObservableCollection<GPSTimelineViewModel>? gpsTimelineViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveGPSMapRequest>)e;
            LiveGPSMapResponse response = new LiveGPSMapResponse()
            {
                LiveGPSMap = ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(gpsCourseViewModels, gpsTimelineViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveGPSMapResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Replay counterpart of the live GPS map response; the collections may be null and are
        /// handed to the converter as they are.
        /// </summary>
        public static void SendLiveGPSMapResponse(EventArgs e, ObservableCollection<ReplayGPSCourseViewModel>? replayGPSCourseViewModels, ObservableCollection<ReplayGPSTimelineViewModel>? replayGPSTimelineViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveGPSMapRequest>)e;
            LiveGPSMapResponse response = new LiveGPSMapResponse()
            {
                LiveGPSMap = ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(replayGPSCourseViewModels, replayGPSTimelineViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveGPSMapResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends live GPS vehicle positions built from live vehicle view models. Unlike most
        /// handlers here, the response sets neither IsOK nor Error.
        /// </summary>
        public static void SendLiveGPSDriverResponse(EventArgs e, ObservableCollection<GPSVehicleViewModel>? gpsDriverViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveGPSDriverRequest>)e;
            LiveGPSDriverResponse response = new LiveGPSDriverResponse()
            {
                LiveGPSDrivers = ConvertGPSVehicleViewModelsToLiveGPSDrivers(gpsDriverViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveGPSDriverResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Replay counterpart of the GPS driver response, selected by the replay vehicle view-model
        /// collection type.
        /// </summary>
        public static void SendLiveGPSDriverResponse(EventArgs e,
            ObservableCollection<ReplayGPSVehicleViewModel>? replayGPSDriverViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveGPSDriverRequest>)e;
            LiveGPSDriverResponse response = new LiveGPSDriverResponse()
            {
                LiveGPSDrivers = ConvertGPSVehicleViewModelsToLiveGPSDrivers(replayGPSDriverViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveGPSDriverResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends the practice-session list with IsDelta fixed to false, so each reply is marked as
        /// a full list, not a change set.
        /// </summary>
        public static void SendLivePracticeSessionResponse(EventArgs e,
            ObservableCollection<PracticeSessionLiveViewModel>? practiceSessionLiveViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LivePracticeSessionRequest>)e;
            LivePracticeSessionResponse response = new LivePracticeSessionResponse()
            {
                IsOK = true, Error = string.Empty, IsDelta = false,
                LivePracticeSessions = ConvertPracticeSessionViewModelsToLivePracticeSessions(practiceSessionLiveViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLivePracticeSessionResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Replies with only IsOK and an empty Error. It carries no practice state fields and reads
        /// nothing from the request.
        /// </summary>
        public static void SendLivePracticeStateResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LivePracticeStateRequest>)e;
            LivePracticeStateResponse response =
                new LivePracticeStateResponse() { IsOK = true, Error = string.Empty };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLivePracticeStateResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends the practice clock. The practice mode is mapped to the service's time-sync state
        /// by a converter, while the running flag and the remaining TimeSpan are copied as given.
        /// </summary>
        public static void SendLivePracticeTimeSyncResponse(EventArgs e, bool isTimerRunning,
            PracticeMode practiceMode,
            TimeSpan secondsRemaining)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LivePracticeTimeSyncRequest>)e;
            LivePracticeTimeSyncResponse response = new LivePracticeTimeSyncResponse()
            {
                IsOK = true, Error = string.Empty, IsTimerRunning = isTimerRunning,
                PracticeTimeSyncState = ConvertPracticeModeToLivePracticeTimeSyncState(practiceMode),
                SecondsRemaining = secondsRemaining
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLivePracticeTimeSyncResponse(
                args.DeviceConnection, response);
        }

        /// <summary>
        /// Sends race entries, with the caller deciding through isDelta whether the list is a full
        /// set or a change set. The collection is declared non-nullable here, unlike the other live
        /// handlers.
        /// </summary>
        public static void SendLiveRaceEntryResponse(EventArgs e, bool isDelta,
            ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveRaceEntryRequest>)e;
            LiveRaceEntryResponse response = new LiveRaceEntryResponse()
            {
                IsOK = true, Error = string.Empty, IsDelta = isDelta, LiveRaceEntries = ConvertRaceEntryLiveViewModelsToLiveRaceEntries(raceEntryLiveViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveRaceEntryResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends the race header state. Only the race state and the nullable round type pass
        /// through converters. Every other argument, including the class sorting type, start type
        /// and optional top-qualifier text, is copied unchanged onto the response.
        /// </summary>
        public static void SendLiveRaceStateResponse(EventArgs e, bool isUsingPermanentCarNumbers,
            RaceState raceState, long roundLID,
            RoundType? roundType, string roundLetterTypeOrderNumberDisplay,
             long raceLID, string raceName, long raceOrderNumber, string raceClassName, string raceClassColor, string raceClassInformation,
            string? topQualifierDisplay, RaceClassSortingType raceClassSortingType,
            StartType startType, bool isDragRaceResultVisible)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveRaceStateRequest>)e;
            LiveRaceStateResponse response = new LiveRaceStateResponse()
            {
                IsOK = true, Error = string.Empty, IsUsingPermanentCarNumbers = isUsingPermanentCarNumbers,
                RaceDisplayState = ConvertRaceStateToRaceDisplayState(raceState),
                RoundLID = roundLID,
                RoundType = ConvertModelRoundTypeToServiceRoundType(roundType),
                RoundLetterTypeOrderNumberDisplay = roundLetterTypeOrderNumberDisplay,
                RaceLID = raceLID, RaceName = raceName, RaceOrderNumber = raceOrderNumber,
                RaceClassName = raceClassName, RaceClassColor = raceClassColor, RaceClassInformation = raceClassInformation,
                TopQualifierDisplay = topQualifierDisplay, RaceClassSortingType = raceClassSortingType,
                StartType = startType, IsDragRaceResultVisible = isDragRaceResultVisible
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveRaceStateResponse(args.DeviceConnection,
                response);
        }

        /// <summary>
        /// Sends the race clock snapshot with all values copied unchanged. TimeUntilStart may be
        /// null, and the race length type tells the receiver whether RaceLength or LapsLeft
        /// applies. Caution values are sent alongside the flag so the receiver can show paused or
        /// running caution time.
        /// </summary>
        public static void SendLiveRaceTimeSync(EventArgs e, LengthType raceLengthType, bool isTimerRunning,
            TimeSpan? timeUntilStart, TimeSpan raceLength, TimeSpan timeElapsed,
            long lapsLeft, FlagType flagType, bool isInCaution, TimeSpan cautionElapsed,
            bool isClockPausedUnderCaution)
        {
            if (!IsServiceHostingConnections()) return;

            var args =
                (ServerRequestEventArgs<LiveRaceTimeSyncRequest>)e;
            LiveRaceTimeSyncResponse response = new LiveRaceTimeSyncResponse()
            {
                IsOK = true, Error = string.Empty, LengthType = raceLengthType, IsTimerRunning = isTimerRunning,
                TimeUntilStart = timeUntilStart,
                RaceLength = raceLength, TimeElapsed = timeElapsed, LapsLeft = lapsLeft, FlagType = flagType,
                IsInCaution = isInCaution,
                CautionElapsed = cautionElapsed, IsClockPausedUnderCaution = isClockPausedUnderCaution
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendLiveRaceTimeSyncResponse(args.DeviceConnection,
                response);
        }
    }
}
