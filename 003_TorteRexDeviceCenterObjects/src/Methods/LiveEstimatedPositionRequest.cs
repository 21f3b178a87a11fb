/*
 * Empty request type with no members, so only its type identifies the call.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveEstimatedPositionRequest
    { }
}
