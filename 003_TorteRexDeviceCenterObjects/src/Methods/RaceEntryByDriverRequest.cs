/*
 * A request for one driver's race entries between two DateTime bounds.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntryByDriverRequest
{
    public long DriverLID { get; set; }
    public DateTime FromDateTime { get; set; }
    public DateTime ToDateTime { get; set; }
}
