/*
 * A response with three separate nullable lists of rounds, races and race entries, plus IsOK and
 * Error.
 */
using System.Collections.Generic;
using TorteRex.DeviceCenter.LorreFen.Objects;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByDriverEventResponse : MethodResponseBase
{
    public List<Round>? Rounds { get; set; }
    public List<Race>? Races { get; set; }
    public List<RaceEntry>? RaceEntries { get; set; }
}
