/*
 * A response holding one DateTime named as UTC, beside IsOK and Error.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class PingResponse : MethodResponseBase
{
    public DateTime DateTimeUTC { get; set; }
}
