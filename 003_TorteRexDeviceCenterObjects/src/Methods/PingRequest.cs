/*
 * A request holding one DateTime named as UTC, though its Kind is not enforced here.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class PingRequest
{
    public DateTime DateTimeUTC { get; set; }
}
