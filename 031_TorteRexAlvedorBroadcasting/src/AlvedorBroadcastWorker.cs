/*
 * Gathers race data from the race screen and, on a timed loop, turns it into JSON text for the
 * outputs that are on. GetJSONRefresh and GetJSONClockRefresh replace whole snapshots under
 * _snapshotLock from any thread. Once BroadcastStart sets _isBroadcasting, each pass of Start's
 * loop raises RefreshRequested, then Publish serializes what is held and writes it to local files
 * and to the cloud worker. BroadcastStart and Shutdown pulse _refreshEvent so the loop reacts
 * without waiting out the period. Status changes and one log line per publish go out through
 * events.
 */
using TorteRex.Alvedor.Broadcasting.Data;
using TorteRex.Alvedor.Broadcasting.Enums;
using TorteRex.Alvedor.Broadcasting.Interfaces;
using TorteRex.Cloud.Objects.Interfaces;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.DeviceCenter.Objects.EventArguments;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace TorteRex.Alvedor.Broadcasting {
    /// <summary>
    /// Keeps the latest race snapshot and clock handed in by the race screen and, while
    /// broadcasting, publishes them every RefreshSeconds as JSON documents (race, riders, laps,
    /// sectors, segments, estimatedposition, gps, weather, announcements, clock): as files in
    /// LocalFileCreationFolder and/or pushed to the TorteRex cloud through the cloud worker.
    /// Start runs the refresh loop on the caller's thread until Shutdown.
    /// </summary>
    public class AlvedorBroadcastWorker : IAlvedorBroadcastWorker {
        private const string MODULE_NAME = "Alvedor";
        /// <summary>
        /// Prefix of every cloud key, giving names such as alvedor/race.json.
        /// </summary>
        private const string CLOUD_FOLDER = "alvedor/";

        private readonly ICloudWorker _cloudWorker;
        /// <summary>
        /// Lets the loop sleep for the refresh period yet wake at once when set; because it resets
        /// itself, one Set ends exactly one wait.
        /// </summary>
        private readonly AutoResetEvent _refreshEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards _snapshot and _clock, which the feeding thread swaps and Publish reads on the
        /// loop thread.
        /// </summary>
        private readonly object _snapshotLock = new object();
        /// <summary>
        /// Document name to payload; null until the first GetJSONRefresh, so Publish emits no race
        /// documents before then.
        /// </summary>
        private Dictionary<string, object> _snapshot;
        private AlvedorClockJSON _clock;

        /// <summary>
        /// _isActive keeps the loop alive, and _isBroadcasting decides whether a pass publishes;
        /// with broadcasting off the loop runs but idles.
        /// </summary>
        private bool _isActive;
        private bool _isBroadcasting;
        private AlvedorBroadcastStatus _alvedorBroadcastStatus;
        private string _errorMessage;

        public AlvedorBroadcastWorker(ICloudWorker cloudWorker) {
            _cloudWorker = cloudWorker;
            _alvedorBroadcastStatus = AlvedorBroadcastStatus.Off;
            _errorMessage = string.Empty;
            // Publish period in seconds; Start never waits less than one second, whatever this
            // holds.
            this.RefreshSeconds = 5;
        }

        #region Properties

        public long RefreshSeconds { get; set; }
        public bool IsAlvedorDataverseSyncEnabled { get; set; }
        public bool IsTorteRexCloudSyncEnabled { get; set; }
        public bool IsLocalFileCreationEnabled { get; set; }
        public string LocalFileCreationFolder { get; set; }

        public bool IsActive { get { return _isActive; } }
        public AlvedorBroadcastStatus AlvedorBroadcastStatus { get { return _alvedorBroadcastStatus; } }
        public string ErrorMessage { get { return _errorMessage; } }
        public bool IsBroadcasting { get { return _isBroadcasting; } }

        #endregion

        #region Methods

        public void Start() {
            _isActive = true;

            while (_isActive) {
                // Waits the period or until Set. RefreshSeconds 0 or -3 becomes a 1-second wait,
                // and 5 gives 5 seconds. The property is read on every pass, so a new value
                // applies from the next wait.
                _refreshEvent.WaitOne(TimeSpan.FromSeconds(Math.Max(1, this.RefreshSeconds)));

                // Shutdown sets the event, so this check ends the loop without a last publish.
                if (!_isActive)
                    break;

                // With broadcasting off the loop keeps cycling but neither raises RefreshRequested
                // nor publishes.
                if (!_isBroadcasting)
                    continue;

                try {
                    // Handlers run synchronously on this thread, so a snapshot they hand in
                    // through GetJSONRefresh during the event is the one Publish serializes right
                    // after.
                    OnRefreshRequested();
                    Publish();
                }
                catch (Exception e) {
                    // An exception from a handler or from Publish becomes Error status with its
                    // message; the loop goes on and tries again next period.
                    SetStatus(AlvedorBroadcastStatus.Error, e.Message);
                }
            }
        }

        public void BroadcastStart() {
            // With every output off, broadcasting is not turned on and status becomes Disabled;
            // _isBroadcasting keeps its previous value.
            if (!this.IsAlvedorDataverseSyncEnabled && !this.IsTorteRexCloudSyncEnabled && !this.IsLocalFileCreationEnabled) {
                SetStatus(AlvedorBroadcastStatus.Disabled, "No Alvedor output is turned on.");
                return;
            }

            _isBroadcasting = true;
            SetStatus(AlvedorBroadcastStatus.Broadcasting, string.Empty);

            // Publish at once instead of waiting out the refresh period.
            _refreshEvent.Set();
        }

        /// <summary>
        /// Leaves the loop running; a publish already under way sees the cleared flag at its end
        /// and does not overwrite Off.
        /// </summary>
        public void BroadcastStop() {
            _isBroadcasting = false;
            SetStatus(AlvedorBroadcastStatus.Off, string.Empty);
        }

        /// <summary>
        /// Clearing both flags before Set makes the woken loop exit at once.
        /// </summary>
        public void Shutdown() {
            _isBroadcasting = false;
            _isActive = false;
            _refreshEvent.Set();
        }

        /// <summary>
        /// The clock is stored on its own, so clock updates publish between race snapshots.
        /// </summary>
        public void GetJSONClockRefresh(AlvedorClockJSON alvedorClockJSON) {
            lock (_snapshotLock) {
                _clock = alvedorClockJSON;
            }
        }

        public void GetJSONRefresh(AlvedorRaceJSON alvedorRaceJSON, List<AlvedorRiderJSON> alvedorRiderJSONs
            , List<AlvedorLapJSON> alvedorLapJSONs, List<AlvedorSectorJSON> alvedorSectorJSONs
            , List<AlvedorSegmentJSON> alvedorSegmentJSONs, AlvedorEstimatedPositionJSON alvedorEstimatedPositionJSON
            , List<AlvedorGPSRiderJSON> alvedorGPSRiderJSONs, AlvedorWeatherJSON alvedorWeatherJSON
            , List<AlvedorAnnouncementJSON> alvedorAnnouncementJSONs) {
            // The dictionary is built before the lock is taken and swapped in whole, so Publish
            // sees either the old set or the new one, never a mix. Its keys become the file and
            // cloud names.
            Dictionary<string, object> snapshot = new Dictionary<string, object>() {
                { "race", alvedorRaceJSON },
                { "riders", alvedorRiderJSONs },
                { "laps", alvedorLapJSONs },
                { "sectors", alvedorSectorJSONs },
                { "segments", alvedorSegmentJSONs },
                { "estimatedposition", alvedorEstimatedPositionJSON },
                { "gps", alvedorGPSRiderJSONs },
                { "weather", alvedorWeatherJSON },
                { "announcements", alvedorAnnouncementJSONs },
            };

            lock (_snapshotLock) {
                _snapshot = snapshot;
            }
        }

        /// <summary>
        /// Writes every document to each output that is on. A failing output is named in the
        /// error message and the status turns Error; the other outputs still get their files.
        /// </summary>
        private void Publish() {
            // Serialization happens under the lock; the slower file and network writes that follow
            // run without holding it.
            Dictionary<string, string> documents = new Dictionary<string, string>();

            lock (_snapshotLock) {
                if (_snapshot != null) {
                    foreach (KeyValuePair<string, object> item in _snapshot) {
                        // Compact JSON; a null payload, such as no weather, becomes the text null
                        // instead of being left out.
                        documents[item.Key] = JsonConvert.SerializeObject(item.Value, Formatting.None);
                    }
                }
                // The clock is kept apart from the snapshot, so clock.json can go out before any
                // race data has arrived.
                if (_clock != null) {
                    documents["clock"] = JsonConvert.SerializeObject(_clock, Formatting.None);
                }
            }

            // Nothing received yet: no output, no log line, and the status stays as it is.
            if (documents.Count == 0)
                return;

            List<string> errors = new List<string>();

            // One try covers all the files, so a failure on, say, the third document leaves the
            // rest of this pass unwritten, while the cloud step still runs.
            if (this.IsLocalFileCreationEnabled) {
                try {
                    Directory.CreateDirectory(this.LocalFileCreationFolder);
                    foreach (KeyValuePair<string, string> document in documents) {
                        // Each pass overwrites name.json, e.g. riders.json, in the folder.
                        File.WriteAllText(Path.Combine(this.LocalFileCreationFolder, document.Key + ".json"), document.Value);
                    }
                }
                catch (Exception e) {
                    errors.Add("Local files: " + e.Message);
                }
            }

            if (this.IsTorteRexCloudSyncEnabled) {
                // One request per document; the first failure is recorded and the rest of this
                // pass is not pushed.
                foreach (KeyValuePair<string, string> document in documents) {
                    CloudPushFileToS3Request request = new CloudPushFileToS3Request();
                    request.file_name = CLOUD_FOLDER + document.Key + ".json";
                    request.file_contents = document.Value;
                    request.clear_cache = true;

                    CloudResponse<CloudPushFileToS3Response> response = _cloudWorker.SendCloudPushFileToS3Request(request);
                    // Only state 1 counts as success. A null response or any other state is a
                    // failure, named by the cloud's error text when there is one.
                    if (response?.state != 1) {
                        errors.Add("TorteRex cloud: " + (response?.error?.message ?? "No response from the TorteRex cloud."));
                        break;
                    }
                }
            }

            // With this output on, an error entry is added on every pass, so status ends Error
            // even when the other outputs succeed.
            if (this.IsAlvedorDataverseSyncEnabled) {
                errors.Add("Alvedor Dataverse: no Dataverse connection is available in this build.");
            }

            // Logged on every publish, e.g. "Published 10 documents", with the joined errors
            // appended when there are any.
            OnLoggingRequest(string.Format("Published {0} documents{1}", documents.Count, errors.Count == 0 ? string.Empty : ": " + string.Join(" ", errors)));

            // If BroadcastStop ran during this pass, the Off status it set stays.
            if (!_isBroadcasting)
                return;

            // A pass with no errors sets Broadcasting with an empty message, clearing an Error
            // left by an earlier pass.
            SetStatus(errors.Count == 0 ? AlvedorBroadcastStatus.Broadcasting : AlvedorBroadcastStatus.Error, string.Join(" ", errors));
        }

        /// <summary>
        /// StatusChanged fires only when the status or the message differs, so a run of identical
        /// passes raises it once.
        /// </summary>
        private void SetStatus(AlvedorBroadcastStatus alvedorBroadcastStatus, string errorMessage) {
            if (_alvedorBroadcastStatus == alvedorBroadcastStatus && _errorMessage == errorMessage)
                return;

            _alvedorBroadcastStatus = alvedorBroadcastStatus;
            _errorMessage = errorMessage;

            OnStatusChanged();
        }

        #endregion

        #region Events

        /// <summary>
        /// All three events pass a null sender.
        /// </summary>
        public event EventHandler? RefreshRequested;
        private void OnRefreshRequested() {
            RefreshRequested?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler? StatusChanged;
        private void OnStatusChanged() {
            StatusChanged?.Invoke(null, EventArgs.Empty);
        }

        public event EventHandler? LoggingRequest;
        private void OnLoggingRequest(string logEntry) {
            DeviceCenterLoggingEventArgs e = new DeviceCenterLoggingEventArgs();
            e.ModuleName = MODULE_NAME;
            e.LogEntry = logEntry;

            LoggingRequest?.Invoke(null, e);
        }

        #endregion
    }
}
