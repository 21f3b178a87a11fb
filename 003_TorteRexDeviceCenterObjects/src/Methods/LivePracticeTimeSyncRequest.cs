/*
 * Empty request type; no parameters are carried with it.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LivePracticeTimeSyncRequest
    { }
}
