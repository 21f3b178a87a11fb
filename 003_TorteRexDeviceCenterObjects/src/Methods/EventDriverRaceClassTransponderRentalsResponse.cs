/*
 * Response holding a list of EventDriverRaceClassTransponderRental records, null unless the sender
 * assigns it.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class EventDriverRaceClassTransponderRentalsResponse : MethodResponseBase
    {
        public List<EventDriverRaceClassTransponderRental> EventDriverRaceClassTransponderRentals { get; set; }
    }
}
