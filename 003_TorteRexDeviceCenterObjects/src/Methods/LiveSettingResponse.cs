/*
 * Holds display settings for live views: seven enum settings, twenty sector names and twenty
 * segment names. Unlike the response types around it, it does not derive from MethodResponseBase,
 * so it has no IsOK or Error fields.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

/// <summary>
/// When not set, each of the seven enum properties holds its enum's zero value.
/// </summary>
public class LiveSettingResponse
{
    public SoftwareEdition SoftwareEdition { get; set; }
    public PlanType PlanType { get; set; }
    public DragLaneType DragLaneType { get; set; }
    public DriverDisplayType DriverDisplayType { get; set; }
    public VehicleType VehicleType { get; set; }
    public TemperatureDisplayType TemperatureDisplayType { get; set; }
    public MeasurementUnitType MeasurementUnitType { get; set; }

    /// <summary>
    /// Twenty sector name slots numbered 1 to 20, each null until set. The count matches the twenty
    /// numbered S timing pairs in LiveRaceEntry.
    /// </summary>
    public string? Sector1Name { get; set; }
    public string? Sector2Name { get; set; }
    public string? Sector3Name { get; set; }
    public string? Sector4Name { get; set; }
    public string? Sector5Name { get; set; }
    public string? Sector6Name { get; set; }
    public string? Sector7Name { get; set; }
    public string? Sector8Name { get; set; }
    public string? Sector9Name { get; set; }
    public string? Sector10Name { get; set; }
    public string? Sector11Name { get; set; }
    public string? Sector12Name { get; set; }
    public string? Sector13Name { get; set; }
    public string? Sector14Name { get; set; }
    public string? Sector15Name { get; set; }
    public string? Sector16Name { get; set; }
    public string? Sector17Name { get; set; }
    public string? Sector18Name { get; set; }
    public string? Sector19Name { get; set; }
    public string? Sector20Name { get; set; }

    /// <summary>
    /// Twenty segment name slots, each null until set. The count matches the twenty numbered SG
    /// timing pairs in LiveRaceEntry.
    /// </summary>
    public string? Segment1Name { get; set; }
    public string? Segment2Name { get; set; }
    public string? Segment3Name { get; set; }
    public string? Segment4Name { get; set; }
    public string? Segment5Name { get; set; }
    public string? Segment6Name { get; set; }
    public string? Segment7Name { get; set; }
    public string? Segment8Name { get; set; }
    public string? Segment9Name { get; set; }
    public string? Segment10Name { get; set; }
    public string? Segment11Name { get; set; }
    public string? Segment12Name { get; set; }
    public string? Segment13Name { get; set; }
    public string? Segment14Name { get; set; }
    public string? Segment15Name { get; set; }
    public string? Segment16Name { get; set; }
    public string? Segment17Name { get; set; }
    public string? Segment18Name { get; set; }
    public string? Segment19Name { get; set; }
    public string? Segment20Name { get; set; }
}
