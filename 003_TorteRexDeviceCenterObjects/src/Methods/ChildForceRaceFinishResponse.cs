/*
 * Adds no members, so it carries only what MethodResponseBase holds.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceRaceFinishResponse : MethodResponseBase
    { }
}
