/*
 * Keeps local records in step with a cloud REST service through a loop in Start. On each pass it
 * runs any due version and subscription checks, pings the service if needed, and raises
 * RequestBatch. It then blocks until the host hands over records through SupplyBatch, posts them
 * to cloud/batch, raises BatchComplete with the per-item results, and blocks again until the host
 * calls SignalBatchCompleteProcessingDone. Three AutoResetEvents tie the loop to the host: one for
 * each handshake, and one that cuts short the pause between passes, which SyncSpeed,
 * IsOffForRacing and Shutdown set. The Send methods are single blocking calls that share the
 * loop's transport, cookie container and error handling.
 */
using TorteRex.Cloud.Objects.Enums;
using TorteRex.Cloud.Objects.EventArguments;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.Cloud.Objects.Methods.AccountAuthenticate;
using TorteRex.Cloud.Objects.Methods.AccountGetPoints;
using TorteRex.Cloud.Objects.Methods.AccountProductActivate;
using TorteRex.Cloud.Objects.Methods.AccountStatusUpdate;
using TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType;
using TorteRex.Cloud.Objects.Methods.CloudGetData;
using TorteRex.Cloud.Objects.Methods.CloudPushSeries;
using TorteRex.Cloud.Objects.Methods.GetSMSCredits;
using TorteRex.Cloud.Objects.Methods.NotificationSendSMS;
using TorteRex.Cloud.Objects.Methods.NotificationSendToAdmins;
using TorteRex.Cloud.Objects.Methods.NotificationSMS;
using TorteRex.Cloud.Objects.Methods.PingGet;
using TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber;
using TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents;
using TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEvent;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations;
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent;
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TorteRex.Cloud
{
    /// <summary>
    /// The link to the TorteRex cloud REST API: a long-lived sync loop (run Start on its own
    /// thread) that asks the host for batches through RequestBatch and posts them to cloud/batch,
    /// plus one blocking method a remote call. Every call is a JSON POST to
    /// {CloudURI}/{noun}/{verb} answered by a CloudResponse envelope (state 1 is success).
    /// A transport failure returns null and sets the Error status.
    /// </summary>
    public class CloudWorker : ICloudWorker
    {
        #region Constants

        /// <summary>
        /// Both HTTP limits are 60 s: Timeout bounds getting the request stream and the response,
        /// and ReadWriteTimeout bounds each stream read or write, so one call can take longer than
        /// 60 s in total.
        /// </summary>
        private const int HTTPWEBREQUEST_TIMEOUT = 60000;
        private const int HTTPWEBREQUEST_READWRITETIMEOUT = 60000;
        /// <summary>
        /// Pause after any failure, and also the poll interval while syncing is off, because the
        /// off branch of Start waits with this same value.
        /// </summary>
        private const int RETRY_AFTER_ERROR_TIMEOUT = 30000;
        /// <summary>
        /// Written into every batch body and into the requests whose Send methods set api_version;
        /// here it is 1.
        /// </summary>
        private const long API_VERSION = 1;

        #endregion

        #region Fields

        /// <summary>
        /// Default base address; setting CloudURI to a different value replaces it and forces a new
        /// ping before the next batch.
        /// </summary>
        private string _cloudURI = "https://cloud.torterex.example";
        private readonly SoftwareEdition? _softwareEdition;
        private readonly string _product;
        /// <summary>
        /// Periods in milliseconds for RunScheduledChecks; 0 or less skips that check entirely.
        /// </summary>
        private readonly int _versionCheckMilliseconds;
        private readonly int _planTypeCheckMilliseconds;
        /// <summary>
        /// Times of the last checks, in UTC; null until the first one, which makes the first pass
        /// of Start run each enabled check at once.
        /// </summary>
        private DateTime? _lastPlanTypeCheckDateTime;
        private DateTime? _lastVersionCheckDateTime;
        /// <summary>
        /// Shared by every POST made through TransmitToAPI, so cookies the cloud sets on one reply
        /// go out with later calls; ForceLogoRetrieval does not use it.
        /// </summary>
        private readonly CookieContainer _cookieContainer;

        private bool _isActive = false;
        private bool _isIgnoringSSLErrors = false;
        /// <summary>
        /// Current speed setting, 1 to 10 in the ChangeSyncSpeed table; starts at 5.
        /// </summary>
        private int _syncSpeed;
        private bool _isOffForRacing = false;
        /// <summary>
        /// Set true by a successful ping in Start and back to false when CloudURI changes; while
        /// false, each pass pings before asking for a batch.
        /// </summary>
        private bool _isAPIVerified = false;
        /// <summary>
        /// Count reported by the host through SupplyBatch; the worker only stores it and raises
        /// SyncUpdate.
        /// </summary>
        private long _cloudSyncsLeft;
        private CloudStatus _cloudStatus;
        private string _errorMessage;
        private string _cloudBatchError;
        /// <summary>
        /// The latest batch handed over by SupplyBatch, or null when the host supplied none. It
        /// stays in place after posting, so CloudSyncsInProgress keeps its count until the next
        /// SupplyBatch replaces it.
        /// </summary>
        private List<CloudBatchRequestItem> _cloudBatchRequestItems;
        /// <summary>
        /// _batchMax is the most records the host is asked for, and _batchDelay is the pause in ms
        /// after a clean pass; ChangeSyncSpeed sets both.
        /// </summary>
        private int _batchMax;
        private int _batchDelay;
        /// <summary>
        /// True after a refused batch or a failed item. It shrinks the next request to one record
        /// and makes the next pause the 30 s retry; only a batch whose items all succeed clears it.
        /// </summary>
        private bool _isErrorReturned;
        /// <summary>
        /// Start blocks on each handshake event with no timeout: SupplyBatch sets
        /// _receivedBatchEvent and SignalBatchCompleteProcessingDone sets
        /// _receivedBatchCompletedEvent. A host that never answers keeps the loop waiting until
        /// Shutdown sets them.
        /// </summary>
        private AutoResetEvent _receivedBatchEvent;
        private AutoResetEvent _receivedBatchCompletedEvent;
        /// <summary>
        /// Ends a WaitDelay pause early. Because it is an AutoResetEvent, a Set made while the loop
        /// is not waiting stays signalled, so the next pause ends at once and the event then
        /// resets.
        /// </summary>
        private AutoResetEvent _batchDelayEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// versionCheckMilliseconds and planTypeCheckMilliseconds are the periods of the automatic
        /// version and subscription checks; 0 turns that check off.
        /// </summary>
        public CloudWorker(SoftwareEdition softwareEdition, string product, int versionCheckMilliseconds, int planTypeCheckMilliseconds) : this(product, versionCheckMilliseconds, planTypeCheckMilliseconds)
        {
            _softwareEdition = softwareEdition;
        }

        /// <summary>
        /// The constructor without an edition; the other constructor chains here first and then
        /// stores the edition.
        /// </summary>
        public CloudWorker(string product, int versionCheckMilliseconds, int planTypeCheckMilliseconds)
        {
            _product = product;
            _versionCheckMilliseconds = versionCheckMilliseconds;
            _planTypeCheckMilliseconds = planTypeCheckMilliseconds;
            _cookieContainer = new CookieContainer();
            // Status starts as Off and no event is raised here; StatusChanged first fires when
            // Start runs.
            _cloudStatus = CloudStatus.Off;
            _cloudSyncsLeft = 0;
            _receivedBatchEvent = new AutoResetEvent(false);
            _receivedBatchCompletedEvent = new AutoResetEvent(false);
            _batchDelayEvent = new AutoResetEvent(false);
            // Speed 5 gives batches of up to 10 records with 2000 ms between clean passes.
            // ChangeSyncSpeed is called directly, since the field is already 5 and the SyncSpeed
            // setter would do nothing for an unchanged value.
            _syncSpeed = 5;
            ChangeSyncSpeed(_syncSpeed);
            _errorMessage = string.Empty;
            _cloudBatchError = string.Empty;
            _isErrorReturned = false;
            // Error logging is on by default; request and reply bodies are logged only once
            // IsLoggingVerbose is set.
            this.IsLoggingErrors = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only a real change clears the ping flag, so assigning the same address again keeps the
        /// current verification.
        /// </summary>
        public string CloudURI
        {
            get { return _cloudURI; }
            set
            {
                if (_cloudURI != value)
                {
                    _cloudURI = value;
                    _isAPIVerified = false;
                }
            }
        }

        /// <summary>
        /// Read by ApplySSLSetting for each request built after it changes.
        /// </summary>
        public bool IsIgnoringSSLErrors
        {
            get { return _isIgnoringSSLErrors; }
            set { _isIgnoringSSLErrors = value; }
        }

        /// <summary>
        /// 1 is the off setting (the toggle in the main window uses 1 and 5); 2 to 10 choose the
        /// batch size and the pause between batches.
        /// </summary>
        public int SyncSpeed
        {
            get { return _syncSpeed; }
            set
            {
                if (_syncSpeed != value)
                {
                    _syncSpeed = value;
                    ChangeSyncSpeed(value);
                    OnSyncSpeedUpdate();
                    // Ends the pause only; a batch is released by SupplyBatch alone.
                    _batchDelayEvent.Set();
                }
            }
        }

        /// <summary>
        /// Changing it wakes any pause so Start reacts at once. Turning it on sends the loop to the
        /// Off branch; turning it off lets the loop request a batch without waiting out the 30 s
        /// off-branch pause.
        /// </summary>
        public bool IsOffForRacing
        {
            get { return _isOffForRacing; }
            set
            {
                if (_isOffForRacing != value)
                {
                    _isOffForRacing = value;
                    _batchDelayEvent.Set();
                }
            }
        }

        public bool IsLoggingVerbose { get; set; }
        public bool IsLoggingErrors { get; set; }

        public bool IsActive { get { return _isActive; } }
        public long CloudSyncsLeft { get { return _cloudSyncsLeft; } }

        /// <summary>
        /// Size of the last supplied batch; 0 before any batch or after a null one, and it does not
        /// drop to 0 once the batch is posted.
        /// </summary>
        public long CloudSyncsInProgress
        {
            get
            {
                if (_cloudBatchRequestItems == null)
                    return 0;

                return _cloudBatchRequestItems.Count;
            }
        }

        public bool IsAPIVerified { get { return _isAPIVerified; } }
        public CloudStatus CloudStatus { get { return _cloudStatus; } }
        public DateTime? LastVersionCheckDateTime { get { return _lastVersionCheckDateTime; } }
        public string ErrorMessage { get { return _errorMessage; } }

        #endregion

        #region Methods - Start Stop

        //
        // To initiate cloud syncing, run this method in a thread; Shutdown ends it.
        //
        public void Start()
        {
            // Raises StatusChanged before the first SetStatus, so listeners see IsActive true with
            // whatever status is current.
            _isActive = true;
            OnStatusChanged();

            // Each pass ends through continue or by reaching the bottom. The loop is left only
            // through the loop test and the break checks after blocking waits, all driven by
            // Shutdown clearing _isActive.
            while (_isActive)
            {
                try
                {
                    // Runs first on every pass, so scheduled checks still happen while syncing is
                    // off. Their timing is rounded up to the next pass, for example in 30 s steps
                    // in the Off branch.
                    RunScheduledChecks();

                    // Syncing is off at speed 1, while racing, and when no host answers batches
                    // (RaceVision uses the worker for version checks only).
                    if (_syncSpeed <= 1 || _isOffForRacing || RequestBatch == null)
                    {
                        // Clears the message, so an earlier error no longer shows while syncing is
                        // off.
                        SetStatus(CloudStatus.Off, string.Empty);
                        WaitDelay(RETRY_AFTER_ERROR_TIMEOUT);
                        continue;
                    }

                    if (!_isAPIVerified)
                    {
                        // A null reply, from no connection or an unparsable body, counts as a
                        // failed ping. The null-conditional operators carry that through to the
                        // message, which falls back to the one already stored.
                        CloudResponse<PingGetResponse> pingGetResponse = SendPingGetRequest(new PingGetRequest());
                        _isAPIVerified = pingGetResponse?.state == 1;

                        if (!_isAPIVerified)
                        {
                            SetStatus(CloudStatus.Error, pingGetResponse?.error?.message ?? _errorMessage);
                            WaitDelay(RETRY_AFTER_ERROR_TIMEOUT);
                            continue;
                        }
                    }

                    // Request the next batch; the host answers through SupplyBatch
                    Task.Run(() => OnRequestBatch());
                    // Blocks with no timeout until SupplyBatch or Shutdown sets the event. A
                    // SupplyBatch made before this wait begins still counts, because the event
                    // stays set until a wait consumes it.
                    _receivedBatchEvent.WaitOne();

                    // Shutdown sets every event to release this wait, so the batch fields may hold
                    // old values; the loop leaves without using them.
                    if (!_isActive)
                        break;

                    // An error text from the host takes priority over a null batch; in both cases
                    // nothing is posted and the loop retries after 30 s.
                    if (!string.IsNullOrEmpty(_cloudBatchError) || _cloudBatchRequestItems == null)
                    {
                        SetStatus(CloudStatus.Error, string.IsNullOrEmpty(_cloudBatchError) ? "Cloud syncing generated an empty batch in error.  Please contact TorteRex support." : _cloudBatchError);
                        WaitDelay(RETRY_AFTER_ERROR_TIMEOUT);
                        continue;
                    }

                    // An empty batch means nothing is waiting: report Completed and poll again
                    // after the speed delay, for example 2000 ms at speed 5.
                    if (_cloudBatchRequestItems.Count == 0)
                    {
                        SetStatus(CloudStatus.Completed, string.Empty);
                        WaitDelay(_batchDelay);
                        continue;
                    }

                    SetStatus(CloudStatus.Syncing, string.Empty);

                    // The host's list is sent as it is; the worker does not trim it to BatchMax.
                    CloudBatchRequest cloudBatchRequest = new CloudBatchRequest();
                    cloudBatchRequest.api_version = API_VERSION;
                    cloudBatchRequest.items = _cloudBatchRequestItems;

                    // Blocks for up to the HTTP timeouts.
                    CloudBatchResponse cloudBatchResponse = SendCloudBatchRequest(cloudBatchRequest);

                    if (cloudBatchResponse == null || cloudBatchResponse.state != 1)
                    {
                        // A null response has already set the status and message.
                        if (cloudBatchResponse != null)
                        {
                            SetStatus(CloudStatus.Error, cloudBatchResponse.error?.message ?? "The cloud refused the batch.");
                        }
                        // Makes the next request ask for one record and keeps the 30 s wait on
                        // later passes until a clean batch.
                        _isErrorReturned = true;
                        WaitDelay(RETRY_AFTER_ERROR_TIMEOUT);
                        continue;
                    }

                    // A successful envelope without data or items becomes an empty list, which has
                    // no failed item and so moves the status to Waiting.
                    List<CloudBatchResponseDataItem> cloudBatchResponseDataItems = cloudBatchResponse.data?.items ?? new List<CloudBatchResponseDataItem>();

                    // Only the first failing item is reported, as its type, sid and message, for
                    // example "Track 12: " followed by the message; every item, failed or not,
                    // still goes to BatchComplete.
                    CloudBatchResponseDataItem failedItem = cloudBatchResponseDataItems.Where(x => x.state != 1).FirstOrDefault();
                    if (failedItem != null)
                    {
                        SetStatus(CloudStatus.Error, string.Format("{0} {1}: {2}", failedItem.type, failedItem.sid, failedItem.error?.message));
                        _isErrorReturned = true;
                    }
                    else
                    {
                        SetStatus(CloudStatus.Waiting, string.Empty);
                        _isErrorReturned = false;
                    }

                    // The results go to the host on a pool thread, and the loop then blocks until
                    // SignalBatchCompleteProcessingDone. The host therefore finishes handling this
                    // batch before the next one is requested.
                    Task.Run(() => OnBatchComplete(cloudBatchResponseDataItems));
                    _receivedBatchCompletedEvent.WaitOne();

                    if (!_isActive)
                        break;

                    // A failed item means a 30 s pause; a clean batch uses the speed delay, which
                    // a speed change can cut short.
                    WaitDelay(_isErrorReturned ? RETRY_AFTER_ERROR_TIMEOUT : _batchDelay);
                }
                catch (Exception e)
                {
                    // An exception raised after Shutdown ends the loop without being reported.
                    if (!_isActive)
                        break;

                    SetStatus(CloudStatus.Error, "An error has occurred while syncing.  Please contact TorteRex support." + Environment.NewLine + e.Message);
                    WaitDelay(RETRY_AFTER_ERROR_TIMEOUT);
                }
            }

            // Set directly, with no StatusChanged; the message from the last pass is left in
            // place.
            _cloudStatus = CloudStatus.Off;
        }

        /// <summary>
        /// Clearing the flag alone would leave Start blocked on a handshake, so every event is set.
        /// Each wait then returns and the loop leaves at its next _isActive check.
        /// </summary>
        public void Shutdown()
        {
            _isActive = false;

            ResetAllAutoResetEvents();
        }

        /// <summary>
        /// Lets the host show its own status and message. It raises StatusChanged even when the
        /// loop is not running, and the loop's next SetStatus overwrites both values.
        /// </summary>
        public void ApplyExternalMessage(string errorMessage, CloudStatus cloudStatus)
        {
            _errorMessage = errorMessage;
            _cloudStatus = cloudStatus;

            OnStatusChanged();
        }

        /// <summary>
        /// The host's answer to RequestBatch. A non-empty cloudBatchError or a null cloudBatch
        /// turns the pass into an error with a 30 s retry; an empty list means nothing to send.
        /// </summary>
        public void SupplyBatch(long cloudSyncsLeft, List<CloudBatchRequestItem> cloudBatch, string cloudBatchError)
        {
            _cloudSyncsLeft = cloudSyncsLeft;

            // SyncUpdate is raised on the caller's thread before the batch is stored, so its
            // handlers still see the previous batch through CloudSyncsInProgress.
            OnSyncUpdate();

            _cloudBatchError = cloudBatchError;
            _cloudBatchRequestItems = cloudBatch;

            // Set last, after both fields are written, so Start reads this call's values once its
            // wait returns.
            _receivedBatchEvent.Set();
        }

        /// <summary>
        /// Needs one call for each BatchComplete; until then Start stays blocked.
        /// </summary>
        public void SignalBatchCompleteProcessingDone()
        {
            _receivedBatchCompletedEvent.Set();
        }

        /// <summary>
        /// Asks for the current version of this product; the answer (null when none came)
        /// arrives through VersionCheckReceived.
        /// </summary>
        public void RequestUpdateCheck()
        {
            // Runs on a pool thread, so it can overlap a scheduled check on the loop thread. It
            // also restarts the version-check period, since CheckVersion records the time.
            Task.Run(() => CheckVersion());
        }

        #endregion

        #region Methods - Private

        /// <summary>
        /// Called at the top of each pass of Start on the loop thread; each call inside can block
        /// for up to the HTTP timeouts.
        /// </summary>
        private void RunScheduledChecks()
        {
            // Due when the check is enabled and has either never run or is at least one period
            // old. For example, with a 3,600,000 ms period, a check made 3,599,000 ms ago waits
            // for a later pass.
            if (_versionCheckMilliseconds > 0 && (_lastVersionCheckDateTime == null || (DateTime.UtcNow - _lastVersionCheckDateTime.Value).TotalMilliseconds >= _versionCheckMilliseconds))
            {
                CheckVersion();
            }

            if (_planTypeCheckMilliseconds > 0 && (_lastPlanTypeCheckDateTime == null || (DateTime.UtcNow - _lastPlanTypeCheckDateTime.Value).TotalMilliseconds >= _planTypeCheckMilliseconds))
            {
                // Recorded before the call, so a failed check also waits a full period before the
                // next try.
                _lastPlanTypeCheckDateTime = DateTime.UtcNow;

                CloudResponse<AccountValidateAccountSubscriptionTypeResponse> response = SendAccountValidateAccountSubscriptionTypeRequest(new AccountValidateAccountSubscriptionTypeRequest());

                // Only an answered check is passed on; a refused or failed one changes nothing.
                if (response?.state == 1 && response.data != null)
                {
                    OnPlanTypeCheckReceived(response.data);
                }
            }
        }

        private void CheckVersion()
        {
            TorteRexVersionGetCurrentRequest request = new TorteRexVersionGetCurrentRequest();
            request.product = _product;

            CloudResponse<TorteRexVersionGetCurrentResponse> response = SendTorteRexVersionGetCurrentRequest(request);

            // Recorded after the call, whether it succeeded or not, so a failure is not retried
            // until the period passes again.
            _lastVersionCheckDateTime = DateTime.UtcNow;

            // Listeners receive null for a transport failure, an unparsable reply or a refused
            // one, and the reply's data otherwise.
            OnVersionCheckReceived(response?.state == 1 ? response.data : null);
        }

        /// <summary>
        /// The fields are always updated, but StatusChanged is raised only while the loop runs, so
        /// status changes after Shutdown raise no event.
        /// </summary>
        private void SetStatus(CloudStatus cloudStatus, string errorMessage)
        {
            _cloudStatus = cloudStatus;
            _errorMessage = errorMessage;

            if (!_isActive)
                return;

            OnStatusChanged();
        }

        /// <summary>
        /// Returns at once when the loop is stopping. Otherwise the wait ends after the given
        /// milliseconds, or earlier when SyncSpeed, IsOffForRacing or Shutdown sets the delay
        /// event.
        /// </summary>
        private void WaitDelay(int milliseconds)
        {
            if (!_isActive)
                return;

            _batchDelayEvent.WaitOne(milliseconds);
        }

        /// <summary>
        /// Higher speeds send more records with shorter pauses; for example, speed 3 asks for 4
        /// records and waits 15000 ms after a clean pass.
        /// </summary>
        private void ChangeSyncSpeed(int speed)
        {
            switch (speed)
            {
                // These values are set, but Start treats speed 1 as off and requests no batch at
                // it.
                case (1):
                    _batchMax = 1;
                    _batchDelay = 60000;
                    break;
                case (2):
                    _batchMax = 2;
                    _batchDelay = 30000;
                    break;
                case (3):
                    _batchMax = 4;
                    _batchDelay = 15000;
                    break;
                case (4):
                    _batchMax = 7;
                    _batchDelay = 10000;
                    break;
                case (5):
                    _batchMax = 10;
                    _batchDelay = 2000;
                    break;
                case (6):
                    _batchMax = 15;
                    _batchDelay = 2000;
                    break;
                case (7):
                    _batchMax = 20;
                    _batchDelay = 2000;
                    break;
                case (8):
                    _batchMax = 25;
                    _batchDelay = 2000;
                    break;
                case (9):
                    _batchMax = 35;
                    _batchDelay = 2000;
                    break;
                case (10):
                    _batchMax = 50;
                    _batchDelay = 2000;
                    break;
                // A speed outside 1 to 10 leaves _batchMax and _batchDelay at their previous
                // values, while _syncSpeed holds the new number.
                default:
                    break;
            }
        }

        /// <summary>
        /// Each event is set rather than reset: every blocked WaitOne returns, and an event with no
        /// waiter stays signalled.
        /// </summary>
        private void ResetAllAutoResetEvents()
        {
            _receivedBatchEvent.Set();
            _receivedBatchCompletedEvent.Set();
            _batchDelayEvent.Set();
        }

        #endregion

        #region Methods - Direct Sends

        /// <summary>
        /// A plain GET to any address, outside the cloud base address and without the cookie
        /// container; the whole body is read into memory.
        /// </summary>
        public byte[] ForceLogoRetrieval(string url)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                webRequest.Method = "GET";
                webRequest.Timeout = HTTPWEBREQUEST_TIMEOUT;
                webRequest.ReadWriteTimeout = HTTPWEBREQUEST_READWRITETIMEOUT;
                ApplySSLSetting(webRequest);

                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception e)
            {
                // Any failure, including an HTTP error status, is logged under the address and
                // returns null; status and message are not touched.
                OnLogError(url, e.Message);
                return null;
            }
        }

        /// <summary>
        /// The Force record methods push one record right away, outside the loop, and return its
        /// cloud id or null.
        /// </summary>
        public long? ForceTrackRecordSync(TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Track cloudTrackRequest)
        {
            return ForceRecordSync("Track", cloudTrackRequest);
        }

        public long? ForceEventRecordSync(TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects.Event cloudEventRequest)
        {
            return ForceRecordSync("Event", cloudEventRequest);
        }

        /// <summary>
        /// Sends one record as a batch of one, outside the sync loop, and hands back the id the
        /// cloud gave it.
        /// </summary>
        private long? ForceRecordSync(string type, object data)
        {
            CloudBatchRequest cloudBatchRequest = new CloudBatchRequest();
            cloudBatchRequest.api_version = API_VERSION;
            cloudBatchRequest.items = new List<CloudBatchRequestItem>() { new CloudBatchRequestItem() { sid = 0, type = type, data = data } };

            CloudBatchResponse cloudBatchResponse = SendCloudBatchRequest(cloudBatchRequest);
            if (cloudBatchResponse?.state != 1)
                return null;

            // Picks the first successful item of the same type. The result is null when the
            // transport failed, the envelope state is not 1, or no such item came back.
            CloudBatchResponseDataItem item = cloudBatchResponse.data?.items?.Where(x => x.state == 1 && x.type == type).FirstOrDefault();
            if (item == null)
                return null;

            return item.gid;
        }

        /// <summary>
        /// A refused reply is logged here. A transport failure was already logged and set the Error
        /// status inside TransmitToAPI, and nothing is returned either way.
        /// </summary>
        public void SendRVAPublish(TorteRex.Cloud.Objects.Methods.RVAPublish.RVAPublish RVAPublish)
        {
            CloudResponse<object> response = TransmitObjectToAPI<TorteRex.Cloud.Objects.Methods.RVAPublish.RVAPublish, object>(RVAPublish, @"rva", @"publish");
            if (response != null && response.state != 1)
            {
                OnLogError(@"rva/publish", response.error?.message);
            }
        }

        #endregion

        #region API Methods

        /// <summary>
        /// Each Send method below is one blocking POST to its noun and verb. It returns the
        /// envelope, or null on a transport or parse failure.
        /// </summary>
        public CloudResponse<AccountAuthenticateBasicResponse> SendAccountAuthenticateBasicRequest(AccountAuthenticateBasicRequest accountAuthenticateBasicRequest)
        {
            return TransmitObjectToAPI<AccountAuthenticateBasicRequest, AccountAuthenticateBasicResponse>(accountAuthenticateBasicRequest, @"account", @"authenticateBasic");
        }

        /// <summary>
        /// This request gets api_version written into the caller's object before sending, as do the
        /// data-restore, transponder, GPS map and series requests below.
        /// </summary>
        public CloudResponse<AccountAuthenticateResponse> SendAccountAuthenticateRequest(AccountAuthenticateRequest accountAuthenticateRequest)
        {
            accountAuthenticateRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<AccountAuthenticateRequest, AccountAuthenticateResponse>(accountAuthenticateRequest, @"account", @"authenticate");
        }

        public CloudResponse<AccountGetPointsResponse> SendAccountGetPointsRequest(AccountGetPointsRequest accountGetPointsRequest)
        {
            return TransmitObjectToAPI<AccountGetPointsRequest, AccountGetPointsResponse>(accountGetPointsRequest, @"account", @"getPoints");
        }

        public CloudResponse<AccountProductActivateResponse> SendAccountProductActivateRequest(AccountProductActivateRequest accountProductActivateRequest)
        {
            return TransmitObjectToAPI<AccountProductActivateRequest, AccountProductActivateResponse>(accountProductActivateRequest, @"account", @"productActivate");
        }

        public CloudResponse<AccountStatusUpdateResponse> SendAccountStatusUpdateRequest(AccountStatusUpdateRequest accountStatusUpdateRequest)
        {
            return TransmitObjectToAPI<AccountStatusUpdateRequest, AccountStatusUpdateResponse>(accountStatusUpdateRequest, @"account", @"statusUpdate");
        }

        public CloudResponse<AccountValidateAccountSubscriptionTypeResponse> SendAccountValidateAccountSubscriptionTypeRequest(AccountValidateAccountSubscriptionTypeRequest accountValidateAccountSubscriptionTypeRequest)
        {
            return TransmitObjectToAPI<AccountValidateAccountSubscriptionTypeRequest, AccountValidateAccountSubscriptionTypeResponse>(accountValidateAccountSubscriptionTypeRequest, @"account", @"validateAccountSubscriptionType");
        }

        /// <summary>
        /// The batch reply has its own envelope type instead of CloudResponse, so this call skips
        /// TransmitObjectToAPI; Start and ForceRecordSync both use it.
        /// </summary>
        public CloudBatchResponse SendCloudBatchRequest(CloudBatchRequest cloudBatchRequest)
        {
            string responseText = TransmitToAPI(JsonConvert.SerializeObject(cloudBatchRequest, Formatting.None), @"cloud", @"batch");
            if (responseText == null)
                return null;

            return ParseJSONToObject<CloudBatchResponse>(responseText, @"cloud/batch");
        }

        public CloudResponse<CloudGetDataRestoreResponse> SendCloudGetDataRestoreRequest(CloudGetDataRestoreRequest cloudGetDataRestoreRequest)
        {
            cloudGetDataRestoreRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<CloudGetDataRestoreRequest, CloudGetDataRestoreResponse>(cloudGetDataRestoreRequest, @"cloud", @"getDataRestore");
        }

        public CloudResponse<CloudGetDataTransponderLookupResponse> SendCloudGetDataTransponderLookupRequest(CloudGetDataTransponderLookupRequest cloudGetDataTransponderLookupRequest)
        {
            cloudGetDataTransponderLookupRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<CloudGetDataTransponderLookupRequest, CloudGetDataTransponderLookupResponse>(cloudGetDataTransponderLookupRequest, @"cloud", @"getDataTransponderLookup");
        }

        public CloudResponse<CloudGetGlobalTablesResponse> SendCloudGetGlobalTablesRequest(CloudGetGlobalTablesRequest cloudGetGlobalTablesRequest)
        {
            return TransmitObjectToAPI<CloudGetGlobalTablesRequest, CloudGetGlobalTablesResponse>(cloudGetGlobalTablesRequest, @"cloud", @"getGlobalTables");
        }

        public CloudResponse<CloudPushFileToS3Response> SendCloudPushFileToS3Request(CloudPushFileToS3Request cloudPushFileToS3Request)
        {
            return TransmitObjectToAPI<CloudPushFileToS3Request, CloudPushFileToS3Response>(cloudPushFileToS3Request, @"cloud", @"pushFileToS3");
        }

        public CloudResponse<CloudPushGPSTrackerMapResponse> SendCloudGPSTrackerMapRequest(CloudPushGPSTrackerMapRequest cloudPushGPSTrackerMapRequest)
        {
            cloudPushGPSTrackerMapRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<CloudPushGPSTrackerMapRequest, CloudPushGPSTrackerMapResponse>(cloudPushGPSTrackerMapRequest, @"cloud", @"pushGPSTrackerMap");
        }

        public CloudResponse<CloudPushSeriesResponse> SendCloudSeries(CloudPushSeriesRequest cloudPushSeriesRequest)
        {
            cloudPushSeriesRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<CloudPushSeriesRequest, CloudPushSeriesResponse>(cloudPushSeriesRequest, @"cloud", @"pushSeries");
        }

        public CloudResponse<CloudPushSeriesResultResponse> SendCloudSeriesResults(CloudPushSeriesResultRequest cloudPushSeriesResultRequest)
        {
            cloudPushSeriesResultRequest.api_version = API_VERSION;

            return TransmitObjectToAPI<CloudPushSeriesResultRequest, CloudPushSeriesResultResponse>(cloudPushSeriesResultRequest, @"cloud", @"pushSeriesResults");
        }

        public CloudResponse<TorteRexVersionGetCurrentResponse> SendTorteRexVersionGetCurrentRequest(TorteRexVersionGetCurrentRequest torteRexVersionGetCurrentRequest)
        {
            return TransmitObjectToAPI<TorteRexVersionGetCurrentRequest, TorteRexVersionGetCurrentResponse>(torteRexVersionGetCurrentRequest, @"torteRexVersion", @"getCurrent");
        }

        public CloudResponse<TorteRexVersionGetVersionResponse> SendTorteRexVersionGetVersionRequest(TorteRexVersionGetVersionRequest torteRexVersionGetVersionRequest)
        {
            return TransmitObjectToAPI<TorteRexVersionGetVersionRequest, TorteRexVersionGetVersionResponse>(torteRexVersionGetVersionRequest, @"torteRexVersion", @"getVersion");
        }

        public CloudResponse<NotificationGetSMSCreditsResponse> SendNotificationGetSMSCreditsRequest(NotificationGetSMSCreditsRequest notificationGetSMSCreditsRequest)
        {
            return TransmitObjectToAPI<NotificationGetSMSCreditsRequest, NotificationGetSMSCreditsResponse>(notificationGetSMSCreditsRequest, @"notification", @"getSMSCredits");
        }

        public CloudResponse<NotificationSendSMSResponse> SendNotificationSendSMSRequest(NotificationSendSMSRequest notificationSendSMSRequest)
        {
            return TransmitObjectToAPI<NotificationSendSMSRequest, NotificationSendSMSResponse>(notificationSendSMSRequest, @"notification", @"sendSMS");
        }

        public CloudResponse<NotificationSendToAdminsResponse> SendNotificationSendToAdminsRequest(NotificationSendToAdminsRequest notificationSendToAdminsRequest)
        {
            return TransmitObjectToAPI<NotificationSendToAdminsRequest, NotificationSendToAdminsResponse>(notificationSendToAdminsRequest, @"notification", @"sendToAdmins");
        }

        public CloudResponse<NotificationSMSResponse> SendNotificationSMSRequest(NotificationSMSRequest notificationSMSRequest)
        {
            return TransmitObjectToAPI<NotificationSMSRequest, NotificationSMSResponse>(notificationSMSRequest, @"notification", @"sms");
        }

        /// <summary>
        /// Start calls this to verify the API before any batch; any state other than 1 counts as a
        /// failure there.
        /// </summary>
        public CloudResponse<PingGetResponse> SendPingGetRequest(PingGetRequest pingGetRequest)
        {
            return TransmitObjectToAPI<PingGetRequest, PingGetResponse>(pingGetRequest, @"ping", @"get");
        }

        public CloudResponse<RegistrationAddUserToEventBy3rdPartyMembershipNumberResponse> SendRegistrationAddUserToEventBy3rdPartyMembershipNumberRequest(RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest registrationAddUserToEventBy3rdPartyMembershipNumberRequest)
        {
            return TransmitObjectToAPI<RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest, RegistrationAddUserToEventBy3rdPartyMembershipNumberResponse>(registrationAddUserToEventBy3rdPartyMembershipNumberRequest, @"registration", @"addUserToEventBy3rdPartyMembershipNumber");
        }

        public CloudResponse<RegistrationGetAvailableEventsResponse> SendRegistrationGetAvailableEventsRequest(RegistrationGetAvailableEventsRequest registrationGetAvailableEventsRequest)
        {
            return TransmitObjectToAPI<RegistrationGetAvailableEventsRequest, RegistrationGetAvailableEventsResponse>(registrationGetAvailableEventsRequest, @"registration", @"getAvailableEvents");
        }

        public CloudResponse<RegistrationGetEventResponse> SendRegistrationGetEventRequest(RegistrationGetEventRequest registrationGetEventRequest)
        {
            return TransmitObjectToAPI<RegistrationGetEventRequest, RegistrationGetEventResponse>(registrationGetEventRequest, @"registration", @"getEvent");
        }

        public CloudResponse<RegistrationGetEventClassesResponse> SendRegistrationGetEventClassesRequest(RegistrationGetEventClassesRequest registrationGetEventClassesRequest)
        {
            return TransmitObjectToAPI<RegistrationGetEventClassesRequest, RegistrationGetEventClassesResponse>(registrationGetEventClassesRequest, @"registration", @"getEventClasses");
        }

        public CloudResponse<RegistrationGetEventContingencyProgramsResponse> SendRegistrationGetEventContingencyProgramsRequest(RegistrationGetEventContingencyProgramsRequest registrationGetEventContingencyProgramsRequest)
        {
            return TransmitObjectToAPI<RegistrationGetEventContingencyProgramsRequest, RegistrationGetEventContingencyProgramsResponse>(registrationGetEventContingencyProgramsRequest, @"registration", @"getEventContingencyPrograms");
        }

        public CloudResponse<RegistrationGetEventDriverRentalTranspondersResponse> SendRegistrationGetEventDriverRentalTranspondersRequest(RegistrationGetEventDriverRentalTranspondersRequest registrationGetEventDriverRentalTranspondersRequest)
        {
            return TransmitObjectToAPI<RegistrationGetEventDriverRentalTranspondersRequest, RegistrationGetEventDriverRentalTranspondersResponse>(registrationGetEventDriverRentalTranspondersRequest, @"registration", @"getEventDriverRentalTransponders");
        }

        public CloudResponse<RegistrationGetEventRegistrationsResponse> SendRegistrationGetEventRegistrationsRequest(RegistrationGetEventRegistrationsRequest registrationGetEventRegistrationssRequest)
        {
            return TransmitObjectToAPI<RegistrationGetEventRegistrationsRequest, RegistrationGetEventRegistrationsResponse>(registrationGetEventRegistrationssRequest, @"registration", @"getEventRegistrations");
        }

        #endregion

        #region Events

        /// <summary>
        /// Every event here is raised with a null sender, on whichever thread triggers it: the loop
        /// thread, a pool thread from Task.Run, or the caller of a Send method.
        /// </summary>
        public event EventHandler StatusChanged;
        private void OnStatusChanged()
        {
            StatusChanged?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler SessionExpired;
        /// <summary>
        /// Raised from TransmitToAPI on an HTTP 401 for any noun except account, on the thread
        /// making the call.
        /// </summary>
        private void OnSessionExpired()
        {
            SessionExpired?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler VersionCheckReceived;
        private void OnVersionCheckReceived(TorteRexVersionGetCurrentResponse torteRexVersionGetCurrentResponse)
        {
            VersionCheckEventArgs e = new VersionCheckEventArgs();
            e.TorteRexVersionGetCurrentResponse = torteRexVersionGetCurrentResponse;

            VersionCheckReceived?.Invoke(null, e);
        }

        public event EventHandler PlanTypeCheckReceived;
        private void OnPlanTypeCheckReceived(AccountValidateAccountSubscriptionTypeResponse accountValidateAccountSubscriptionTypeResponse)
        {
            PlanTypeCheckEventArgs e = new PlanTypeCheckEventArgs();
            e.AccountValidateAccountSubscriptionTypeResponse = accountValidateAccountSubscriptionTypeResponse;

            PlanTypeCheckReceived?.Invoke(null, e);
        }

        public event EventHandler RequestBatch;
        /// <summary>
        /// Raised on a pool thread from Start; the host answers with SupplyBatch, and each such
        /// call releases one wait of the loop.
        /// </summary>
        private void OnRequestBatch()
        {
            RequestCloudBatchEventArgs e = new RequestCloudBatchEventArgs();

            // After a failed item, go one at a time so the failing record does not hold back the
            // ones queued behind it.
            if (_isErrorReturned && _batchMax != 0)
                e.BatchMax = 1;
            else
                e.BatchMax = _batchMax;

            // Start reaches this only after seeing a non-null RequestBatch at its off check.
            RequestBatch?.Invoke(null, e);
        }

        public event EventHandler SyncUpdate;
        private void OnSyncUpdate()
        {
            SyncUpdate?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler SyncSpeedUpdate;
        private void OnSyncSpeedUpdate()
        {
            SyncSpeedUpdate?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler BatchComplete;
        private void OnBatchComplete(List<CloudBatchResponseDataItem> cloudBatchResponseDataItems)
        {
            CloudBatchCompleteEventArgs e = new CloudBatchCompleteEventArgs();
            e.CloudBatchResponseDataItems = cloudBatchResponseDataItems;

            BatchComplete?.Invoke(null, e);
        }

        public event EventHandler LogUpdate;
        private void OnLogUpdate(string endpoint, string logEntry)
        {
            CloudWorkerLogUpdateEventArgs e = new CloudWorkerLogUpdateEventArgs();
            e.UTCDateTime = DateTime.UtcNow;
            e.Endpoint = endpoint;
            e.LogEntry = logEntry;

            LogUpdate?.Invoke(null, e);
        }

        /// <summary>
        /// Verbose entries carry whole request and reply bodies.
        /// </summary>
        private void OnLogVerbose(string endpoint, string logEntry)
        {
            if (this.IsLoggingVerbose)
                OnLogUpdate(endpoint, logEntry);
        }

        /// <summary>
        /// Error entries get an "Error: " prefix and go out through the same LogUpdate event.
        /// </summary>
        private void OnLogError(string endpoint, string logEntry)
        {
            if (this.IsLoggingErrors)
                OnLogUpdate(endpoint, "Error: " + logEntry);
        }

        #endregion

        #region Communication With Cloud

        /// <summary>
        /// Serialises the request, posts it and parses the reply into
        /// CloudResponse&lt;TResponse&gt;; null means no reply or a body that did not parse.
        /// </summary>
        private CloudResponse<TResponse> TransmitObjectToAPI<TRequest, TResponse>(TRequest requestObject, string noun, string verb)
        {
            string responseText = TransmitToAPI(JsonConvert.SerializeObject(requestObject, Formatting.None), noun, verb);
            if (responseText == null)
                return null;

            // The body of an HTTP error reply is parsed here too, so a caller sees the cloud's
            // state and error whenever that body holds an envelope.
            return ParseJSONToObject<CloudResponse<TResponse>>(responseText, noun + @"/" + verb);
        }

        /// <summary>
        /// POSTs the JSON body and returns the reply text. A reply with an error status still
        /// returns its body (the envelope tells the error); no reply at all returns null after
        /// setting the Error status and message.
        /// </summary>
        private string TransmitToAPI(string jsonRequest, string noun, string verb)
        {
            // Used both in the URL and as the label on log entries.
            string endpoint = noun + @"/" + verb;

            OnLogVerbose(endpoint, jsonRequest);

            try
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonRequest);

                // Trailing slashes on the base are dropped so the path joins with one slash; for
                // example, a base ending in "/" plus "ping/get" gives a single slash between them.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_cloudURI.TrimEnd('/') + @"/" + endpoint);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/json";
                // The length is the UTF-8 byte count, which is larger than the string length when
                // the JSON contains non-ASCII text.
                webRequest.ContentLength = bodyRaw.Length;
                webRequest.Timeout = HTTPWEBREQUEST_TIMEOUT;
                webRequest.ReadWriteTimeout = HTTPWEBREQUEST_READWRITETIMEOUT;
                // The shared container sends stored cookies and keeps any that the reply sets.
                webRequest.CookieContainer = _cookieContainer;
                ApplySSLSetting(webRequest);

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(bodyRaw, 0, bodyRaw.Length);
                }

                // GetResponse throws a WebException for status codes outside success; the first
                // catch below handles that case.
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {
                    return ReadResponse(response, endpoint);
                }
            }
            catch (WebException eWebException) when (eWebException.Response is HttpWebResponse errorResponse)
            {
                // Disposes the error response after its body is read.
                using (errorResponse)
                {
                    // The session is gone: the host signs in again (not for the sign-in itself).
                    if (errorResponse.StatusCode == HttpStatusCode.Unauthorized && noun != @"account")
                    {
                        OnSessionExpired();
                    }

                    // The body is returned, not null, so the caller parses it like a success;
                    // these replies do not set the Error status.
                    string responseText = ReadResponse(errorResponse, endpoint);
                    OnLogError(endpoint, string.Format("{0} {1}", (int)errorResponse.StatusCode, responseText));
                    return responseText;
                }
            }
            catch (Exception eException)
            {
                // Any other failure, such as a failed name lookup, a timeout or a refused
                // connection, sets the Error status directly. Unlike SetStatus, it raises
                // StatusChanged even when the loop is not running.
                _errorMessage = string.Format(@"Unable to reach the TorteRex cloud ({0}).  Check your internet connection.", eException.Message);
                _cloudStatus = CloudStatus.Error;
                OnLogError(endpoint, eException.Message);

                OnStatusChanged();

                return null;
            }
        }

        /// <summary>
        /// Reads the whole body as UTF-8, unless a byte-order mark indicates another encoding, and
        /// logs it when verbose logging is on.
        /// </summary>
        private string ReadResponse(HttpWebResponse response, string endpoint)
        {
            using (Stream stream = response.GetResponseStream())
            using (StreamReader streamReader = new StreamReader(stream))
            {
                string responseText = streamReader.ReadToEnd();
                OnLogVerbose(endpoint, responseText);
                return responseText;
            }
        }

        /// <summary>
        /// On failure it logs the text with the error and returns default(T), which is null for
        /// these reference types, so callers treat a bad body like a missing reply.
        /// </summary>
        private T ParseJSONToObject<T>(string jsonString, string endpoint)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (Exception e)
            {
                OnLogError(endpoint, string.Format("ParseJSONToObject error with: {0}.  Error: {1}", jsonString, e.Message));
                return default(T);
            }
        }

        private void ApplySSLSetting(HttpWebRequest webRequest)
        {
            if (_isIgnoringSSLErrors)
            {
                // When the flag is on, the callback accepts the server certificate whatever
                // validation errors are reported; it applies to this request only, not to the
                // whole process.
                webRequest.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => true;
            }
        }

        #endregion
    }
}
