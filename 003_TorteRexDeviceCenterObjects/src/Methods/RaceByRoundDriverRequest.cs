/*
 * Asks for races by round LID; DriverLID is nullable, so it may be left null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RaceByRoundDriverRequest
    {
        public long RoundLID { get; set; }

        public long? DriverLID { get; set; }
    }
}
