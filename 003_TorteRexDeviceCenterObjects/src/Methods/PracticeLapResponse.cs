/*
 * A response carrying a nullable list of PracticeLap records, plus IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeLapResponse : MethodResponseBase
{
    public List<PracticeLap>? PracticeLaps { get; set; }
}
