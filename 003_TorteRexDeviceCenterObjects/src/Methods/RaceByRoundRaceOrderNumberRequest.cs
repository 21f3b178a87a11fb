/*
 * Identifies one race by a round LID and a race order number.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RaceByRoundRaceOrderNumberRequest
    {
        public long RoundLID { get; set; }

        public long RaceOrderNumber { get; set; }
    }
}
