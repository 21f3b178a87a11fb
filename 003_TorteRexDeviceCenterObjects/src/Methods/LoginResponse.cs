/*
 * A login result with IsLoginAccepted, an account ID and a workstation ID, plus the inherited IsOK
 * and Error.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LoginResponse : MethodResponseBase
{
    public bool IsLoginAccepted { get; set; }
    public long AccountID { get; set; }
    public long WorkstationID { get; set; }
}
