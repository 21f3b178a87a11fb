/*
 * Empty request type; a sender fills in nothing before sending it.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceFalseStartNextRaceRequest
    { }
}
