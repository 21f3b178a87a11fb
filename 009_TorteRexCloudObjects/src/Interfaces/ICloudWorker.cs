/*
 * Declares the contract for a cloud worker: settings that callers may assign, read-only sync
 * state, lifecycle and batch methods, one-call request methods and change notifications. Callers
 * see only this interface, so it fixes the types passed both ways while all behaviour stays with
 * an implementation. Batch work is handed in through SupplyBatch, which carries a count of syncs
 * left, a list of CloudBatchRequestItem and an error string, and closed with
 * SignalBatchCompleteProcessingDone, which carries nothing. State reported back, such as
 * CloudStatus and ErrorMessage, is get-only here, and ApplyExternalMessage is the member whose
 * parameters match both.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Interfaces
{
    /// <summary>
    /// Only the members in the read/write group can be assigned through this interface; everything
    /// else is read or invoked.
    /// </summary>
    public interface ICloudWorker
    {
        // Properties (read/write)

        string CloudURI { get; set; }
        /// <summary>
        /// These settings have both getter and setter, so a caller holding only the interface can
        /// change them at any time; no range or default is fixed here.
        /// </summary>
        bool IsIgnoringSSLErrors { get; set; }
        int SyncSpeed { get; set; }
        bool IsOffForRacing { get; set; }
        bool IsLoggingVerbose { get; set; }
        bool IsLoggingErrors { get; set; }

        // Properties (read only)

        bool IsActive { get; }
        /// <summary>
        /// Both counters are long, the same type SupplyBatch receives as cloudSyncsLeft.
        /// </summary>
        long CloudSyncsLeft { get; }
        long CloudSyncsInProgress { get; }
        bool IsAPIVerified { get; }
        /// <summary>
        /// Because Cloudy equals Off and Offline equals Error, a value read here matches both names
        /// of each pair, and a switch cannot list both aliases as separate cases without a
        /// duplicate-label compile error.
        /// </summary>
        TorteRex.Cloud.Objects.Enums.CloudStatus CloudStatus { get; }
        /// <summary>
        /// Nullable, so callers must handle the case where no check time is held.
        /// </summary>
        DateTime? LastVersionCheckDateTime { get; }
        string ErrorMessage { get; }

        // Methods

        void Start();
        /// <summary>
        /// ErrorMessage and CloudStatus have no setter on this interface; this method takes a value
        /// for each in one call.
        /// </summary>
        void ApplyExternalMessage(string errorMessage, TorteRex.Cloud.Objects.Enums.CloudStatus cloudStatus);

        /// <summary>
        /// Returns nothing, so the outcome of the check is not visible from the call itself.
        /// </summary>
        void RequestUpdateCheck();
        /// <summary>
        /// The error string travels next to the list, so a single call can carry a batch, an error,
        /// or both; cloudSyncsLeft shares its long type with CloudSyncsLeft.
        /// </summary>
        void SupplyBatch(long cloudSyncsLeft, List<TorteRex.Cloud.Objects.Methods.CloudBatchRequestItem> cloudBatch, string cloudBatchError);
        /// <summary>
        /// Takes no arguments and returns nothing, so it only signals and carries no result data.
        /// </summary>
        void SignalBatchCompleteProcessingDone();
        /// <summary>
        /// Start and Shutdown are both parameterless and void, so neither reports success or
        /// failure to the caller.
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Returns a byte array rather than a decoded object, so any decoding of the retrieved
        /// content is left to the caller.
        /// </summary>
        byte[] ForceLogoRetrieval(string url);

        /// <summary>
        /// Both forced syncs return long?, so a caller must test HasValue before reading the
        /// number.
        /// </summary>
        long? ForceTrackRecordSync(TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Track cloudTrackRequest);
        long? ForceEventRecordSync(TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Event cloudEventRequest);

        /// <summary>
        /// Returns nothing, unlike the request methods below, so no response object reaches the
        /// caller.
        /// </summary>
        void SendRVAPublish(TorteRex.Cloud.Objects.Methods.RVAPublish.RVAPublish RVAPublish);

        // API Methods

        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateBasicResponse> SendAccountAuthenticateBasicRequest(TorteRex.Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateBasicRequest accountAuthenticateBasicRequest);
        /// <summary>
        /// Like the Basic variant above and the methods below, takes one request object and returns
        /// CloudResponse&lt;T&gt; whose T is the matching response type.
        /// </summary>
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateResponse> SendAccountAuthenticateRequest(TorteRex.Cloud.Objects.Methods.AccountAuthenticate.AccountAuthenticateRequest accountAuthenticateRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountGetPoints.AccountGetPointsResponse> SendAccountGetPointsRequest(TorteRex.Cloud.Objects.Methods.AccountGetPoints.AccountGetPointsRequest accountGetPointsRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountProductActivate.AccountProductActivateResponse> SendAccountProductActivateRequest(TorteRex.Cloud.Objects.Methods.AccountProductActivate.AccountProductActivateRequest accountProductActivateRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountStatusUpdate.AccountStatusUpdateResponse> SendAccountStatusUpdateRequest(TorteRex.Cloud.Objects.Methods.AccountStatusUpdate.AccountStatusUpdateRequest accountStatusUpdateRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType.AccountValidateAccountSubscriptionTypeResponse> SendAccountValidateAccountSubscriptionTypeRequest(TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType.AccountValidateAccountSubscriptionTypeRequest accountValidateAccountSubscriptionTypeRequest);
        /// <summary>
        /// The one API method not wrapped in CloudResponse&lt;T&gt;: it returns CloudBatchResponse
        /// directly, so code handling the other responses generically cannot treat this one the
        /// same way.
        /// </summary>
        TorteRex.Cloud.Objects.Methods.CloudBatchResponse SendCloudBatchRequest(TorteRex.Cloud.Objects.Methods.CloudBatchRequest cloudBatchRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudGetData.CloudGetDataRestoreResponse> SendCloudGetDataRestoreRequest(TorteRex.Cloud.Objects.Methods.CloudGetData.CloudGetDataRestoreRequest cloudGetDataRestoreRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudGetData.CloudGetDataTransponderLookupResponse> SendCloudGetDataTransponderLookupRequest(TorteRex.Cloud.Objects.Methods.CloudGetData.CloudGetDataTransponderLookupRequest cloudGetDataTransponderLookupRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudGetGlobalTablesResponse> SendCloudGetGlobalTablesRequest(TorteRex.Cloud.Objects.Methods.CloudGetGlobalTablesRequest cloudGetGlobalTablesRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudPushFileToS3Response> SendCloudPushFileToS3Request(TorteRex.Cloud.Objects.Methods.CloudPushFileToS3Request cloudPushFileToS3Request);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudPushGPSTrackerMapResponse> SendCloudGPSTrackerMapRequest(TorteRex.Cloud.Objects.Methods.CloudPushGPSTrackerMapRequest cloudPushGPSTrackerMapRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesResponse> SendCloudSeries(TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesRequest cloudPushSeriesRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesResultResponse> SendCloudSeriesResults(TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesResultRequest cloudPushSeriesResultRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent.TorteRexVersionGetCurrentResponse> SendTorteRexVersionGetCurrentRequest(TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent.TorteRexVersionGetCurrentRequest torteRexVersionGetCurrentRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion.TorteRexVersionGetVersionResponse> SendTorteRexVersionGetVersionRequest(TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion.TorteRexVersionGetVersionRequest torteRexVersionGetVersionRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.GetSMSCredits.NotificationGetSMSCreditsResponse> SendNotificationGetSMSCreditsRequest(TorteRex.Cloud.Objects.Methods.GetSMSCredits.NotificationGetSMSCreditsRequest notificationGetSMSCreditsRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.NotificationSendSMS.NotificationSendSMSResponse> SendNotificationSendSMSRequest(TorteRex.Cloud.Objects.Methods.NotificationSendSMS.NotificationSendSMSRequest notificationSendSMSRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.NotificationSendToAdmins.NotificationSendToAdminsResponse> SendNotificationSendToAdminsRequest(TorteRex.Cloud.Objects.Methods.NotificationSendToAdmins.NotificationSendToAdminsRequest notificationSendToAdminsRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.NotificationSMS.NotificationSMSResponse> SendNotificationSMSRequest(TorteRex.Cloud.Objects.Methods.NotificationSMS.NotificationSMSRequest notificationSMSRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.PingGet.PingGetResponse> SendPingGetRequest(TorteRex.Cloud.Objects.Methods.PingGet.PingGetRequest pingGetRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber.RegistrationAddUserToEventBy3rdPartyMembershipNumberResponse> SendRegistrationAddUserToEventBy3rdPartyMembershipNumberRequest(TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber.RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest registrationAddUserToEventBy3rdPartyMembershipNumberRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents.RegistrationGetAvailableEventsResponse> SendRegistrationGetAvailableEventsRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents.RegistrationGetAvailableEventsRequest registrationGetAvailableEventsRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEvent.RegistrationGetEventResponse> SendRegistrationGetEventRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetEvent.RegistrationGetEventRequest registrationGetEventRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses.RegistrationGetEventClassesResponse> SendRegistrationGetEventClassesRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses.RegistrationGetEventClassesRequest registrationGetEventClassesRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms.RegistrationGetEventContingencyProgramsResponse> SendRegistrationGetEventContingencyProgramsRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms.RegistrationGetEventContingencyProgramsRequest registrationGetEventContingencyProgramsRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders.RegistrationGetEventDriverRentalTranspondersResponse> SendRegistrationGetEventDriverRentalTranspondersRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders.RegistrationGetEventDriverRentalTranspondersRequest registrationGetEventDriverRentalTranspondersRequest);
        TorteRex.Cloud.Objects.Methods.CloudResponse<TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsResponse> SendRegistrationGetEventRegistrationsRequest(TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations.RegistrationGetEventRegistrationsRequest registrationGetEventRegistrationssRequest);

        // Events

        event EventHandler StatusChanged;
        /// <summary>
        /// Every event uses the non-generic EventHandler, so handlers receive plain EventArgs; a
        /// richer payload such as VersionCheckEventArgs arrives typed as EventArgs and must be cast
        /// with as or is before its response property can be read.
        /// </summary>
        event EventHandler SessionExpired;
        event EventHandler VersionCheckReceived;
        event EventHandler PlanTypeCheckReceived;
        event EventHandler RequestBatch;
        event EventHandler SyncUpdate;
        event EventHandler SyncSpeedUpdate;
        event EventHandler BatchComplete;
        event EventHandler LogUpdate;
    }
}
