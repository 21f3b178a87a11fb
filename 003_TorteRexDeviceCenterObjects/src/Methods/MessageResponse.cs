/*
 * A response with a message string and a timeout given in whole seconds.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class MessageResponse : MethodResponseBase
{
    public string? Message { get; set; }
    public int TimeoutSeconds { get; set; }
}
