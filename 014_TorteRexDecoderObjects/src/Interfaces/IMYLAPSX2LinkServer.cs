/*
 * Describes a connection to a link server: persisted login and behaviour settings, server status
 * and authentication state, lists of server devices and of active and announce race links, and
 * four change events. GetUTCTime is the only method that returns a value, a nullable long. All
 * other calls return void, so callers must subscribe to StatusChanged, DevicesUpdated,
 * RaceLinksUpdated and SystemSetupUpdated to learn of changes.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

using TorteRex.Decoder.Objects.Data;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;

public interface IMYLAPSX2LinkServer
{
    // Persisted properties
    string IPAddress { get; set; }
    string Username { get; set; }
    string Password { get; set; }
    bool IsFlagCallsAllowed { get; set; }
    bool IsUsingAdjustedTime { get; set; }
    bool IsAutomaticRaceLinkActivation { get; set; }

    ServerStatus ServerStatus { get; set; }

    // No setter. Set only by internal interaction with server. Setter is true if connection has been authenticated
    bool IsAuthenticated { get; }
    int? BandwidthMode { get; } // 0 = General Public, 1 = VIP or Elite

    // Preferred timezone format from https://www.c-sharpcorner.com/UploadFile/8ef838/timezone-information-in-net-4-6/
    string TimeZoneID { get; set; }

    List<IMYLAPSX2ServerDevice> MYLAPSX2ServerDevices { get; set; }
    List<IMYLAPSX2RaceLink> MYLAPSX2ActiveRaceLinks { get; set; }
    List<IMYLAPSX2RaceLink> MYLAPSX2AnnounceRaceLinks { get; set; }

    event EventHandler? StatusChanged;
    event EventHandler? DevicesUpdated;
    event EventHandler? RaceLinksUpdated;
    event EventHandler? SystemSetupUpdated;

    // Asynchronous calls with return data will use events... pubish specific events by various attributes of the caller

    void AttachDecoderManager(IDecoderManager decoderManager);
    void Start();
    void ResetUTCAdjustment();
    void UpdateDevices();
    long? GetUTCTime();
    void ReceiveGPSPassingDecoderRecord(long gpsDecoderLID, long microsecondsUTC, long transponderNumber, string rawRecordData);

    void SendLinkSettings(int bandwidthmode, string passphrase);
    /// <summary>
    /// Both race link methods take an array of IDs, so several links can be added to or removed
    /// from the active list in one call.
    /// </summary>
    void AddRacelinksToActiveList(int[] raceLinkIDs);
    void RemoveRacelinksFromActiveList(int[] raceLinkIDs);

    /// <summary>
    /// Add, select and remove all address a track configuration by name alone, so the name given
    /// here is the key the other two calls need.
    /// </summary>
    void AddTrackConfiguration(string name, TrackConfigurationInfo trackConfigurationInfo);
    void SelectTrackConfiguration(string name);
    void RemoveTrackConfiguration(string name);

    /// <summary>
    /// RemoveRegistration takes only the Guid, so a caller must keep the Guid passed here to remove
    /// that entry later.
    /// </summary>
    void AddRegistration(Guid guid, int number, string firstname, string lastname, string tla, int racelink, string color, string className, int transponder, int type, bool active, string userdata, string vehicle);
    void RemoveRegistration(Guid guid);

    /// <summary>
    /// Both flag calls take a nullable FlagType, so null is an accepted argument.
    /// </summary>
    void SendGlobalFlag(FlagType? flagType);
    void SendRacelinkFlag(int id, FlagType? flagType);

    void PingGPSDecoders(List<long> gpsDecoderLIDs);

    void Shutdown();

    /// <summary>
    /// These four public methods share their names with the four events above and can be called by
    /// any holder of the interface.
    /// </summary>
    void OnStatusChanged();
    void OnDevicesUpdated();
    void OnRaceLinksUpdated();
    void OnSystemSetupUpdated();
}
