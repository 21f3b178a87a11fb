/*
 * A response carrying a nullable list of RaceLap records, plus IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceLapByRaceResultResponse : MethodResponseBase
{
    public List<RaceLap>? RaceLaps { get; set; }
}
