/*
 * Describes a decoder, built on IDecoder, with paired Set and Get methods for seven settings,
 * per-lane sensor enable and connection flags, lane names, and commands such as reboot, race start
 * and reset, ping, version, uptime and test. Every method returns void, so a Get call does not
 * hand back a value itself. The settings and version data sit in nullable properties, so callers
 * must allow for null.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

public interface ICalraTia : IDecoder
{
    // Settable

    int? Mode { get; }
    int? ControlMode { get; }
    int? DebugMode { get; }
    int? BoardOnlyMode { get; }
    int? StartMode { get; }
    string? StartDelay { get; }
    int? RaceTimeout { get; }
    // Get only
    string? HardwareVersionNumber { get; }
    string? CellularModemVersionNumber { get; }
    string? MonitorFirmwareVersionNumber { get; }
    int? Uptime { get; }
    /// <summary>
    /// Enable flags cover four lines per lane: staging, sixty-foot, mid and speed trap. Each can be
    /// set on its own here, and SetSensorsEnabled takes all eight in one call.
    /// </summary>
    bool IsLeftLaneStagingLineEnabled { get; set; }
    bool IsLeftLaneSixtyFootLineEnabled { get; set; }
    bool IsLeftLaneMidLineEnabled { get; set; }
    bool IsLeftLaneSpeedTrapLineEnabled { get; set; }
    bool IsRightLaneStagingLineEnabled { get; set; }
    bool IsRightLaneSixtyFootLineEnabled { get; set; }
    bool IsRightLaneMidLineEnabled { get; set; }
    bool IsRightLaneSpeedTrapLineEnabled { get; set; }
    /// <summary>
    /// Connection flags are read-only and cover six lines per lane. The extra two are the start and
    /// finish lines, which have no enable flag.
    /// </summary>
    bool IsLeftLaneStagingLineConnected { get; }
    bool IsLeftLaneStartLineConnected { get; }
    bool IsLeftLaneSixtyFootLineConnected { get; }
    bool IsLeftLaneMidLineConnected { get; }
    bool IsLeftLaneSpeedTrapLineConnected { get; }
    bool IsLeftLaneFinishLineConnected { get; }
    bool IsRightLaneStagingLineConnected { get; }
    bool IsRightLaneStartLineConnected { get; }
    bool IsRightLaneSixtyFootLineConnected { get; }
    bool IsRightLaneMidLineConnected { get; }
    bool IsRightLaneSpeedTrapLineConnected { get; }
    bool IsRightLaneFinishLineConnected { get; }

    void SetMode(int mode);
    void GetMode();
    void SetControlMode(int controlMode);
    void GetControlMode();
    void SetDebugMode(int debugMode);
    void GetDebugMode();
    void SetBoardOnlyMode(int boardOnlyMode);
    void GetBoardOnlyMode();
    void SetStartMode(int startMode);
    void GetStartMode();
    void SetStartDelay(string startDelay);
    void GetStartDelay();
    void SetRaceTimeout(int raceTimeout);
    void GetRaceTimeout();

    void SetLeftName(string leftName);
    void SetRightName(string rightName);

    void GetSensorStatuses();
    /// <summary>
    /// Arguments follow the order of the enable properties: the four left-lane lines, then the four
    /// right-lane lines, each ordered staging, sixty-foot, mid, speed trap. Swapping two of these
    /// bools still compiles but targets the wrong sensor.
    /// </summary>
    void SetSensorsEnabled(bool isLeftLaneStagingLineEnabled, bool isLeftLaneSixtyFootLineEnabled, bool isLeftLaneMidLineEnabled, bool isLeftLaneSpeedTrapLineEnabled,
        bool isRightLaneStagingLineEnabled, bool isRightLaneSixtyFootLineEnabled, bool isRightLaneMidLineEnabled, bool isRightLaneSpeedTrapLineEnabled);
    void GetSensorsEnabled();

    void Reboot();
    void RaceStart();
    void RaceReset();
    void Ping();
    void GetVersion();
    void GetUptime();
    void Test(int testNumber);
}
