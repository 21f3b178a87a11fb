/*
 * Extends IDecoder with eight frequency strings, eight read-only switch states, and RSSI,
 * fast-read and SRS settings. It also adds commands to update frequencies, calibrate zero, save
 * all data and reboot, and a read-only IsSettingChangeAvailable flag.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

public interface ITBSEventTrackerDecoder : IDecoder
{
    bool IsSettingChangeAvailable { get; }
    string Frq1 { get; set; }
    string Frq2 { get; set; }
    string Frq3 { get; set; }
    string Frq4 { get; set; }
    string Frq5 { get; set; }
    string Frq6 { get; set; }
    string Frq7 { get; set; }
    string Frq8 { get; set; }

    // read only switch states
    bool StateR1 { get; }
    bool StateR2 { get; }
    bool StateR3 { get; }
    bool StateR4 { get; }
    bool StateR5 { get; }
    bool StateR6 { get; }
    bool StateR7 { get; }
    bool StateR8 { get; }

    bool RssiMode { get; set; }
    long RssiSelection { get; set; }
    bool FastReadMode { get; set; }
    long FastReadValue { get; set; }
    long SRSValue { get; set; }
    long RssiManualValue { get; set; }

    /// <summary>
    /// Takes all eight frequencies in one call, in the same order as Frq1 to Frq8.
    /// </summary>
    void UpdateFrequencies(string frq1, string frq2, string frq3, string frq4, string frq5, string frq6, string frq7, string frq8);
    void CalibrateZero();
    void SaveAllData();
    void RebootEventTracker();
}
