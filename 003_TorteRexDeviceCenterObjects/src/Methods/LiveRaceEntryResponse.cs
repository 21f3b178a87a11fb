/*
 * Returns live race entries with an IsDelta flag, alongside the inherited IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LiveRaceEntryResponse : MethodResponseBase
{
    public bool IsDelta { get; set; }
    public List<LiveRaceEntry>? LiveRaceEntries { get; set; }
}
