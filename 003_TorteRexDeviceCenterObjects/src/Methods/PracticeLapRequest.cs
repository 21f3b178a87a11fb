/*
 * A request that selects the laps of one practice session by its key.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeLapRequest
{
    public long PracticeSessionLID { get; set; }
}
