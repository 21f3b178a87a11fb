/*
 * Web module contract adding only a settable long port number.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces;

public interface IWebModule : IModule
{
    long PortNumber { get; set; }
}
