/*
 * Reports a LiveState that starts at IsClosed, with an optional event name and an optional Event
 * object.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class LiveStateResponse : MethodResponseBase
{
    public LiveState LiveState { get; set; } = LiveState.IsClosed;

    public string? EventName { get; set; }

    public Event? Event { get; set; }
}
