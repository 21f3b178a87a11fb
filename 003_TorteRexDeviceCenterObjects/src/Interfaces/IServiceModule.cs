/*
 * Declares the contract for a networked service module on top of IModule: connection limits and
 * live counters, credentials, and three kinds of outbound calls, with a large set of inbound
 * events. Inbound device queries surface as plain EventHandler events named ...Request, and the
 * matching Send...Response method takes the IDeviceConnection being replied to together with the
 * payload. Broadcast... methods and SendChild...Request methods take only a payload, so the
 * implementation, not the caller, picks the recipients. Most child requests have a same-named
 * ...Response event. The interface holds no state itself and fixes no call order.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Interfaces;

/// <summary>
/// Inherits IModule, so an implementer must satisfy those members as well as everything declared
/// here.
/// </summary>
public interface IServiceModule : IModule
{
    // --- Server binding ---
    int Port { get; }

    // --- Configuration ---
    bool IsCompressed { get; set; }
    /// <summary>
    /// IsCompressed and IsEncrypted are independent settable flags; the contract does not say
    /// whether changing either affects connections that are already open.
    /// </summary>
    bool IsEncrypted { get; set; }
    /// <summary>
    /// Limits are long, like the counters below, so each Allowed...Connections value can be
    /// compared directly with GuestConnections, ValidatedConnections or ChildConnections. The
    /// contract sets no range, so zero or negative limits are not rejected at this level.
    /// </summary>
    long AllowedGuestConnections { get; set; }
    long AllowedValidatedConnections { get; set; }
    /// <summary>
    /// This limit pairs with ChildConnections; IncomingConnections has no Allowed... counterpart.
    /// </summary>
    long AllowedChildConnections { get; set; }

    // --- Credentials ---
    string Password { get; set; }
    /// <summary>
    /// ParentUserName and ParentPassword form a credential pair separate from Password; the
    /// contract does not say which connection reads them.
    /// </summary>
    string ParentUserName { get; set; }
    string ParentPassword { get; set; }

    // --- Connection stats ---
    int APIVersion { get; }
    /// <summary>
    /// These counters have getters only, so callers can observe them but only the implementation
    /// changes them. IncomingConnections is listed apart from the guest, validated and child
    /// counts, and nothing here ties it to their sum.
    /// </summary>
    long IncomingConnections { get; }
    long GuestConnections { get; }
    long ValidatedConnections { get; }
    long ChildConnections { get; }

    // --- Response methods: send response to specific device ---
    void SendDriverOnlineRegistrationResponse(IDeviceConnection deviceConnection,
        Methods.DriverOnlineRegistrationResponse driverOnlineRegistrationResponse);

    void SendDriverOnlineRegistrationUpdateResponse(IDeviceConnection deviceConnection,
        Methods.DriverOnlineRegistrationUpdateResponse driverOnlineRegistrationUpdateResponse);

    void SendDriverRaceClassTransponderAddResponse(IDeviceConnection deviceConnection,
        Methods.DriverRaceClassTransponderAddResponse driverRaceClassTransponderAddResponse);

    /// <summary>
    /// No separate by-event transponder response exists, so both DriverRaceClassTransponderRequest
    /// and DriverRaceClassTranspondersByEventRequest have only this method to reply through.
    /// </summary>
    void SendDriverRaceClassTransponderResponse(IDeviceConnection deviceConnection,
        Methods.DriverRaceClassTransponderResponse driverRaceClassTransponderResponse);

    void SendEventDriverRaceClassTransponderRentalAddResponse(IDeviceConnection deviceConnection,
        Methods.EventDriverRaceClassTransponderRentalAddResponse eventDriverRaceClassTransponderRentalAddResponse);

    void SendEventDriverRaceClassTransponderRentalsResponse(IDeviceConnection deviceConnection,
        Methods.EventDriverRaceClassTransponderRentalsResponse eventDriverRaceClassTransponderRentalsResponse);

    /// <summary>
    /// Replies to EventRequest; the ByDriver and ByDateRangeDriver lookups below each have their
    /// own response type.
    /// </summary>
    void SendEventResponse(IDeviceConnection deviceConnection, Methods.EventResponse eventResponse);

    void SendEventByDriverResponse(IDeviceConnection deviceConnection,
        Methods.EventByDriverResponse eventByDriverResponse);

    void SendEventByDateRangeDriverResponse(IDeviceConnection deviceConnection,
        Methods.EventByDateRangeDriverResponse eventByDateRangeDriverResponse);

    /// <summary>
    /// The false start, finish and start race responses correspond to FalseStartRaceRequest,
    /// FinishRaceRequest and StartRaceRequest.
    /// </summary>
    void SendFalseStartRaceResponse(IDeviceConnection deviceConnection,
        Methods.FalseStartRaceResponse falseStartRaceResponse);

    void SendFinishRaceResponse(IDeviceConnection deviceConnection,
        Methods.FinishRaceResponse finishRaceResponse);

    /// <summary>
    /// Every Live... response sent to one connection here also has a Broadcast... method taking the
    /// same payload type, so one built response object can go to a single device or to many.
    /// </summary>
    void SendLiveEstimatedPositionResponse(IDeviceConnection deviceConnection,
        Methods.LiveEstimatedPositionResponse liveEstimatedPositionResponse);

    void SendLiveGPSDriverResponse(IDeviceConnection deviceConnection,
        Methods.LiveGPSDriverResponse liveGPSDriverResponse);

    void SendLiveGPSMapResponse(IDeviceConnection deviceConnection,
        Methods.LiveGPSMapResponse liveGPSMapResponse);

    void SendLivePracticeSessionResponse(IDeviceConnection deviceConnection,
        Methods.LivePracticeSessionResponse livePracticeSessionInformationResponse);

    void SendLivePracticeStateResponse(IDeviceConnection deviceConnection,
        Methods.LivePracticeStateResponse livePracticeStateResponse);

    void SendLivePracticeTimeSyncResponse(IDeviceConnection deviceConnection,
        Methods.LivePracticeTimeSyncResponse livePracticeTimeSyncResponse);

    void SendLiveRaceEntryResponse(IDeviceConnection deviceConnection,
        Methods.LiveRaceEntryResponse liveRaceEntryResponse);

    void SendLiveRaceStateResponse(IDeviceConnection deviceConnection,
        Methods.LiveRaceStateResponse liveRaceStateResponse);

    void SendLiveRaceTimeSyncResponse(IDeviceConnection deviceConnection,
        Methods.LiveRaceTimeSyncResponse liveRaceTimeSyncResponse);

    void SendLiveSettingResponse(IDeviceConnection deviceConnection,
        Methods.LiveSettingResponse liveSettingResponse);

    void SendLiveStateResponse(IDeviceConnection deviceConnection,
        Methods.LiveStateResponse liveStateResponse);

    /// <summary>
    /// One response type serves all five LocalDriverBy... request events, whatever key the lookup
    /// used: association number, class name, permanent car number, name or transponder.
    /// </summary>
    void SendLocalDriverResponse(IDeviceConnection deviceConnection,
        Methods.LocalDriverResponse localDriverResponse);

    void SendLogoutResponse(IDeviceConnection deviceConnection,
        Methods.LogoutResponse logoutResponse);

    void SendOnlineRegistrationSyncChangesResponse(IDeviceConnection deviceConnection,
        Methods.OnlineRegistrationSyncChangesResponse onlineRegistrationSyncChangesResponse);

    void SendMessageResponse(IDeviceConnection deviceConnection,
        Methods.MessageResponse messageResponse);

    void SendPracticeLapResponse(IDeviceConnection deviceConnection,
        Methods.PracticeLapResponse practiceLapResponse);

    void SendPracticeSessionResponse(IDeviceConnection deviceConnection,
        Methods.PracticeSessionResponse practiceSessionResponse);

    void SendRaceByRoundDriverResponse(IDeviceConnection deviceConnection,
        Methods.RaceByRoundDriverResponse raceByRoundDriverResponse);

    void SendRaceByRoundRaceOrderNumberResponse(IDeviceConnection deviceConnection,
        Methods.RaceByRoundRaceOrderNumberResponse raceByRoundRaceOrderNumberResponse);

    /// <summary>
    /// The request counterpart is RaceClassesByEventRequest, whose plural name differs from this
    /// method's.
    /// </summary>
    void SendRaceClassResponse(IDeviceConnection deviceConnection,
        Methods.RaceClassResponse raceClassResponse);

    void SendRaceLapByRaceResultResponse(IDeviceConnection deviceConnection,
        Methods.RaceLapByRaceResultResponse raceLapByRaceResultResponse);

    void SendRaceEntryByDriverEventResponse(IDeviceConnection deviceConnection,
        Methods.RaceEntryByDriverEventResponse raceEntryByDriverEventResponse);

    void SendRaceEntryByDriverResponse(IDeviceConnection deviceConnection,
        Methods.RaceEntryByDriverResponse raceEntryResponse);

    void SendRaceEntryByRacePriorResponse(IDeviceConnection deviceConnection,
        Methods.RaceEntryByRacePriorResponse raceEntryByRacePriorResponse);

    void SendRaceEntryByRaceResponse(IDeviceConnection deviceConnection,
        Methods.RaceEntryByRaceResponse raceEntryByRaceResponse);

    /// <summary>
    /// The five ...ReportPDFRequest events (final results, leaderboard, lineup, practice session,
    /// race result) all share this one response type.
    /// </summary>
    void SendReportPDFResponse(IDeviceConnection deviceConnection,
        Methods.ReportPDFResponse reportPDFResponse);

    void SendRoundByEventDriverResponse(IDeviceConnection deviceConnection,
        Methods.RoundByEventDriverResponse roundByEventDriverResponse);

    void SendStartRaceResponse(IDeviceConnection deviceConnection,
        Methods.StartRaceResponse startRaceResponse);

    void SendTransponderRentalResponse(IDeviceConnection deviceConnection,
        Methods.TransponderRentalResponse transponderRentalResponse);

    void SendWorkstationIDResponse(IDeviceConnection deviceConnection,
        Methods.WorkstationIDResponse workstationIDResponse);

    // --- Child server requests ---
    void SendChildForceBumpUpFinishRequest(Methods.ChildForceBumpUpFinishRequest childForceBumpUpFinishRequest);

    /// <summary>
    /// Unlike the response methods, child requests carry no IDeviceConnection, so the destination
    /// is decided inside the implementation.
    /// </summary>
    void SendChildForceFalseStartNextRaceRequest(Methods.ChildForceFalseStartNextRaceRequest childForceFalseStartNextRaceRequest);

    /// <summary>
    /// Flag add and flag remove requests have no ChildForceFlagAddResponse or
    /// ChildForceFlagRemoveResponse event declared; only the flag change request has a matching
    /// response event.
    /// </summary>
    void SendChildForceFlagAddRequest(Methods.ChildForceFlagAddRequest childForceFlagAddRequest);

    void SendChildForceFlagChangeRequest(Methods.ChildForceFlagChangeRequest childForceFlagChangeRequest);

    void SendChildForceFlagRemoveRequest(Methods.ChildForceFlagRemoveRequest childForceFlagRemoveRequest);

    void SendChildForceRaceChangeRequest(Methods.ChildForceRaceChangeRequest childForceRaceChangeRequest);

    void SendChildForceRaceFalseStartRequest(Methods.ChildForceRaceFalseStartRequest childForceRaceFalseStartRequest);

    void SendChildForceRaceFinishRequest(Methods.ChildForceRaceFinishRequest childForceRaceFinishRequest);

    void SendChildForceRaceStartRequest(Methods.ChildForceRaceStartRequest childForceRaceStartRequest);

    void SendChildForceStartNextRaceRequest(Methods.ChildForceStartNextRaceRequest childForceStartNextRaceRequest);

    void SendChildRemoveTransponderFromLiveRaceEntryRequest(Methods.ChildRemoveTransponderFromLiveRaceEntryRequest childRemoveTransponderFromLiveRaceEntryRequest);

    void SendChildSetBumpUpToRaceEntryRequest(Methods.ChildSetBumpUpToRaceEntryRequest childSetBumpUpToRaceEntryRequest);

    void SendChildSetTransponderToLiveRaceEntryRequest(Methods.ChildSetTransponderToLiveRaceEntryRequest childSetTransponderToLiveRaceEntryRequest);

    /// <summary>
    /// Each child request that has a response event shares its name stem, for example this one with
    /// ChildStartQueuedStaggeredStartsResponse.
    /// </summary>
    void SendChildStartQueuedStaggeredStartsRequest(Methods.ChildStartQueuedStaggeredStartsRequest childStartQueuedStaggeredStartsRequest);

    // --- Broadcasts ---
    void BroadcastLiveEstimatedPositionResponse(Methods.LiveEstimatedPositionResponse liveEstimatedPositionResponse);

    /// <summary>
    /// The payload types match the single-connection Send methods above; the contract does not say
    /// which connections a broadcast reaches or whether it skips any.
    /// </summary>
    void BroadcastLivePracticeSessionResponse(Methods.LivePracticeSessionResponse livePracticeSessionResponse);

    void BroadcastLivePracticeStateResponse(Methods.LivePracticeStateResponse livePracticeStateResponse);

    void BroadcastLivePracticeTimeSyncResponse(Methods.LivePracticeTimeSyncResponse livePracticeTimeSyncResponse);

    void BroadcastLiveRaceEntryResponse(Methods.LiveRaceEntryResponse liveRaceEntryResponse);

    void BroadcastLiveGPSDriverResponse(Methods.LiveGPSDriverResponse liveGPSDriverResponse);

    void BroadcastLiveGPSMapResponse(Methods.LiveGPSMapResponse liveGPSMapResponse);

    void BroadcastLiveRaceStateResponse(Methods.LiveRaceStateResponse liveRaceStateResponse);

    void BroadcastLiveRaceTimeSyncResponse(Methods.LiveRaceTimeSyncResponse liveRaceTimeSyncResponse);

    void BroadcastLiveSettingResponse(Methods.LiveSettingResponse liveSettingResponse);

    void BroadcastLiveStateResponse(Methods.LiveStateResponse liveStateResponse);

    /// <summary>
    /// This is the only broadcast outside the Live... family, and it pairs with
    /// SendMessageResponse.
    /// </summary>
    void BroadcastMessageResponse(Methods.MessageResponse messageResponse);

    // --- Events ---
    event EventHandler ChildForceBumpUpFinishResponse;
    /// <summary>
    /// Every event uses plain EventHandler, so a handler's signature carries only a sender and an
    /// EventArgs; how request data reaches a handler is not fixed by this contract.
    /// </summary>
    event EventHandler ChildForceFalseStartNextRaceResponse;
    /// <summary>
    /// This is the only flag-related response event; flag add and remove requests have none.
    /// </summary>
    event EventHandler ChildForceFlagChangeResponse;
    event EventHandler ChildForceRaceChangeResponse;
    event EventHandler ChildForceRaceFalseStartResponse;
    event EventHandler ChildForceRaceFinishResponse;
    event EventHandler ChildForceRaceStartResponse;
    event EventHandler ChildForceStartNextRaceResponse;
    event EventHandler ChildRemoveTransponderFromLiveRaceEntryResponse;
    event EventHandler ChildSetBumpUpToRaceEntryResponse;
    event EventHandler ChildSetTransponderToLiveRaceEntryResponse;
    event EventHandler ChildStartQueuedStaggeredStartsResponse;
    /// <summary>
    /// From here the events are named ...Request and are the inbound counterparts of the
    /// Send...Response methods. Several requests share one response method, as noted at those
    /// methods.
    /// </summary>
    event EventHandler DriverOnlineRegistrationRequest;
    event EventHandler DriverOnlineRegistrationUpdateRequest;
    event EventHandler DriverRaceClassTransponderAddRequest;
    event EventHandler DriverRaceClassTranspondersByEventRequest;
    event EventHandler DriverRaceClassTransponderRequest;
    event EventHandler EventRequest;
    event EventHandler EventByDriverRequest;
    event EventHandler EventByDateRangeDriverRequest;
    event EventHandler EventDriverRaceClassTransponderRentalAddRequest;
    event EventHandler EventDriverRaceClassTransponderRentalsRequest;
    event EventHandler FalseStartRaceRequest;
    event EventHandler FinalResultsReportPDFRequest;
    event EventHandler FinishRaceRequest;
    event EventHandler LeaderboardReportPDFRequest;
    event EventHandler LineupReportPDFRequest;
    event EventHandler LiveEstimatedPositionRequest;
    event EventHandler LiveGPSDriverRequest;
    event EventHandler LiveGPSMapRequest;
    event EventHandler LivePracticeSessionRequest;
    event EventHandler LivePracticeStateRequest;
    event EventHandler LivePracticeTimeSyncRequest;
    event EventHandler LiveRaceEntryRequest;
    event EventHandler LiveRaceStateRequest;
    event EventHandler LiveRaceTimeSyncRequest;
    event EventHandler LiveSettingRequest;
    event EventHandler LiveStateRequest;
    event EventHandler LocalDriverByAmericanMotorcyclistAssociationNumberRequest;
    event EventHandler LocalDriverByEventRaceClassNameRequest;
    event EventHandler LocalDriverByEventRaceClassPermanentCarNumberRequest;
    event EventHandler LocalDriverByNameRequest;
    event EventHandler LocalDriverByTransponderRequest;
    /// <summary>
    /// No Send method matches this request, so a handler has no reply path through this interface.
    /// </summary>
    event EventHandler ManualPassingRequest;
    event EventHandler OnlineRegistrationSyncChangesRequest;
    event EventHandler PracticeLapRequest;
    event EventHandler PracticeSessionReportPDFRequest;
    event EventHandler PracticeSessionRequest;
    event EventHandler RaceByRoundDriverRequest;
    event EventHandler RaceByRoundRaceOrderNumberRequest;
    /// <summary>
    /// Replied to through SendRaceClassResponse.
    /// </summary>
    event EventHandler RaceClassesByEventRequest;
    event EventHandler RaceEntryByDriverEventRequest;
    event EventHandler RaceEntryByDriverRequest;
    event EventHandler RaceEntryByRacePriorRequest;
    event EventHandler RaceEntryByRaceRequest;
    event EventHandler RaceLapByRaceResultRequest;
    event EventHandler RaceResultReportPDFRequest;
    event EventHandler RoundByEventDriverRequest;
    event EventHandler StartRaceRequest;
    event EventHandler TransponderRentalRequest;
    /// <summary>
    /// C# lets only the declaring class invoke an event, so every event here can be raised only by
    /// the implementing module, never by its subscribers.
    /// </summary>
    event EventHandler WorkstationIDRequest;
}
