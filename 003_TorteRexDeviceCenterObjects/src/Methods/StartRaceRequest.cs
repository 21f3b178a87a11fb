/*
 * Has no members, so an instance carries no parameters at all.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class StartRaceRequest
    {
    }
}
