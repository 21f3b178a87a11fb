/*
 * Adds nothing to MethodResponseBase, so it carries only what the base class holds.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class StartRaceResponse : MethodResponseBase
    {
    }
}
