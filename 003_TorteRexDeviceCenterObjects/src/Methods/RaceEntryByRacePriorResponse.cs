/*
 * A response with one nullable Race and a nullable list of RaceEntry records, plus IsOK and Error.
 */
using System.Collections.Generic;
using TorteRex.DeviceCenter.LorreFen.Objects;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByRacePriorResponse : MethodResponseBase
{
    public Race? Race { get; set; }
    public List<RaceEntry>? RaceEntries { get; set; }
}
