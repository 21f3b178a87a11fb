namespace TorteRex.Decoder.Objects.Interfaces;

using TorteRex.Decoder.Objects.Enums;
using System;
using System.Collections.ObjectModel;

/// <summary>
/// Contract for an X2 server connection without race links. It adds local and UTC time as DateTime,
/// and passing records can be fetched again for a past period.
/// </summary>
public interface IMYLAPSX2Server
{
    string IPAddress { get; set; }
    string Username { get; set; }
    string Password { get; set; }
    bool IsFlagCallsAllowed { get; set; }
    bool IsUsingAdjustedTime { get; set; }
    ServerStatus ServerStatus { get; set; }

    // When set to null does not actually set any X2 Sport:
    // Use the underlying integer value to read and it will be null when it is X2Sport.Invalid
    X2Sport? X2Sport { get; set; }

    // Preferred timezone format from https://www.c-sharpcorner.com/UploadFile/8ef838/timezone-information-in-net-4-6/
    string TimeZoneID { get; set; }

    /// <summary>
    /// Observable so that a bound view refreshes when devices are added or removed.
    /// </summary>
    ObservableCollection<IMYLAPSX2ServerDevice> MYLAPSX2ServerDevices { get; set; }

    event EventHandler? StatusChanged;
    event EventHandler? DevicesUpdated;
    event EventHandler? SystemSetupUpdated;

    // Asynchronous calls with return data will use events... pubish specific events by various attributes of the caller

    void AttachDecoderManager(IDecoderManager decoderManager);
    void Start();
    void ResetUTCAdjustment();
    void UpdateDevices();
    DateTime? GetLocalTimeAsDateTime();
    DateTime? GetUTCTimeAsDateTime();
    long? GetUTCTime();

    /// <summary>
    /// A null end time leaves the range open-ended. Records arrive through the decoders' resend
    /// method until StopResendingPassingRecords is called.
    /// </summary>
    void RetrievePassingRecords(DateTime fromDateTimeUTC, DateTime? toDateTimeUTC);
    void StopResendingPassingRecords();

    void Shutdown();

    void OnStatusChanged();
    void OnDevicesUpdated();
    void OnSystemSetupUpdated();
}
