/*
 * Pairs a packet type string with a byte payload, and either may be null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class MethodPacket
{
    public string? PacketType { get; set; }
    public byte[]? PacketBytes { get; set; }
}
