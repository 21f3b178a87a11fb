/*
 * Answers requests from connected devices and pushes commands and live updates out through the
 * device service module. Request handlers get an EventArgs that must be a ServerRequestEventArgs
 * of the matching request type. They read the request, fetch data from ScoringEngineGlobal's
 * DataManager or global settings, and convert model objects to service objects. They then reply on
 * that request's DeviceConnection. Child requests and broadcasts are built only from their
 * arguments and are sent without a connection. Nearly every method first checks
 * IsServiceHostingConnections and ends by calling ServiceModule through a null-conditional, so a
 * missing module drops the message silently.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Threading;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.ReportData;
using TorteRex.Reporting.Rdlc;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        #region Public Methods

        public static void SendRaceLapByRaceResultResponse(EventArgs e) 
        { 
            // When the service is not hosting connections the method returns before casting, so a
            // request arriving then gets no reply at all, not even an error response.
            if (!IsServiceHostingConnections())
                return;

            // The explicit cast throws InvalidCastException if e is any other EventArgs type, and
            // this method has no try/catch, so the caller must route only
            // RaceLapByRaceResultRequest events here.
            ServerRequestEventArgs<RaceLapByRaceResultRequest> serverRequestEventArgs = (ServerRequestEventArgs<RaceLapByRaceResultRequest>)e;
            RaceLapByRaceResultRequest request = serverRequestEventArgs.Request;
            
            // Laps are looked up by the request's RaceResultLID; only the laps the DataManager
            // reports as valid for that key are returned.
            List<Model.RaceLap> modelRaceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLID(request.RaceResultLID);
            
            // Sorting is skipped for an empty list, which is then sent as is. OrderBy is stable,
            // so laps fetched as numbers 3, 1, 2 go out as 1, 2, 3, and two laps sharing a number
            // keep their fetched order.
            if (modelRaceLaps.Count > 0)
                modelRaceLaps = modelRaceLaps.OrderBy(x => x.LapNumber).ToList();

            // IsOK is set to true even when no laps were found, so an empty RaceLaps list means
            // "no valid laps", not a failure.
            RaceLapByRaceResultResponse response = new RaceLapByRaceResultResponse()
            {
                IsOK = true,
                Error = String.Empty,

                RaceLaps = ConvertModelRaceLapsToServiceRaceLaps(modelRaceLaps)
            };
            // The reply goes to the same DeviceConnection the request came in on; if ServiceModule
            // is null the built response is discarded.
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRaceLapByRaceResultResponse(serverRequestEventArgs.DeviceConnection, response);
        }

        public static void SendRaceResultReportPDFResponse(EventArgs e)
        {
            // The try covers the hosting check, the cast and the report generation. Any exception
            // in them is logged, and no response is sent, so the requesting device gets nothing
            // back.
            try
            {
                if (!IsServiceHostingConnections())
                    return;

                ServerRequestEventArgs<RaceResultReportPDFRequest> serverRequestEventArgs = (ServerRequestEventArgs<RaceResultReportPDFRequest>)e;
                RaceResultReportPDFRequest request = serverRequestEventArgs.Request;

                // Declared outside the dispatcher delegate so the closure can assign it and the
                // code after Invoke can read it.
                byte[] byteReportPDF = null;

                // Dispatcher.Invoke runs the delegate synchronously on the application's
                // dispatcher thread and blocks this thread until it finishes. Exceptions raised
                // inside are rethrown here and reach the catch below.
                ScoringEngineGlobal.App.Dispatcher.Invoke(delegate
                {
                    // Every layout option is read from ScoringEngineGlobal at the moment of the
                    // request, so the PDF reflects the display settings currently in effect, not
                    // settings sent by the device.
                    ReportData reportData = ReportHelper.GetRaceResultReportData(
                        request.RaceLID,
                        isRaceResultSplitPerClass: ScoringEngineGlobal.IsRaceResultSplitPerClass,
                        raceResultColumn1StatisticType: ScoringEngineGlobal.RaceResultColumn1StatisticType,
                        raceResultColumn2StatisticType: ScoringEngineGlobal.RaceResultColumn2StatisticType,
                        raceResultColumn3StatisticType: ScoringEngineGlobal.RaceResultColumn3StatisticType,
                        raceResultColumn4StatisticType: ScoringEngineGlobal.RaceResultColumn4StatisticType,
                        isDriverCountryFlagsAndAbbreviations: ScoringEngineGlobal.IsDriverCountryFlagsAndAbbreviations,
                        isPaceAfterEachLapInRaceResults: ScoringEngineGlobal.IsPaceAfterEachLapInRaceResults,
                        isTQListInRaceResults: ScoringEngineGlobal.IsTQListInRaceResults,
                        isLapsInRaceResults: ScoringEngineGlobal.IsLapsInRaceResults,
                        isSectorsInRaceResults: ScoringEngineGlobal.IsSectorsInRaceResults,
                        tqListInRaceResultsCount: ScoringEngineGlobal.TQListInRaceResultsCount,
                        isTQIndicatorVisible: ScoringEngineGlobal.IsTQIndicatorVisible,
                        isHSIndicatorVisible: ScoringEngineGlobal.IsHSIndicatorVisible);
                    

                    // The page size comes from the primary printer setting, converted to the
                    // reporting library's page size type before rendering.
                    byteReportPDF = RdlcReportingManager.GeneratePDFReport(reportData, ReportHelper.ConvertModelPrinterPageSizeToReportingPageSize(ScoringEngineGlobal.PrimaryPrinterPageSize));
                });

                // If generation yields no bytes, the method returns without replying instead of
                // sending an empty or error response.
                if (byteReportPDF == null)
                    return;

                ReportPDFResponse response = new ReportPDFResponse()
                {
                    ReportPDF = byteReportPDF,
                };
                ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendReportPDFResponse(serverRequestEventArgs.DeviceConnection, response);
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace from ToString, goes to the
                // error log.
                Logger.LogAndSend("SendRaceResultReportPDFResponse Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        public static void SendRoundByEventDriverResponse(EventArgs e)
        {
            // Two guards apply here: hosting must be active and a track must be selected. If
            // either fails, the request is ignored without a reply.
            if (!IsServiceHostingConnections())
                return;

            // Only the presence of SelectedTrack is checked; its value is not used in the lookup
            // below.
            if (ScoringEngineGlobal.SelectedTrack == null)
                return;

            ServerRequestEventArgs<RoundByEventDriverRequest> serverRequestEventArgs = (ServerRequestEventArgs<RoundByEventDriverRequest>)e;
            RoundByEventDriverRequest request = serverRequestEventArgs.Request;

            // This initial empty list is always replaced by one of the two branches below.
            List<Model.Round> modelRounds = new List<Model.Round>();
            
            // A null DriverLID asks for every active round of the event. A value narrows the
            // result to rounds for that driver. For example, EventLID 7 with DriverLID null
            // returns all active rounds of event 7, while DriverLID 42 returns only those tied to
            // driver 42. Both branches return rounds ordered by order number.
            if (!request.DriverLID.HasValue)
                modelRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(request.EventLID);
            else
                modelRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDDriverLIDByOrderNumber(request.EventLID, request.DriverLID.Value);

            

            // Model rounds are converted to the service Round type before being placed in the
            // response.
            List<Round> serviceRounds = ConvertModelRoundsToServiceRounds(modelRounds);

            
            RoundByEventDriverResponse response = new RoundByEventDriverResponse()       
            {
                IsOK = true,
                Error = String.Empty,

                Rounds = serviceRounds,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendRoundByEventDriverResponse(serverRequestEventArgs.DeviceConnection, response);
        }

        public static void SendStartRaceResponse(EventArgs e)
        {}

        public static void SendTransponderRentalResponse(EventArgs e)
        {
            if (!IsServiceHostingConnections())
                return;

            // A selected event is required even though the rental lookups below do not take an
            // event key.
            if (ScoringEngineGlobal.SelectedEvent == null)
                return;

            ServerRequestEventArgs<TransponderRentalRequest> serverRequestEventArgs = (ServerRequestEventArgs<TransponderRentalRequest>)e;
            TransponderRentalRequest request = serverRequestEventArgs.Request;

            // Stays null when the request carries neither Number nor TransponderNumber, which
            // yields a "not found" response rather than an error.
            Model.TransponderRental modelTransponderRental = null;
            
            // The two lookups are independent ifs, not if/else. When both fields are set, the
            // TransponderNumber lookup runs last and its result wins, even if it is null. For
            // example, Number 5 with TransponderNumber 1234567 returns whatever the
            // transponder-number lookup finds.
            if(request.Number.HasValue)
                modelTransponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeNumber(request.TransponderType, request.Number.Value);

            if (request.TransponderNumber.HasValue)
                modelTransponderRental =  ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(request.TransponderType, request.TransponderNumber.Value);

            // IsOK is always true here; whether a rental matched is reported only through
            // IsTransponderRentalFound. When nothing matched, Number and TransponderNumber are
            // null and the color display helper receives a null color.
            TransponderRentalResponse response = new TransponderRentalResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsTransponderRentalFound = modelTransponderRental != null,

                Color = DisplayHelper.TransponderRentalColorDisplay(modelTransponderRental?.Color),
                Number = modelTransponderRental?.Number,
                TransponderNumber = modelTransponderRental?.TransponderNumber,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendTransponderRentalResponse(serverRequestEventArgs.DeviceConnection, response);
        }

        public static void SendWorkstationIDResponse(EventArgs e)
        {
            // This handler has no hosting or selection guard, so it answers whenever it is called
            // and ServiceModule exists.
            ServerRequestEventArgs<WorkstationIDRequest> serverRequestEventArgs = (ServerRequestEventArgs<WorkstationIDRequest>)e;
            WorkstationIDRequest request = serverRequestEventArgs.Request;

            WorkstationIDResponse response = new WorkstationIDResponse()
            {
                WorkstationID = ScoringEngineGlobal.Workstation.ID,

                IsOK = true,
                Error = String.Empty,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendWorkstationIDResponse(serverRequestEventArgs.DeviceConnection, response);
        }

        /// <summary>
        /// The child requests from here on carry no DeviceConnection; each is handed to
        /// ServiceModule without a target, unlike the responses above.
        /// </summary>
        public static void SendChildForceBumpUpFinishRequest()
        {
            if (!IsServiceHostingConnections())
                return;

            // The request has no fields, so the message type alone conveys the command.
            ChildForceBumpUpFinishRequest request = new ChildForceBumpUpFinishRequest()
            {
            }; 

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceBumpUpFinishRequest(request);
        }

        /// <summary>
        /// The flag type and its UTC timestamp in microseconds are passed through unchanged.
        /// </summary>
        public static void SendChildForceFlagAddRequest(FlagType flagType, long microsecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceFlagAddRequest request = new ChildForceFlagAddRequest()
            {
                FlagType = flagType,
                MicrosecondsUTC = microsecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceFlagAddRequest(request);
        }

        /// <summary>
        /// Carries both the earlier and the new timestamp for the same flag type, so the receiver
        /// gets the old time alongside the new one.
        /// </summary>
        public static void SendChildForceFlagChangeRequest(FlagType flagType, long priorMicrosecondsUTC, long microsecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceFlagChangeRequest request = new ChildForceFlagChangeRequest()
            {
                FlagType = flagType,
                PriorMicrosecondsUTC = priorMicrosecondsUTC,
                MicrosecondsUTC = microsecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceFlagChangeRequest(request);
        }

        public static void SendChildForceFlagRemoveRequest(FlagType flagType, long microsecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceFlagRemoveRequest request = new ChildForceFlagRemoveRequest()
            {
                FlagType = flagType,
                MicrosecondsUTC = microsecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceFlagRemoveRequest(request);
        }

        public static void SendChildForceRaceChangeRequest(long roundOrderNumber, long raceOrderNumber)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceRaceChangeRequest request = new ChildForceRaceChangeRequest()
            {
                RoundOrderNumber = roundOrderNumber,
                RaceOrderNumber = raceOrderNumber,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceRaceChangeRequest(request);
        }

        public static void SendChildForceRaceFalseStartRequest()
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceRaceFalseStartRequest request = new ChildForceRaceFalseStartRequest()
            {
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceRaceFalseStartRequest(request);
        }

        /// <summary>
        /// A null end time means there is nothing to send, so the method returns quietly after the
        /// hosting check; only a value becomes EndMicrosecondsUTC.
        /// </summary>
        public static void SendChildForceRaceFinishRequest(long? endMicrosecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            if (!endMicrosecondsUTC.HasValue)
                return;

            ChildForceRaceFinishRequest request = new ChildForceRaceFinishRequest()
            {
                EndMicrosecondsUTC = endMicrosecondsUTC.Value,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceRaceFinishRequest(request);
        }

        /// <summary>
        /// The start time is forwarded as given in UTC microseconds; no conversion or validation
        /// happens here.
        /// </summary>
        public static void SendChildForceRaceStartRequest(long startMicrosecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceRaceStartRequest request = new ChildForceRaceStartRequest()
            {
                StartMicrosecondsUTC = startMicrosecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceRaceStartRequest(request);
        }

        public static void SendChildForceStartNextRaceRequest(long startMicrosecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceStartNextRaceRequest request = new ChildForceStartNextRaceRequest()
            {
                StartMicrosecondsUTC = startMicrosecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceStartNextRaceRequest(request);
        }

        /// <summary>
        /// Like the other parameterless child commands, the request object is empty and only its
        /// type matters.
        /// </summary>
        public static void SendChildForceFalseStartNextRaceRequest()
        {
            if (!IsServiceHostingConnections())
                return;

            ChildForceFalseStartNextRaceRequest request = new ChildForceFalseStartNextRaceRequest()
            {
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildForceFalseStartNextRaceRequest(request);
        }

        /// <summary>
        /// Identifies the entry only by raceEntryLID; the receiver gets no transponder details with
        /// this command.
        /// </summary>
        public static void SendChildRemoveTransponderFromLiveRaceEntryRequest(long raceEntryLID)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildRemoveTransponderFromLiveRaceEntryRequest request = new ChildRemoveTransponderFromLiveRaceEntryRequest()
            {
                RaceEntryLID = raceEntryLID,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildRemoveTransponderFromLiveRaceEntryRequest(request);
        }

        /// <summary>
        /// The same message both sets and clears the flag, depending on isBumpUp.
        /// </summary>
        public static void SendChildSetBumpUpToRaceEntryRequest(long raceEntryLID, bool isBumpUp)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildSetBumpUpToRaceEntryRequest request = new ChildSetBumpUpToRaceEntryRequest()
            {
                RaceEntryLID = raceEntryLID,
                IsBumpUp = isBumpUp,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildSetBumpUpToRaceEntryRequest(request);
        }

        /// <summary>
        /// All transponder details are copied into the request, and the rental color goes through
        /// ConvertTransponderRentalColorToServiceRackColor. The nullable color and rental number
        /// are passed as they are even when isTransponderRental is false.
        /// </summary>
        public static void SendChildSetTransponderToLiveRaceEntryRequest(long raceEntryLID, TransponderType transponderType, long transponderNumber, long carID, bool isTransponderRental, TransponderRentalColor? transponderRentalColor, long? transponderRentalNumber)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildSetTransponderToLiveRaceEntryRequest request = new ChildSetTransponderToLiveRaceEntryRequest()
            {
                RaceEntryLID = raceEntryLID,
                TransponderType = transponderType,
                TransponderNumber = transponderNumber,
                CarID = carID,
                IsTransponderRental = isTransponderRental,
                TransponderRentalColor = ConvertTransponderRentalColorToServiceRackColor(transponderRentalColor),
                TransponderRentalNumber = transponderRentalNumber,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildSetTransponderToLiveRaceEntryRequest(request);
        }

        /// <summary>
        /// The caller's list is assigned to RaceEntryLIDs together with one shared start time in
        /// UTC microseconds for all listed entries.
        /// </summary>
        public static void SendChildStartQueuedStaggeredStartsRequest(List<long> raceEntryLIDs, long microsecondsUTC)
        {
            if (!IsServiceHostingConnections())
                return;

            ChildStartQueuedStaggeredStartsRequest request = new ChildStartQueuedStaggeredStartsRequest()
            {
                RaceEntryLIDs = raceEntryLIDs,
                MicrosecondsUTC = microsecondsUTC,
            };

            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.SendChildStartQueuedStaggeredStartsRequest(request);
        }

        #region Broadcasts

        /// <summary>
        /// Broadcasts go to ServiceModule without a connection argument, so they are not replies to
        /// any single request. The practice and qualifying visibility flags are not stored on the
        /// response. They only steer how the converter builds each live estimated position.
        /// </summary>
        public static void BroadcastLiveEstimatedPositionResponse(bool isDelta, string estimatedPositionSortText, bool isEstimatedFinalPositionVisible, string estimatedPositionRaceClassColor, string estimatedPositionRaceClassName, bool isPracticeBestResultVisible, bool isPracticeBestTop2ConsecutiveVisible, bool isPracticeBestTop3ConsecutiveVisible, bool isPracticeBestTop5AverageVisible, bool isPracticeBestFastestLapVisible, bool isQualifyingBestResultVisible, bool isQualifyingCurrentRoundResultVisible, System.Collections.ObjectModel.ObservableCollection<Helpers.EstimatedPositionHelperClasses.EventEstimatedPositionViewModel> estimatedPositionViewModels)
        {
            if (!IsServiceHostingConnections())
                return;

            // The header fields describing the current sort and class are copied straight from the
            // arguments; only the row collection is converted.
            LiveEstimatedPositionResponse response = new LiveEstimatedPositionResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsDelta = isDelta,

                EstimatedPositionSortText = estimatedPositionSortText,
                IsEstimatedFinalPositionVisible = isEstimatedFinalPositionVisible,
                EstimatedPositionRaceClassColor = estimatedPositionRaceClassColor,
                EstimatedPositionRaceClassName = estimatedPositionRaceClassName,
            
                LiveEstimatedPositions = ConvertEventEstimatedPositionViewModelsToLiveEstimatedPositions(isPracticeBestResultVisible, isPracticeBestTop2ConsecutiveVisible, isPracticeBestTop3ConsecutiveVisible, isPracticeBestTop5AverageVisible, isPracticeBestFastestLapVisible, isQualifyingBestResultVisible, isQualifyingCurrentRoundResultVisible, estimatedPositionViewModels),            
            };           
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveEstimatedPositionResponse(response);
        }

        /// <summary>
        /// Builds a snapshot of the live state and the selected event from global state, not from
        /// arguments.
        /// </summary>
        public static void BroadcastLiveEventStateResponse()
        {
            if (!IsServiceHostingConnections())
                return;

            // With no selected event, EventName is an empty string and Event is null, so clients
            // can tell "no event" apart from an event with an empty name only through Event.
            LiveStateResponse response = new LiveStateResponse()
            {
                IsOK = true,
                Error = String.Empty,

                LiveState = GetLiveState(),
                EventName = ScoringEngineGlobal.SelectedEvent == null ? String.Empty : ScoringEngineGlobal.SelectedEvent.Name,
                Event = ScoringEngineGlobal.SelectedEvent == null ? null : ConvertModelEventToServiceEvent(ScoringEngineGlobal.SelectedEvent),
            };            
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveStateResponse(response);
        }

        /// <summary>
        /// This overload takes live GPS vehicles. The next one takes replay vehicles, and both
        /// produce the same LiveGPSDriverResponse shape. Unlike most responses, these GPS messages
        /// do not set IsOK or Error.
        /// </summary>
        public static void BroadcastLiveGPSDriverResponse(System.Collections.ObjectModel.ObservableCollection<GPSVehicleViewModel> gpsVehicleViewModels)
        {
            if (!IsServiceHostingConnections())
                return;

            LiveGPSDriverResponse response = new LiveGPSDriverResponse()
            {
                LiveGPSDrivers = ConvertGPSVehicleViewModelsToLiveGPSDrivers(gpsVehicleViewModels),
            };            
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveGPSDriverResponse(response);
        }

        public static void BroadcastLiveGPSDriverResponse(System.Collections.ObjectModel.ObservableCollection<ReplayGPSVehicleViewModel> replayGPSVehicleViewModels)
        {
            if (!IsServiceHostingConnections())
                return;

            LiveGPSDriverResponse response = new LiveGPSDriverResponse()
            {
                LiveGPSDrivers = ConvertGPSVehicleViewModelsToLiveGPSDrivers(replayGPSVehicleViewModels),
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveGPSDriverResponse(response);
        }

        /// <summary>
        /// Courses and timelines are merged by one converter into a single LiveGPSMap object; the
        /// replay overload below does the same from replay view models.
        /// </summary>
        public static void BroadcastLiveGPSMapResponse(System.Collections.ObjectModel.ObservableCollection<GPSCourseViewModel> gpsCourseViewModels, System.Collections.ObjectModel.ObservableCollection<GPSTimelineViewModel> gpsTimelineViewModels)
        {
            if (!IsServiceHostingConnections())
                return;

            LiveGPSMapResponse response = new LiveGPSMapResponse()
            {
                LiveGPSMap = ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(gpsCourseViewModels, gpsTimelineViewModels),
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveGPSMapResponse(response);
        }

        public static void BroadcastLiveGPSMapResponse(System.Collections.ObjectModel.ObservableCollection<ReplayGPSCourseViewModel> replayGPSCourseViewModels, System.Collections.ObjectModel.ObservableCollection<ReplayGPSTimelineViewModel> replayGPSTimelineViewModels)
        {
            if (!IsServiceHostingConnections())
                return;
            
            LiveGPSMapResponse response = new LiveGPSMapResponse()
            {
                LiveGPSMap = ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(replayGPSCourseViewModels, replayGPSTimelineViewModels),
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveGPSMapResponse(response);            
        }

        /// <summary>
        /// isDelta is forwarded so clients can tell a partial practice update from a full list; the
        /// view models are converted to service practice sessions.
        /// </summary>
        public static void BroadcastLivePracticeSessionResponse(bool isDelta, System.Collections.ObjectModel.ObservableCollection<PracticeSessionLiveViewModel> practiceSessionLiveViewModels)
        {
            if (!IsServiceHostingConnections())
                return;

            LivePracticeSessionResponse response = new LivePracticeSessionResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsDelta = isDelta,

                LivePracticeSessions = ConvertPracticeSessionViewModelsToLivePracticeSessions(practiceSessionLiveViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLivePracticeSessionResponse(response);
        }

        /// <summary>
        /// Carries only IsOK and Error, so receiving the message itself signals the practice state
        /// change.
        /// </summary>
        public static void BroadcastLivePracticeStateResponse()
        {
            if (!IsServiceHostingConnections())
                return;

            LivePracticeStateResponse response = new LivePracticeStateResponse()
            {
                IsOK = true,
                Error = String.Empty,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLivePracticeStateResponse(response);
        }

        /// <summary>
        /// The practice mode is mapped to the service's time-sync state. The remaining time is sent
        /// as the TimeSpan it was given, despite the parameter name.
        /// </summary>
        public static void BroadcastLivePracticeTimeSyncResponse(bool isTimerRunning, PracticeMode practiceMode, TimeSpan secondsRemaining)
        {
            if(!IsServiceHostingConnections())
                return;

            LivePracticeTimeSyncResponse response = new LivePracticeTimeSyncResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsTimerRunning = isTimerRunning,

                PracticeTimeSyncState = ConvertPracticeModeToLivePracticeTimeSyncState(practiceMode),
                SecondsRemaining = secondsRemaining,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLivePracticeTimeSyncResponse(response); 
        }

        /// <summary>
        /// isDelta is passed to clients so they can tell a partial live race entry update from a
        /// full list.
        /// </summary>
        public static void BroadcastLiveRaceEntryResponse(bool isDelta, System.Collections.ObjectModel.ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
        {
            // The row conversion happens on the calling thread while the ObservableCollection is
            // read, so callers should not modify it concurrently.
            if (!IsServiceHostingConnections())
                return;

            LiveRaceEntryResponse response = new LiveRaceEntryResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsDelta = isDelta,

                LiveRaceEntries = ConvertRaceEntryLiveViewModelsToLiveRaceEntries(raceEntryLiveViewModels)
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveRaceEntryResponse(response);
        }

        /// <summary>
        /// Almost every argument is copied verbatim. Only raceState and roundType pass through
        /// converters, and the nullable roundType is handed to its converter even when null.
        /// </summary>
        public static void BroadcastLiveRaceStateResponse(bool isUsingPermanentCarNumbers, RaceState raceState, long roundLID, Model.Enums.RoundType? roundType, string roundLetterTypeOrderNumberDisplay, long raceLID, string raceName, long raceOrderNumber, string raceClassName, string raceClassColor, string raceClassInformation, string topQualifierDisplay, RaceClassSortingType raceClassSortingType, StartType startType, bool isDragRaceResultVisible)
        {
            if (!IsServiceHostingConnections())
                return;

            // RaceDisplayState is derived from the engine's RaceState rather than sent raw, so
            // clients see the display-oriented state.
            LiveRaceStateResponse response = new LiveRaceStateResponse()
            {
                IsOK = true,
                Error = String.Empty,

                IsUsingPermanentCarNumbers = isUsingPermanentCarNumbers,

                RaceDisplayState = ConvertRaceStateToRaceDisplayState(raceState),

                RoundLID = roundLID,
                RoundType = ConvertModelRoundTypeToServiceRoundType(roundType),
                RoundLetterTypeOrderNumberDisplay = roundLetterTypeOrderNumberDisplay,

                RaceLID = raceLID,
                RaceName = raceName,
                RaceOrderNumber = raceOrderNumber,
                RaceClassName = raceClassName,
                RaceClassColor = raceClassColor,
                RaceClassInformation = raceClassInformation,
                TopQualifierDisplay = topQualifierDisplay,
                RaceClassSortingType = raceClassSortingType,
                StartType = startType,
                IsDragRaceResultVisible = isDragRaceResultVisible,
            };
            ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveRaceStateResponse(response);
        }

        #endregion

        #endregion
    }
}
