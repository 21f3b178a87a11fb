/*
 * Selects practice sessions within a UTC microsecond range, optionally for one driver and
 * optionally excluding zero-lap sessions.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeSessionRequest
{
    public long? DriverLID { get; set; }
    public long FromMicrosecondsUTC { get; set; }
    public long ToMicrosecondsUTC { get; set; }
    public bool IsFilteringOutZeroLapSessions { get; set; }
}
