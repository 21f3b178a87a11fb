/*
 * Describes the current live race for display. It holds round and race keys, names and order
 * numbers, class display strings, the permanent-number and drag-result flags, and the enums
 * RaceDisplayState, RoundType, RaceClassSortingType and StartType, plus the IsOK and Error
 * inherited from MethodResponseBase. RoundType is the only nullable enum, so a missing round type
 * stays null instead of taking the enum's zero value.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LiveRaceStateResponse : MethodResponseBase
{
    public bool IsUsingPermanentCarNumbers { get; set; }
    public RaceDisplayState RaceDisplayState { get; set; }
    public long RoundLID { get; set; }
    public RoundType? RoundType { get; set; }
    public string? RoundLetterTypeOrderNumberDisplay { get; set; }
    public long RaceLID { get; set; }
    public string? RaceName { get; set; }
    public long RaceOrderNumber { get; set; }
    public string? RaceClassName { get; set; }
    public string? RaceClassColor { get; set; }
    public string? RaceClassInformation { get; set; }
    public string? TopQualifierDisplay { get; set; }
    public RaceClassSortingType RaceClassSortingType { get; set; }
    public StartType StartType { get; set; }
    public bool IsDragRaceResultVisible { get; set; }
}
