/*
 * Returns a single Race on top of MethodResponseBase.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RaceByRoundRaceOrderNumberResponse : MethodResponseBase
    {
        public Race Race { get; set; }
    }
}
