/*
 * Event record with a LID, an optional online registration LID, a name, start and end DateTime
 * values and two boolean flags.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class Event
    {
        public long LID { get; set; }
        /// <summary>
        /// Nullable, unlike LID, so an event may have no online registration LID.
        /// </summary>
        public long? OnlineRegistrationEventLID { get; set; }
        public string Name { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool IsRaceStationEventTransponderAddingAllowed { get; set; }
        public bool IsComplete { get; set; }
    }
}
