/*
 * A response carrying a nullable list of LocalDriver records, plus IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriverResponse : MethodResponseBase
{
    public List<LocalDriver>? LocalDrivers { get; set; }
}
