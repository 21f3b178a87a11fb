/*
 * Request naming a round and a race by two long order numbers.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class ChildForceRaceChangeRequest
    {
        public long RoundOrderNumber { get; set; }
        public long RaceOrderNumber { get; set; }
    }
}
