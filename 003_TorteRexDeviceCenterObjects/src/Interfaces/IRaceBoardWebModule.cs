/*
 * Adds only a settable port number to the shared IModule members.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    /// <summary>
    /// Interface IRaceBoardWebModule
    /// </summary>
    public interface IRaceBoardWebModule : IModule
    {
        long PortNumber { get; set; }
    }
}
