namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum ModuleConnectionType
    {
        ServerTCPIP = 1,
        ClientTCPIP = 2,
        ServerSerialPort = 2,
        Client = 3
    }
}
