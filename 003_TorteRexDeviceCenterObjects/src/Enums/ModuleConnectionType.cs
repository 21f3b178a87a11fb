/*
 * Explicit numbers, not declaration order, are what is stored: Client is 3 though listed after
 * ServerSerialPort at 4.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum ModuleConnectionType
    {
        ServerTCPIP = 1,
        ClientTCPIP = 2,
        ServerSerialPort = 4,
        Client = 3
    }
}
