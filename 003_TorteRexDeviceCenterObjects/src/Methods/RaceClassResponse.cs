/*
 * A response carrying a nullable list of RaceClass records, plus IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceClassResponse : MethodResponseBase
{
    public List<RaceClass>? RaceClasses { get; set; }
}
