/*
 * Runs a background sync loop that asks the host for batches of work through events, posts the
 * items as JSON over HTTP to a remote web service, and hands the results back through events.
 * Start runs on its own thread until Shutdown clears the active flag; each pass checks the on/off
 * flags and the API key, raises RequestBatch on a pool thread, then blocks until SupplyBatch
 * delivers a list. ProcessBatch sends the items, BatchComplete is raised, and the loop blocks
 * again until SignalBatchCompleteProcessingDone is called. Pauses between passes wait on one
 * shared event that the property setters set to cut them short. The public Send methods share the
 * same transmit and parse helpers, which record failures in the shared error message and status
 * fields.
 */
using TorteRex.CalneVo.Objects.EventArguments;
using TorteRex.CalneVo.Objects.Converters;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.CalneVo.Objects.Interfaces;
using TorteRex.CalneVo.Objects.Methods.Race.AssignSlot;
using TorteRex.CalneVo.Objects.Methods.Race.CaptureRegionalRaceResult;
using TorteRex.CalneVo.Objects.Methods.Chapter.FindChapterFromApiKey;
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.CalneVoBatch;
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Text;

namespace TorteRex.CalneVo.Win32
{
    /// <summary>
    /// The loop state (_isActive, _isOn, the batch list and the status and error fields) is plain
    /// fields read and written from the loop thread, pool threads and callers' threads, with
    /// AutoResetEvents as the only hand-off between them.
    /// </summary>
    public class CalneVoWorker : ICalneVoWorker
    {
        /// <summary>
        /// Both HTTP timeouts are 60000 ms (60 s); Timeout bounds getting the request stream and
        /// the response, and ReadWriteTimeout bounds each read or write on those streams.
        /// </summary>
        private const int HTTPWEBREQUEST_TIMEOUT = 60000;
        private const int HTTPWEBREQUEST_READWRITETIMEOUT = 60000;
        /// <summary>
        /// A 30000 ms (30 s) pause, used while syncing is off, while the key is missing or
        /// unverified, after a batch that returned errors, and after a caught exception; setting
        /// _batchDelayEvent ends it early.
        /// </summary>
        private const int RETRY_AFTER_ERROR_TIMEOUT = 30000;
        /// <summary>
        /// Copied into the vendorKey of every request built by the public Send methods.
        /// </summary>
        private const string VENDOR_KEY = "YOUR_CALNEVO_VENDOR_KEY";

        /// <summary>
        /// The base address; TransmitObjectToAPI appends "/noun/verb" and the query string, so a
        /// change takes effect on the next request.
        /// </summary>
        public string CalneVoAPIURI
        {
            get
            {
                return _calneVoAPIURI;
            }

            set
            {
                if (_calneVoAPIURI != value)
                {
                    _calneVoAPIURI = value;
                }
            }
        }

