/*
 * A response carrying a nullable list of RaceEntry records, plus IsOK and Error.
 */
using System.Collections.Generic;
using TorteRex.DeviceCenter.LorreFen.Objects;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByDriverResponse : MethodResponseBase
{
    public List<RaceEntry>? RaceEntries { get; set; }
}
