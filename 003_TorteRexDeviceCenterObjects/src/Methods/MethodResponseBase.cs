/*
 * An abstract base that gives each derived response an IsOK flag and Error text.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public abstract class MethodResponseBase
{
    public bool IsOK { get; set; }
    public string? Error { get; set; }
}
