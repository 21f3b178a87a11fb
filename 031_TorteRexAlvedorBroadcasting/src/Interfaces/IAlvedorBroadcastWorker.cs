using TorteRex.Alvedor.Broadcasting.Data;
using TorteRex.Alvedor.Broadcasting.Enums;
using System;
using System.Collections.Generic;

namespace TorteRex.Alvedor.Broadcasting.Interfaces {
    /// <summary>
    /// Contract for a worker that refreshes every RefreshSeconds and can write to a remote store,
    /// cloud or local files.
    /// </summary>
    public interface IAlvedorBroadcastWorker {
        public long RefreshSeconds { get; set; }
        public bool IsAlvedorDataverseSyncEnabled { get; set; }
        public bool IsTorteRexCloudSyncEnabled { get; set; }
        public bool IsLocalFileCreationEnabled { get; set; }
        /// <summary>
        /// Only used when IsLocalFileCreationEnabled is true.
        /// </summary>
        public string LocalFileCreationFolder { get; set; }
        /// <summary>
        /// Read-only state is set by the worker itself; StatusChanged signals when it moves.
        /// </summary>
        public bool IsActive { get; }
        public AlvedorBroadcastStatus AlvedorBroadcastStatus { get; }
        /// <summary>
        /// Goes with AlvedorBroadcastStatus.Error to explain the failure.
        /// </summary>
        public string ErrorMessage { get; }
        public bool IsBroadcasting { get; }

        /// <summary>
        /// Starts broadcasting if settings enabled
        /// </summary>
        public void Start();

        /// <summary>
        /// Begin broadcasting
        /// </summary>
        public void BroadcastStart();

        /// <summary>
        /// Stop broadcasting
        /// </summary>
        public void BroadcastStop();

        /// <summary>
        /// Shutdown broadcasting
        /// </summary>
        public void Shutdown();

        /// <summary>
        /// Update clock. This represents a clock event
        /// </summary>
        /// <param name="alvedorClockJSON"></param>
        public void GetJSONClockRefresh(AlvedorClockJSON alvedorClockJSON);

        /// <summary>
        /// Update race and riders. This represents a JSON refresh
        /// </summary>
        /// <param name="alvedorRaceJSON"></param>
        /// <param name="alvedorRiderJSONs"></param>
        /// <param name="alvedorLapJSONs"></param>
        /// <param name="alvedorSectorJSONs"></param>
        public void GetJSONRefresh(AlvedorRaceJSON alvedorRaceJSON, List<AlvedorRiderJSON> alvedorRiderJSONs
            , List<AlvedorLapJSON> alvedorLapJSONs, List<AlvedorSectorJSON> alvedorSectorJSONs
            , List<AlvedorSegmentJSON> alvedorSegmentJSONs, AlvedorEstimatedPositionJSON alvedorEstimatedPositionJSON
            , List<AlvedorGPSRiderJSON> alvedorGPSRiderJSONs, AlvedorWeatherJSON alvedorWeatherJSON
            , List<AlvedorAnnouncementJSON> alvedorAnnouncementJSONs);

        // The ? means it can have a null value. VERY MUCH NEEDED
        public event EventHandler? RefreshRequested;

        /// <summary>
        /// Raised when AlvedorBroadcastStatus or ErrorMessage changes, so listeners re-read both.
        /// </summary>
        public event EventHandler? StatusChanged;

        /// <summary>
        /// Generic logging available
        /// </summary>
        public event EventHandler? LoggingRequest;

    } // Interface
} // Namespace