        private bool _isActive = false;
        private bool _isOn = false;
        /// <summary>
        /// Setting this wakes the loop from any pause, so turning syncing on or off is seen without
        /// waiting out a 30 s or batch delay.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    _batchDelayEvent.Set();
                }
            }
        }

        private string _apiKey = null;
        /// <summary>
        /// The setter clears verification and then calls SendFindChapterFromApiKeyRequest
        /// synchronously, so the caller blocks for the network round trip (up to the 60 s timeout).
        /// A successful reply sets IsAPIKeyVerified, which wakes the loop. Setting null makes that
        /// call return at once and leaves the key unverified.
        /// </summary>
        public string APIKey
        {
            get
            {
                return _apiKey;
            }
            set
            {
                if (_apiKey != value)
                {
                    _apiKey = value;
                    _isAPIKeyVerified = false;
                    SendFindChapterFromApiKeyRequest(new FindChapterFromApiKeyRequest());
                }
            }
        }

        private int _syncSpeed;
        /// <summary>
        /// Values outside 1 to 10 are stored, but ChangeSyncSpeed's default case keeps the previous
        /// batch size and delay.
        /// </summary>
        public int SyncSpeed
        {
            get
            {
                return _syncSpeed;
            }
            set
            {
                if (_syncSpeed != value)
                {
                    _syncSpeed = value;

                    ChangeSyncSpeed(value);
                    // The new size and pause take effect on the next request, and the pause
                    // ends at once; a batch is released by SupplyBatch alone.
                    _batchDelayEvent.Set();
                }
            }
        }

        private bool _isOffForRacing = false;
        /// <summary>
        /// While true, the loop treats syncing as off even when IsOn is true.
        /// </summary>
        public bool IsOffForRacing
        {
            get
            {
                return _isOffForRacing;
            }
            set
            {
                if (_isOffForRacing != value)
                {
                    _isOffForRacing = value;
                    _batchDelayEvent.Set();
                }
            }
        }

        public bool IsActive { get { return _isActive; } }

        private bool _isAPIKeyVerified = false;
        /// <summary>
        /// The setter wakes the loop, so a key that has just been verified is picked up without
        /// waiting the full 30 s error pause.
        /// </summary>
        public bool IsAPIKeyVerified
        {
            get
            {
                return _isAPIKeyVerified;
            }
            set
            {
                if (_isAPIKeyVerified != value)
                {
                    _isAPIKeyVerified = value;
                    _batchDelayEvent.Set();
                }
            }
        }

        private long _calneVoSyncsLeft;
        /// <summary>
        /// Only SupplyBatch updates this, with whatever count the host passes in.
        /// </summary>
        public long CalneVoSyncsLeft { get { return _calneVoSyncsLeft; } }

        /// <summary>
        /// Reports the size of the last supplied batch. It is not cleared after processing, so it
        /// keeps that count until the next SupplyBatch, and it is 0 before any batch or when a null
        /// list was supplied.
        /// </summary>
        public long CalneVoSyncsInProgress
        {
            get
            {
                if (_calneVoBatchRequestItems == null)
                    return 0;

                return _calneVoBatchRequestItems.Count;
            }
        }


        private CalneVoStatus _calneVoStatus;
        public CalneVoStatus CalneVoStatus { get { return _calneVoStatus; } }
        public string ErrorMessage { get { return _errorMessage; } }

        /// <summary>
        /// Written by SupplyBatch on the host's thread and read by the loop only after
        /// _receivedBatchEvent is set.
        /// </summary>
        private List<CalneVoBatchRequestItem> _calneVoBatchRequestItems;
        /// <summary>
        /// Both values come from ChangeSyncSpeed: the batch size requested through RequestBatch,
        /// and the pause in ms after a normal pass.
        /// </summary>
        private int _batchMax;
        private int _batchDelay;
        private string _errorMessage;
        /// <summary>
        /// Set after a batch in which any item failed. OnRequestBatch then asks for one item at a
        /// time, and Start uses the 30 s pause instead of _batchDelay.
        /// </summary>
        private bool _isErrorReturned;
        private AutoResetEvent _syncingOffEvent;
        private AutoResetEvent _receivedBatchEvent;
        private AutoResetEvent _receivedBatchCompletedEvent;
        /// <summary>
        /// The single wake-up for every pause in the loop. Being auto-reset, a Set made while
        /// nobody waits is remembered and ends the next wait at once, but only once.
        /// </summary>
        private AutoResetEvent _batchDelayEvent;

        private string _calneVoAPIURI = "https://www.calnevo.com/mgp/calnevowebservice";

        /// <summary>
        /// The worker starts Off and unverified with speed 5, which gives batches of 10 and a 2000
        /// ms delay.
        /// </summary>
        public CalneVoWorker()
        {
            _isAPIKeyVerified = false;
            _apiKey = null;
            _isOn = false;
            _calneVoStatus = CalneVoStatus.Off;
            _calneVoSyncsLeft = 0;
            _syncingOffEvent = new AutoResetEvent(false);
            _receivedBatchEvent = new AutoResetEvent(false);
            _receivedBatchCompletedEvent = new AutoResetEvent(false);
            _batchDelayEvent = new AutoResetEvent(false);
            _syncSpeed = 5;
            ChangeSyncSpeed(_syncSpeed);
            _errorMessage = string.Empty;
            _isErrorReturned = false;
        }

        //
        // To initiate CalneVo syncing, run this method in a thread
        // Run Task.Run(() => CalneVoWorker.Start());
        // To stop, run CalneVoWorker.Shutdown();
        //
        public void Start()
        {
            // The loop runs until Shutdown clears this flag. Every blocking wait is followed by a
            // check of the flag, because Shutdown wakes all waits and the loop must leave instead
            // of starting another request.
            _isActive = true;

            // What is CalneVo status?
            // 1) CalneVo syncing is off and no requests to sync are occurring.
            // 2) CalneVo syncing is turned on and no requests to sync are occurring.
            // 3) CalneVo syncing has batches to process

            while (_isActive)
            {
                try
                {
                    // 1)
                    if (!_isOn || _isOffForRacing)
                    {
                        // The off branch clears any old error, so that switching syncing off also
                        // clears the error shown.
                        _errorMessage = string.Empty;
                        _calneVoStatus = CalneVoStatus.Off;

                        // discontinue the look on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // Go to sleep until something turns on
                        _batchDelayEvent.WaitOne(RETRY_AFTER_ERROR_TIMEOUT);
                        // Re-checked after waking, because Shutdown also ends this wait.
                        if (!_isActive)
                            break;

                        continue;
                    }

                    // The key stays null until APIKey is set, so a freshly started worker that is
                    // switched on reports this error and retries every 30 s.
                    if (_apiKey == null)
                    {
                        _errorMessage = "API Key not found";
                        _calneVoStatus = CalneVoStatus.Error;

                        // discontinue the loop on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // Wait to give CalneVo a break
                        _batchDelayEvent.WaitOne(RETRY_AFTER_ERROR_TIMEOUT);
                        if (!_isActive)
                            break;

                        continue;
                    }

                    // Verification only changes through SendFindChapterFromApiKeyRequest or the
                    // IsAPIKeyVerified setter, so this branch repeats every 30 s until one of them
                    // succeeds.
                    if (!_isAPIKeyVerified)
                    {
                        _errorMessage = "API Key not valid";
                        _calneVoStatus = CalneVoStatus.Error;

                        // discontinue the loop on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // Wait to give CalneVo a break
                        _batchDelayEvent.WaitOne(RETRY_AFTER_ERROR_TIMEOUT);
                        if (!_isActive)
                            break;

                        continue;
                    }

                    // discontinue the look on next
                    if (!_isActive)
                        break;

                    // The reset comes before the request is raised, so any signal left over from
                    // an earlier SupplyBatch is cleared while a supply made by this request is not
                    // lost. OnRequestBatch runs on a pool thread, so its handler may call
                    // SupplyBatch at once or later. The wait that follows has no timeout and only
                    // SupplyBatch or Shutdown ends it.
                    _receivedBatchEvent.Reset();

                    // discontinue the loop on next
                    if (!_isActive)
                        break;

                    // Request the next batch so CalneVoSyncs can process it
                    Task.Run(() => OnRequestBatch());   // Don't block

                    // Wait for the next batch
                    _receivedBatchEvent.WaitOne();

                    // discontinue the loop on next
                    if (!_isActive)
                        break;

                    // 1)
                    if (_calneVoBatchRequestItems == null)
                    {
                        // A null list is reported as an error, but the pause uses the speed-based
                        // _batchDelay rather than the 30 s error pause.
                        _errorMessage = "CalneVo syncing generated an empty batch in error.  Please contact TorteRex support.";
                        _calneVoStatus = CalneVoStatus.Error;

                        // discontinue the loop on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // Wait based on SpeedSync value
                        _batchDelayEvent.WaitOne(_batchDelay);
                        if (!_isActive)
                            break;

                        continue;
                    }

                    // 2)
                    if (_calneVoBatchRequestItems.Count == 0)
                    {
                        // An empty batch means there is nothing to send. At speed 5 this branch
                        // polls the host every 2000 ms.
                        _errorMessage = string.Empty;
                        _calneVoStatus = CalneVoStatus.Idle;

                        // discontinue the loop on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // Wait based on SpeedSync value
                        _batchDelayEvent.WaitOne(_batchDelay);
                        if (!_isActive)
                            break;

                        continue;
                    }

                    // Only a non-empty batch reaches this point and is reported as Publishing
                    // before sending.
                    _errorMessage = string.Empty;
                    _calneVoStatus = CalneVoStatus.Publishing;

                    // discontinue the loop on next
                    if (!_isActive)
                        break;

                    OnSyncStatusChanged();

                    // 3) Process batch
                    List<CalneVoBatchResponseItem> calneVoBatchResponseItems = ProcessBatch(_calneVoBatchRequestItems);

                    // If there is an error returned process it
                    if (calneVoBatchResponseItems.Where(x => x.IsError == true).Any())
                    {
                        // The first failed item's message replaces whatever error text
                        // ProcessBatch or the transmit helper left behind.
                        _errorMessage = calneVoBatchResponseItems.Where(x => x.IsError == true).Select(x => x.ErrorMessage).FirstOrDefault();

                        _calneVoStatus = CalneVoStatus.Error;

                        // discontinue the loop on next
                        if (!_isActive)
                            break;

                        OnSyncStatusChanged();

                        // This flag shapes the next pass: OnRequestBatch limits the next batch to
                        // one item and the pause below becomes 30 s.
                        _isErrorReturned = true;
                    }
                    else
                    {
                        _isErrorReturned = false;
                    }

                    // Reset before raising BatchComplete for the same reason as the batch request
                    // above: only a signal sent after this point may release the wait that
                    // follows.
                    _receivedBatchCompletedEvent.Reset();

                    // discontinue the loop on next
                    if (!_isActive)
                        break;

                    // Final respond to vMGP
                    Task.Run(() => OnBatchComplete(calneVoBatchResponseItems)); // Don't block

                    // This also waits without a timeout. A BatchComplete handler must call
                    // SignalBatchCompleteProcessingDone, or Shutdown must set the event, before
                    // the loop continues.
                    _receivedBatchCompletedEvent.WaitOne();

                    // discontinue the loop on next
                    if (!_isActive)
                        break;

                    // Pause the syncing from watching here
                    if (_isErrorReturned)
                    {
                        // Wait to give CalneVo a break
                        _batchDelayEvent.WaitOne(RETRY_AFTER_ERROR_TIMEOUT);
                        // After an error the loop waits 30 s; otherwise it waits _batchDelay. For
                        // example, at speed 3 the pause is 15000 ms.
                        if (!_isActive)
                            break;
                    }
                    else
                    {
                        // Wait based on SpeedSync value
                        _batchDelayEvent.WaitOne(_batchDelay);
                        if (!_isActive)
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Catches exceptions thrown on the loop thread, including those from
                    // SyncStatusChanged handlers, which run synchronously here. Exceptions in
                    // RequestBatch or BatchComplete handlers happen on pool threads and do not
                    // reach this block. After the 30 s pause the loop starts over.
                    _errorMessage = "An error has occurred while syncing.  Please contact TorteRex support." + Environment.NewLine + e.Message.ToString();
                    _calneVoStatus = CalneVoStatus.Error;

                    if (!_isActive)
                        break;

                    OnSyncStatusChanged();

                    // if an exception was thrown, wait to give CalneVo a break
                    _batchDelayEvent.WaitOne(RETRY_AFTER_ERROR_TIMEOUT);
                    if (!_isActive)
                        break;
                }
            }

            // Every exit from the loop happens with _isActive false. The status is left at Off,
            // and the check below returns before raising SyncStatusChanged unless _isActive has
            // been set true again in the meantime.
            _calneVoStatus = CalneVoStatus.Off;

            if (!_isActive)
                return;

            OnSyncStatusChanged();
        }

        //
        // Method for the Desktop application to send messages to the CalneVo worker for display
        //
        public void ApplyExternalMessage(string errorMessage, CalneVoStatus calneVoStatus)
        {
            // The values last only until the loop, a Send method or a helper next writes the
            // status. SyncStatusChanged is raised on the caller's thread.
            _errorMessage = errorMessage;
            _calneVoStatus = calneVoStatus;

            OnSyncStatusChanged();
        }

        //
        // Method to supply a batch of items to process and the current inventory of syncs that are left to process (needed for UI)
        //
        public void SupplyBatch(long calneVoSyncsLeft, List<CalneVoBatchRequestItem> calneVoBatchRequestItems)
        {
            // Meant to be called in answer to RequestBatch. The list is kept by reference and
            // enumerated by ProcessBatch, so changing it during processing makes the foreach
            // throw, which is caught in Start as a sync error.
            _calneVoSyncsLeft = calneVoSyncsLeft;

            // SyncUpdate is raised before the new batch is stored, so a handler reading
            // CalneVoSyncsInProgress still sees the previous batch count.
            OnSyncUpdate();

            _calneVoBatchRequestItems = calneVoBatchRequestItems;

            // Releases the loop's wait for a batch. A call made while the loop is not waiting is
            // cleared by the Reset before the next request.
            _receivedBatchEvent.Set();
        }

        public void SignalBatchCompleteProcessingDone()
        {
            // Releases the loop after BatchComplete. Until this is called, or Shutdown runs, the
            // loop stays blocked and no new batch is requested.
            _receivedBatchCompletedEvent.Set();
        }

        public void Shutdown()
        {
            // The flag is cleared before the events are set. In the other order, the loop could
            // wake, still see itself active, and go back to waiting.
            _isActive = false;

            ResetAllAutoResetEvents();
        }

        /// <summary>
        /// Maps speed to batch size and pause. For example, speed 3 gives 4 items and 15000 ms, and
        /// speed 1 gives 1 item and 60000 ms. Speeds 5 to 10 share the 2000 ms pause and differ
        /// only in batch size (10 up to 50).
        /// </summary>
        private void ChangeSyncSpeed(int speed)
        {
            switch (speed)
            {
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns one response item for each request item, in the same order, because the finally
        /// block adds each one whatever path it took. Only AssignSlot items are sent; items of any
        /// other type are not sent and keep IsError true.
        /// </summary>
        private List<CalneVoBatchResponseItem> ProcessBatch(List<CalneVoBatchRequestItem> calneVoBatchRequestItems)
        {
            List<CalneVoBatchResponseItem> calneVoBatchResponseItems = new List<CalneVoBatchResponseItem>();

            foreach (CalneVoBatchRequestItem calneVoBatchRequestItem in calneVoBatchRequestItems)
            {
                CalneVoBatchResponseItem calneVoBatchResponseItem = new CalneVoBatchResponseItem();

                calneVoBatchResponseItem.LID = calneVoBatchRequestItem.LID;
                // Starts as an error, so only an explicit success clears it.
                calneVoBatchResponseItem.IsError = true;

                try
                {
                    // Switch doesn't work because of class inheritance
                    if (calneVoBatchRequestItem.CalneVoSyncType == CalneVoSyncType.AssignSlot)
                    {
                        // If data is not an AssignSlotRequest, the cast throws and the exception
                        // text becomes the item's ErrorMessage through the catch below.
                        AssignSlotRequest assignSlotRequest = (AssignSlotRequest)calneVoBatchRequestItem.data;
                        // The key is copied at send time, so a key changed after the batch was
                        // supplied is the one used.
                        assignSlotRequest.apiKey = _apiKey;

                        // The item's own parameters become the query string, unlike
                        // SendAssignSlotRequest, which builds them from its arguments.
                        string responseText = TransmitObjectToAPI(assignSlotRequest, @"race", @"assignSlot", calneVoBatchRequestItem.parameters);

                        AssignSlotResponse assignSlotResponse = ParseJSONToObject<AssignSlotResponse>(responseText);

                        // A null result comes from a failed transmit (an empty body) or a failed
                        // parse. Both helpers have already written _errorMessage, which is reused
                        // here.
                        if (assignSlotResponse == null)
                        {
                            _calneVoStatus = CalneVoStatus.Error;
                            OnSyncStatusChanged();

                            calneVoBatchResponseItem.ErrorMessage = _errorMessage;
                        }
                        else
                        {
                            // The service can answer with status false; its statusDescription
                            // becomes both the worker's error and the item's message.
                            if (!assignSlotResponse.status)
                            {
                                _calneVoStatus = CalneVoStatus.Error;
                                _errorMessage = assignSlotResponse.statusDescription;
                                OnSyncStatusChanged();

                                calneVoBatchResponseItem.ErrorMessage = _errorMessage;
                            }
                            else
                            {
                                calneVoBatchResponseItem.IsError = false;
                            }
                        }
                    }

                    // The finally block still runs on continue, so the item is added on every
                    // path.
                    continue;
                }
                catch (Exception eGeneral)
                {
                    // Uses the full exception text, including the stack trace, rather than only
                    // the message.
                    calneVoBatchResponseItem.ErrorMessage = eGeneral.ToString();

                    continue;
                }
                finally
                {
                    // add the result to the responsse
                    calneVoBatchResponseItems.Add(calneVoBatchResponseItem);
                }
            }

            return calneVoBatchResponseItems;
        }

        /// <summary>
        /// Despite the name, every event is set to signaled, so any current or next wait on it
        /// returns at once.
        /// </summary>
        private void ResetAllAutoResetEvents()
        {
            // put all of the event back into a reset state to start acquiring data again
            _syncingOffEvent.Set();
            _receivedBatchEvent.Set();
            _receivedBatchCompletedEvent.Set();
            _batchDelayEvent.Set();
        }

        #region Chapter Specific Methods

        /// <summary>
        /// With a null key this returns null and leaves verification unchanged. Otherwise a parsed
        /// reply sets IsAPIKeyVerified from its status. A failed transmit or parse yields a null
        /// reply, the .status access throws, and the catch returns status false without touching
        /// verification, which the APIKey setter has already cleared.
        /// </summary>
        public FindChapterFromApiKeyResponse SendFindChapterFromApiKeyRequest(FindChapterFromApiKeyRequest findChapterFromApiKeyRequest)
        {
            if (_apiKey == null)
                return null;

            findChapterFromApiKeyRequest.apiKey = _apiKey;
            findChapterFromApiKeyRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();

                string responseText = TransmitObjectToAPI(findChapterFromApiKeyRequest, @"chapter", @"findChapterFromApiKey", parameters);

                FindChapterFromApiKeyResponse findChapterFromApiKeyResponse = ParseJSONToObject<FindChapterFromApiKeyResponse>(responseText);

                this.IsAPIKeyVerified = findChapterFromApiKeyResponse.status;

                return findChapterFromApiKeyResponse;
            }
            catch
            {
                return new FindChapterFromApiKeyResponse() { status = false };
            }
        }

        #endregion

        #region Race Specific Methods

        /// <summary>
        /// Paging goes in the query string; for example, currentPage 2 and pageSize 25 give
        /// "?currentPage=2&amp;pageSize=25". Network failures do not throw here, because
        /// TransmitObjectToAPI catches them, so the caller can get null instead of a status-false
        /// object.
        /// </summary>
        public RaceListResponse SendRaceListRequest(RaceListRequest raceListRequest, int currentPage, int pageSize)
        {
            if (_apiKey == null)
                return null;

            raceListRequest.apiKey = _apiKey;
            raceListRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(@"currentPage", currentPage.ToString());
                parameters.Add(@"pageSize", pageSize.ToString());

                string responseText = TransmitObjectToAPI(raceListRequest, @"race", @"list", parameters);

                return ParseJSONToObject<RaceListResponse>(responseText);
            }
            catch (Exception e)
            {
                return new RaceListResponse() { status = false, statusDescription = e.ToString() };
            }
        }

        /// <summary>
        /// Unlike the list and chapter calls there is no null-key check; the request is sent with
        /// whatever key is set.
        /// </summary>
        public RaceViewResponse SendRaceViewRequest(RaceViewRequest raceViewRequest, int id)
        {
            raceViewRequest.apiKey = _apiKey;
            raceViewRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(@"id", id.ToString());

                string responseText = TransmitObjectToAPI(raceViewRequest, @"race", @"view", parameters);

                return ParseJSONToObject<RaceViewResponse>(responseText);
            }
            catch (Exception e)
            {
                return new RaceViewResponse() { status = false, statusDescription = e.ToString() };
            }
        }

        /// <summary>
        /// Sends the race id and the round to start from, for example
        /// "?id=12&amp;startFromRound=3".
        /// </summary>
        public GetAdditionalRoundsResponse SendGetAdditionalRoundsRequest(GetAdditionalRoundsRequest getAdditionalRoundsRequest, int id, int startFromRound)
        {
            getAdditionalRoundsRequest.apiKey = _apiKey;
            getAdditionalRoundsRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(@"id", id.ToString());
                parameters.Add(@"startFromRound", startFromRound.ToString());

                string responseText = TransmitObjectToAPI(getAdditionalRoundsRequest, @"race", @"getAdditionalRounds", parameters);

                return ParseJSONToObject<GetAdditionalRoundsResponse>(responseText);
            }
            catch (Exception e)
            {
                return new GetAdditionalRoundsResponse() { status = false, statusDescription = e.ToString() };
            }
        }

        /// <summary>
        /// Sends only the race id in the query; the results travel in the JSON body.
        /// </summary>
        public CaptureRegionalRaceResultResponse SendCaptureRegionalRaceResultRequest(CaptureRegionalRaceResultRequest captureRegionalRaceResultsRequest, int id)
        {
            captureRegionalRaceResultsRequest.apiKey = _apiKey;
            captureRegionalRaceResultsRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(@"id", id.ToString());

                string responseText = TransmitObjectToAPI(captureRegionalRaceResultsRequest, @"race", @"captureRegionalRaceResult", parameters);

                return ParseJSONToObject<CaptureRegionalRaceResultResponse>(responseText);
            }
            catch (Exception e)
            {
                return new CaptureRegionalRaceResultResponse() { status = false, statusDescription = e.ToString() };
            }
        }

        /// <summary>
        /// Builds the query from the four arguments, for example id 7, cycle 1, heat 2, slot 3
        /// gives "?id=7&amp;cycle=1&amp;heat=2&amp;slot=3".
        /// </summary>
        public AssignSlotResponse SendAssignSlotRequest(AssignSlotRequest assignSlotRequest, int id, int cycle, int heat, int slot)
        {
            assignSlotRequest.apiKey = _apiKey;
            assignSlotRequest.vendorKey = VENDOR_KEY;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add(@"id", id.ToString());
                parameters.Add(@"cycle", cycle.ToString());
                parameters.Add(@"heat", heat.ToString());
                parameters.Add(@"slot", slot.ToString());

                string responseText = TransmitObjectToAPI(assignSlotRequest, @"race", @"assignSlot", parameters);

                return ParseJSONToObject<AssignSlotResponse>(responseText);
            }
            catch (Exception e)
            {
                return new AssignSlotResponse() { status = false, statusDescription = e.ToString() };
            }
        }

        #endregion

        #region Events

        public event EventHandler SyncStatusChanged;
        /// <summary>
        /// Raised synchronously on whichever thread changed the status: the loop, a Send method's
        /// caller, or the APIKey setter. The sender is null, so handlers read the worker's
        /// properties.
        /// </summary>
        private void OnSyncStatusChanged()
        {
            if (SyncStatusChanged != null)
            {
                SyncStatusChanged(null, EventArgs.Empty);
            }
        }

        public event EventHandler RequestBatch;
        private void OnRequestBatch()
        {
            // Runs on a pool thread started by the loop. A handler is expected to call
            // SupplyBatch; with no handler attached, the loop waits until Shutdown. After a failed
            // batch, a batch size of 10 drops to 1 until a batch succeeds again.
            RequestCalneVoBatchEventArgs requestCalneVoBatchEventArgs = new RequestCalneVoBatchEventArgs();

            // Is there an error?  If so, limit any loop failure to just 1
            // This is special (hack) workaround because we can be syncing 1,2,3,4 etc and LID:4
            // blows up.  But it's clear that until LID:4 is corrected, 1 and 2 get stuck too behind it.
            // So reset the _batchMax back to 1, continue processing up to the failure, 
            // remove the item (say LID:4) so that LID:5 can be processed and so forth.
            if ((_isErrorReturned) && (_batchMax != 0))
                requestCalneVoBatchEventArgs.BatchMax = 1;
            else
                requestCalneVoBatchEventArgs.BatchMax = _batchMax;

            // Raise the event by using the () operator.
            if (RequestBatch != null)
                RequestBatch(null, requestCalneVoBatchEventArgs);
        }

        public event EventHandler SyncUpdate;
        /// <summary>
        /// Raised on the thread that calls SupplyBatch, before the new list is stored.
        /// </summary>
        private void OnSyncUpdate()
        {
            // Raise the event by using the () operator.
            if (SyncUpdate != null)
            {
                SyncUpdate(null, EventArgs.Empty);
            }
        }

        public event EventHandler BatchComplete;
        /// <summary>
        /// Runs on a pool thread. A handler must call SignalBatchCompleteProcessingDone; with no
        /// handler attached, the loop stays blocked until Shutdown.
        /// </summary>
        private void OnBatchComplete(List<CalneVoBatchResponseItem> calneVoBatchResponseItems)
        {
            CalneVoBatchCompleteEventArgs calneVoBatchCompleteEventArgs = new CalneVoBatchCompleteEventArgs();
            calneVoBatchCompleteEventArgs.CalneVoBatchResponseItems = calneVoBatchResponseItems;

            // Raise the event by using the () operator.
            if (BatchComplete != null)
                BatchComplete(null, calneVoBatchCompleteEventArgs);
        }

        #endregion

        #region Communication With CalneVo

        //
        // This transmits the object to CalneVo API
        //
        private string TransmitObjectToAPI<T>(T requestObject, string noun, string verb, Dictionary<string, string> parameters)
        {
            // Never throws to its caller: on failure it sets the error message and status, raises
            // SyncStatusChanged (also for Send calls made outside the loop) and returns an empty
            // string. For example, noun "race", verb "view" and {id: 12} post to
            // "<base>/race/view?id=12".
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            // Setup the string for the POST
            string sJSONRequest = JsonConvert.SerializeObject(requestObject, Formatting.None, jsonSerializerSettings);

            // Create query string with all the variables to name/value pair
            if (parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }

            string queryString = CreateQueryString(parameters);

            try
            {
                HttpWebRequest webRequest;

                // ContentLength is set from the UTF-8 byte count, not the character count, because
                // non-ASCII characters take more than one byte.
                byte[] bodyRaw = Encoding.UTF8.GetBytes(sJSONRequest);

                // Create the webServiceCall request
                webRequest = (HttpWebRequest)WebRequest.Create(_calneVoAPIURI + @"/" + noun + @"/" + verb + queryString);

                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";
                webRequest.Accept = "application/json";
                webRequest.ContentLength = bodyRaw.Length;
                webRequest.Timeout = HTTPWEBREQUEST_TIMEOUT;
                webRequest.ReadWriteTimeout = HTTPWEBREQUEST_READWRITETIMEOUT;

                // The body must be written and its stream closed before GetResponse is called.
                using (var streams = webRequest.GetRequestStream())
                {
                    streams.Write(bodyRaw, 0, bodyRaw.Length);
                }

                // Get the data
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    return streamReader.ReadToEnd();
                }
            }
            catch (WebException eWebException)
            {
                // Non-success HTTP statuses also arrive as a WebException carrying a Response. It
                // is disposed to release the connection, and its body is not read.
                HttpWebResponse responseError = (HttpWebResponse)eWebException.Response;
                if (responseError != null)
                    responseError.Dispose();

                _errorMessage = string.Format(@"{0}  Contact CalneVo for assistance.", eWebException.Message);
                _calneVoStatus = CalneVoStatus.Error;

                OnSyncStatusChanged();

                return string.Empty;
            }
            catch (Exception eGeneralException)
            {
                _errorMessage = eGeneralException.Message.ToString();
                _calneVoStatus = CalneVoStatus.Error;

                OnSyncStatusChanged();

                return string.Empty;
            }

        }

        /// <summary>
        /// Returns "" for null or empty input. Otherwise keys and values are percent-escaped; for
        /// example {id: "5", name: "a b"} gives "?id=5&amp;name=a%20b".
        /// </summary>
        private string CreateQueryString(Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return string.Empty;
            }

            if (parameters.Count == 0)
            {
                return string.Empty;
            }

            return "?" + string.Join("&", parameters.Select(param => string.Format("{0}={1}", Uri.EscapeDataString(param.Key), Uri.EscapeDataString(param.Value))).ToArray());
        }

        // Convert a specific JSON to a CalneVo JSON object
        private T ParseJSONToObject<T>(string jsonString)
        {
            try
            {
                // Add the converter specfic to calnevo
                JsonCalneVoConverter jsonCalneVoConverter = new JsonCalneVoConverter();

                // With an empty string, as returned by a failed transmit, Json.NET returns null
                // rather than throwing. A parse failure instead records the raw response text in
                // the error and returns default(T), which is null for the response classes.
                return JsonConvert.DeserializeObject<T>(jsonString, jsonCalneVoConverter);
            }
            catch (Exception e)
            {
                _errorMessage = string.Format("ParseJSONToObject error with: {0}.  Error: {1}", jsonString, e.ToString());
                _calneVoStatus = CalneVoStatus.Error;

                OnSyncStatusChanged();

                return default(T);

            }
        }

        #endregion
    }
}
