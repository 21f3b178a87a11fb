/*
 * Asks for rounds by event LID; DriverLID is nullable, so it may be left null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RoundByEventDriverRequest
    {
        public long EventLID { get; set; }

        public long? DriverLID { get; set; }
    }
}
