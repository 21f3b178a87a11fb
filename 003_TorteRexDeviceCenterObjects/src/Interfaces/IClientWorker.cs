/*
 * Defines the contract for a client link to a remote service: lifecycle calls (Start, Connect,
 * Login or LoginForChild, Logout, Disconnect, Shutdown), status flags, one Send method per request
 * object from the Methods namespace, and a long list of events that subscribers use to learn of
 * connection changes, responses and child requests. Every event is a plain EventHandler, so any
 * payload must reach handlers through the sender or through a derived EventArgs that the handler
 * casts to. Nothing in the declarations enforces an order of calls, such as Connect before Login.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;

    /// <summary>
    /// Interface IClientWorker.
    /// </summary>
    public interface IClientWorker
    {
        /// <summary>
        /// Connecting, Connected and Disconnected signal changes in connection state. The
        /// IsConnecting and IsConnected properties let a subscriber that joins late read the
        /// current state instead of waiting for the next event.
        /// </summary>
        event EventHandler Connecting;

        event EventHandler Connected;

        event EventHandler Disconnected;

        /// <summary>
        /// The Child*Request events, from here through ChildStartQueuedStaggeredStartsRequest, have
        /// no Send method of their own in this interface. They only flow toward subscribers, and a
        /// handler has no matching call here to answer them with.
        /// </summary>
        event EventHandler ChildForceBumpUpFinishRequest;

        event EventHandler ChildForceFalseStartNextRaceRequest;

        event EventHandler ChildForceFlagAddRequest;

        event EventHandler ChildForceFlagChangeRequest;

        event EventHandler ChildForceFlagRemoveRequest;

        event EventHandler ChildForceRaceChangeRequest;

        event EventHandler ChildForceRaceFalseStartRequest;

        event EventHandler ChildForceRaceFinishRequest;

        event EventHandler ChildForceRaceStartRequest;

        event EventHandler ChildForceStartNextRaceRequest;

        event EventHandler ChildRemoveTransponderFromLiveRaceEntryRequest;

        event EventHandler ChildSetBumpUpToRaceEntryRequest;

        event EventHandler ChildSetTransponderToLiveRaceEntryRequest;

        event EventHandler ChildStartQueuedStaggeredStartsRequest;

        /// <summary>
        /// From here on, the *Response events mostly pair by name with a Send method, for example
        /// PingResponse with SendPingRequest, but not one to one. ReportPDFResponse is the only
        /// event for the five Send*ReportPDFRequest methods, LocalDriverResponse serves the five
        /// SendLocalDriverBy* methods, and DriverRaceClassTransponderResponse serves both the
        /// single and the by-event transponder requests. A handler may therefore need to work out
        /// from the event data which request it answers.
        /// </summary>
        event EventHandler DriverOnlineRegistrationResponse;

        event EventHandler DriverOnlineRegistrationUpdateResponse;

        event EventHandler DriverRaceClassTransponderAddResponse;

        event EventHandler DriverRaceClassTransponderResponse;

        event EventHandler EventDriverRaceClassTransponderRentalAddResponse;

        event EventHandler EventDriverRaceClassTransponderRentalsResponse;

        /// <summary>
        /// EventResponse is the name match for SendEventRequest; the by-driver and by-date-range
        /// event queries each have their own event below.
        /// </summary>
        event EventHandler EventResponse;

        event EventHandler EventByDriverResponse;

        event EventHandler EventByDateRangeDriverResponse;

        event EventHandler FalseStartRaceResponse;

        event EventHandler FinishRaceResponse;

        event EventHandler LiveEstimatedPositionResponse;

        event EventHandler LiveModeResponse;

        event EventHandler LivePracticeSessionResponse;

        event EventHandler LivePracticeStateResponse;

        event EventHandler LivePracticeTimeSyncResponse;

        event EventHandler LiveRaceEntryResponse;

        event EventHandler LiveRaceStateResponse;

        event EventHandler LiveRaceTimeSyncResponse;

        event EventHandler LiveSettingResponse;

        event EventHandler LiveStateResponse;

        event EventHandler LocalDriverResponse;

        /// <summary>
        /// LoginResponse and LoginForChildResponse match the Login and LoginForChild methods by
        /// name, which are plain calls rather than Send methods.
        /// </summary>
        event EventHandler LoginResponse;

        event EventHandler LoginForChildResponse;

        event EventHandler OnlineRegistrationSyncChangesResponse;

        /// <summary>
        /// MessageResponse has no like-named Send method in this interface.
        /// </summary>
        event EventHandler MessageResponse;

        event EventHandler PingResponse;

        event EventHandler PracticeLapResponse;

        event EventHandler PracticeSessionResponse;

        event EventHandler RaceByRoundDriverResponse;

        event EventHandler RaceByRoundRaceOrderNumberResponse;

        /// <summary>
        /// RaceClassResponse is the name match for SendRaceClassesByEventRequest, the only race
        /// class request declared here.
        /// </summary>
        event EventHandler RaceClassResponse;

        event EventHandler RaceEntryByDriverEventResponse;

        event EventHandler RaceEntryByDriverResponse;

        event EventHandler RaceEntryByRacePriorResponse;

        event EventHandler RaceEntryByRaceResponse;

        event EventHandler RaceLapByRaceResultResponse;

        event EventHandler ReportPDFResponse;

        event EventHandler RoundByEventDriverResponse;

        event EventHandler StartRaceResponse;

        event EventHandler TransponderRentalResponse;

        event EventHandler WorkstationIDResponse;

        /// <summary>
        /// Gets a value indicating whether this instance is compressed.
        /// </summary>
        /// <value><c>true</c> if this instance is compressed; otherwise, <c>false</c>.</value>
        bool IsCompressed { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is encrypted.
        /// </summary>
        /// <value><c>true</c> if this instance is encrypted; otherwise, <c>false</c>.</value>
        bool IsEncrypted { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        bool IsActive { get; }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
        string URL { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is connecting.
        /// </summary>
        /// <value><c>true</c> if this instance is connecting; otherwise, <c>false</c>.</value>
        bool IsConnecting { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        bool IsConnected { get; }

        /// <summary>
        /// IsLoggedIn is read-only, unlike IsCompressed and IsEncrypted, so callers cannot set it;
        /// only the implementation changes it.
        /// </summary>
        bool IsLoggedIn { get; }

        /// <summary>
        /// Start takes no arguments and, unlike Connect, receives no URL, so any address it uses
        /// has to be known to the implementation already.
        /// </summary>
        void Start();

        /// <summary>
        /// Connects the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        void Connect(string url);

        /// <summary>
        /// Login carries the password, a live flag, an optional driver LID filter, the device name,
        /// and the application type and client operating system enums. The filter is nullable, so
        /// callers may pass null. The two enums are the same values that IDeviceConnection records
        /// for each connected client.
        /// </summary>
        void Login(string password, bool isLive, long? liveDriverLIDFilter, string deviceName, TorteRex.DeviceCenter.Objects.Enums.ApplicationType applicationType, TorteRex.DeviceCenter.Objects.Enums.ClientOperatingSystem clientOperatingSystem);

        /// <summary>
        /// LoginForChild takes a user name and a DateTime named as local time, rather than the
        /// device and application details that Login sends.
        /// </summary>
        void LoginForChild(string userName, string password, DateTime localDateTime);

        /// <summary>
        /// Logout takes no arguments and is a separate call from Disconnect and Shutdown.
        /// </summary>
        void Logout();

        /// <summary>
        /// disableEvents defaults to false, so a bare Disconnect() call is the same as
        /// Disconnect(false).
        /// </summary>
        void Disconnect(bool disableEvents = false);

        void Shutdown();

        /// <summary>
        /// Each Send method takes one request object from the Methods namespace and returns void.
        /// Any result or failure can only come back through the events above or through exceptions,
        /// not through a return value.
        /// </summary>
        void SendDriverOnlineRegistrationRequest(TorteRex.DeviceCenter.Objects.Methods.DriverOnlineRegistrationRequest driverOnlineRegistrationRequest);

        void SendDriverOnlineRegistrationUpdateRequest(TorteRex.DeviceCenter.Objects.Methods.DriverOnlineRegistrationUpdateRequest driverOnlineRegistrationUpdateRequest);

        void SendDriverRaceClassTransponderAddRequest(TorteRex.DeviceCenter.Objects.Methods.DriverRaceClassTransponderAddRequest driverRaceClassTransponderAddRequest);

        void SendDriverRaceClassTranspondersByEventRequest(TorteRex.DeviceCenter.Objects.Methods.DriverRaceClassTranspondersByEventRequest driverRaceClassTranspondersByEventRequest);

        void SendDriverRaceClassTransponderRequest(TorteRex.DeviceCenter.Objects.Methods.DriverRaceClassTransponderRequest driverRaceClassTransponderRequest);

        void SendEventRequest(TorteRex.DeviceCenter.Objects.Methods.EventRequest eventRequest);

        void SendEventByDriverRequest(TorteRex.DeviceCenter.Objects.Methods.EventByDriverRequest eventByDriverRequest);

        void SendEventByDateRangeDriverRequest(TorteRex.DeviceCenter.Objects.Methods.EventByDateRangeDriverRequest eventByDateRangeDriverRequest);

        /// <summary>
        /// The rental add and rentals requests pair by name with the two
        /// EventDriverRaceClassTransponderRental* events.
        /// </summary>
        void SendEventDriverRaceClassTransponderRentalAddRequest(TorteRex.DeviceCenter.Objects.Methods.EventDriverRaceClassTransponderRentalAddRequest eventDriverRaceClassTransponderRentalAddRequest);

        void SendEventDriverRaceClassTransponderRentalsRequest(TorteRex.DeviceCenter.Objects.Methods.EventDriverRaceClassTransponderRentalsRequest eventDriverRaceClassTransponderRentalsRequest);

        void SendFalseStartRaceRequest(TorteRex.DeviceCenter.Objects.Methods.FalseStartRaceRequest falseStartRaceRequest);

        void SendFinalResultsReportPDFRequest(TorteRex.DeviceCenter.Objects.Methods.FinalResultsReportPDFRequest finalResultsReportPDFRequest);

        void SendFinishRaceRequest(TorteRex.DeviceCenter.Objects.Methods.FinishRaceRequest finishRaceRequest);

        void SendLeaderboardReportPDFRequest(TorteRex.DeviceCenter.Objects.Methods.LeaderboardReportPDFRequest leaderboardReportPDFRequest);

        void SendLineupReportPDFRequest(TorteRex.DeviceCenter.Objects.Methods.LineupReportPDFRequest lineupReportPDFRequest);

        void SendLiveEstimatedPositionRequest(TorteRex.DeviceCenter.Objects.Methods.LiveEstimatedPositionRequest liveEstimatedPositionRequest);

        void SendLiveModeRequest(TorteRex.DeviceCenter.Objects.Methods.LiveModeRequest liveModeRequest);

        void SendLivePracticeSessionRequest(TorteRex.DeviceCenter.Objects.Methods.LivePracticeSessionRequest livePracticeSessionRequest);

        void SendLivePracticeStateRequest(TorteRex.DeviceCenter.Objects.Methods.LivePracticeStateRequest livePracticeStateRequest);

        void SendLivePracticeTimeSyncRequest(TorteRex.DeviceCenter.Objects.Methods.LivePracticeTimeSyncRequest livePracticeTimeSyncRequest);

        void SendLiveRaceEntryRequest(TorteRex.DeviceCenter.Objects.Methods.LiveRaceEntryRequest liveRaceEntryRequest);

        void SendLiveRaceStateRequest(TorteRex.DeviceCenter.Objects.Methods.LiveRaceStateRequest liveRaceStateRequest);

        void SendLiveRaceTimeSyncRequest(TorteRex.DeviceCenter.Objects.Methods.LiveRaceTimeSyncRequest liveRaceTimeSyncRequest);

        void SendLiveSettingRequest(TorteRex.DeviceCenter.Objects.Methods.LiveSettingRequest settingRequest);

        void SendLiveStateRequest(TorteRex.DeviceCenter.Objects.Methods.LiveStateRequest liveStateRequest);

        void SendLocalDriverByAmericanMotorcyclistAssociationNumberRequest(TorteRex.DeviceCenter.Objects.Methods.LocalDriverByAmericanMotorcyclistAssociationNumberRequest localDriverByAmericanMotorcyclistAssociationNumberRequest);

        void SendLocalDriverByEventRaceClassNameRequest(TorteRex.DeviceCenter.Objects.Methods.LocalDriverByEventRaceClassNameRequest localDriverByEventRaceClassNameRequest);

        void SendLocalDriverByEventRaceClassPermanentCarNumberRequest(TorteRex.DeviceCenter.Objects.Methods.LocalDriverByEventRaceClassPermanentCarNumberRequest localDriverByEventRaceClassPermanentCarNumberRequest);

        void SendLocalDriverByNameRequest(TorteRex.DeviceCenter.Objects.Methods.LocalDriverByNameRequest localDriverByNameRequest);

        void SendLocalDriverByTransponderRequest(TorteRex.DeviceCenter.Objects.Methods.LocalDriverByTransponderRequest localDriverByTransponderRequest);

        /// <summary>
        /// SendManualPassingRequest has no like-named response event, so no event in this interface
        /// confirms it.
        /// </summary>
        void SendManualPassingRequest(TorteRex.DeviceCenter.Objects.Methods.ManualPassingRequest manualPassingRequest);

        void SendOnlineRegistrationSyncChangesRequest(TorteRex.DeviceCenter.Objects.Methods.OnlineRegistrationSyncChangesRequest onlineRegistrationSyncChangesRequest);

        void SendPingRequest(TorteRex.DeviceCenter.Objects.Methods.PingRequest pingRequest);

        void SendPracticeLapRequest(TorteRex.DeviceCenter.Objects.Methods.PracticeLapRequest practiceLapRequest);

        void SendPracticeSessionReportPDFRequest(TorteRex.DeviceCenter.Objects.Methods.PracticeSessionReportPDFRequest practiceSessionReportPDFRequest);

        void SendPracticeSessionRequest(TorteRex.DeviceCenter.Objects.Methods.PracticeSessionRequest practiceSessionRequest);

        void SendRaceByRoundDriverRequest(TorteRex.DeviceCenter.Objects.Methods.RaceByRoundDriverRequest raceByRoundDriverRequest);

        void SendRaceByRoundRaceOrderNumberRequest(TorteRex.DeviceCenter.Objects.Methods.RaceByRoundRaceOrderNumberRequest raceByRoundRaceOrderNumberRequest);

        void SendRaceClassesByEventRequest(TorteRex.DeviceCenter.Objects.Methods.RaceClassesByEventRequest raceClassesByEventRequest);

        void SendRaceLapByRaceResultRequest(TorteRex.DeviceCenter.Objects.Methods.RaceLapByRaceResultRequest raceLapByRaceResultRequest);

        void SendRaceEntryByDriverRequest(TorteRex.DeviceCenter.Objects.Methods.RaceEntryByDriverRequest raceEntryByDriverRequest);

        void SendRaceEntryByDriverEventRequest(TorteRex.DeviceCenter.Objects.Methods.RaceEntryByDriverEventRequest raceEntryByDriverEventRequest);

        void SendRaceEntryByRacePriorRequest(TorteRex.DeviceCenter.Objects.Methods.RaceEntryByRacePriorRequest raceEntryByRacePriorRequest);

        void SendRaceEntryByRaceRequest(TorteRex.DeviceCenter.Objects.Methods.RaceEntryByRaceRequest raceEntryByRaceRequest);

        void SendRaceResultReportPDFRequest(TorteRex.DeviceCenter.Objects.Methods.RaceResultReportPDFRequest raceResultReportPDFRequest);

        void SendRoundByEventDriverRequest(TorteRex.DeviceCenter.Objects.Methods.RoundByEventDriverRequest roundByEventDriverRequest);

        void SendStartRaceRequest(TorteRex.DeviceCenter.Objects.Methods.StartRaceRequest startRaceRequest);

        void SendTransponderRentalRequest(TorteRex.DeviceCenter.Objects.Methods.TransponderRentalRequest transponderRentalRequest);

        void SendWorkstationIDRequest(TorteRex.DeviceCenter.Objects.Methods.WorkstationIDRequest workstationIDRequest);
    }
}
