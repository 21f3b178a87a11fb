/*
 * A response carrying a nullable list of PracticeSession records, plus IsOK and Error.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeSessionResponse : MethodResponseBase
{
    public List<PracticeSession>? PracticeSessions { get; set; }
}
