/*
 * Holds one speed-trap reading with its link ID, PC time stamp, tick count, length in feet, time
 * in seconds, and speed in both mph and km/h; nothing converts between units, so each field must
 * be set.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Data
{
    public class SpeedTrapRecord
    {
        public string LinkID { get; set; }

        public DateTime PCDateTime { get; set; }

        public decimal TickCount { get; set; }

        public decimal LengthFeet { get; set; }

        public decimal MilesPerHour { get; set; }

        public decimal KilometersPerHour { get; set; }

        public decimal TimeInSeconds { get; set; }
    }
}
