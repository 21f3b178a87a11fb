/*
 * The contract for a worker that sends race, clock, driver, GPS, estimated-position and points
 * data to the endpoint held in LiveAPIURI. It also has lifecycle calls to start, begin and stop a
 * broadcast, and to shut down. Read-only flags and BroadcastStatus expose its state, and three
 * events report status changes, log updates and recording errors.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Methods;
using System;
using System.Collections.Generic;


namespace TorteRex.Broadcasting.Objects.Interfaces
{
    public interface IBroadcastWorker
    {
        string LiveAPIURI { get; set; } 
        bool IsEventBroadcastActive { get; set; }

        bool IsActive { get; }
        bool IsConnected { get; }
        BroadcastStatus BroadcastStatus { get; }
        string ErrorMessage { get; }
        bool IsBroadcasting { get; }

        void Start();
        /// <summary>
        /// eventID is nullable, so the signature allows a broadcast to begin with no event, with
        /// the multi-event flag and mode passed alongside.
        /// </summary>
        void BroadcastStart(long accountID, long? eventID, bool isMultiEventBroadcast, BroadcastMode broadcastMode);
        void BroadcastStop();
        void Shutdown();

        void SetBroadcastMode(BroadcastMode broadcastMode);
        void SendRaceData(RaceData raceData);
        void SendClockData(ClockData clockData);
        /// <summary>
        /// Driver, GPS, position-driver and points updates are passed as string-keyed dictionaries,
        /// unlike the typed race, clock and header objects.
        /// </summary>
        void SendDriverData(Dictionary<string, string> driverData);
        void SendDriverGPSData(Dictionary<string, string> driverGPSData);
        void SendObjectGPSData(Dictionary<string, string> objectGPSData);
        void SendEstimatedPositionDataHeader(EstimatedPositionDataHeader estimatedPositionDataHeader);
        void SendEstimatedPositionDataDriver(Dictionary<string, string> estimatedPositionDataDriver);
        void SendSeriesPointsData(Dictionary<string, string> deltaSeriesPointsData);

        event EventHandler StatusChanged;
        event EventHandler LogUpdate;
        event EventHandler RecordingError;
    }
}
