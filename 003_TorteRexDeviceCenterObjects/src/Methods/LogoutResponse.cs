/*
 * An empty response, so only the inherited IsOK and Error carry the result.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LogoutResponse : MethodResponseBase
{

}
