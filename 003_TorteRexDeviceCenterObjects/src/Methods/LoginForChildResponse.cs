/*
 * A response with an IsLoginAccepted flag beside the inherited IsOK and Error.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LoginForChildResponse : MethodResponseBase
{
    public bool IsLoginAccepted { get; set; }
}
