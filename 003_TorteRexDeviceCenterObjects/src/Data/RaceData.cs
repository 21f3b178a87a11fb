/*
 * Describes a race for display: its ordering numbers, name, free-text information, length type and
 * length as strings, remaining time and laps as preformatted strings, optional start times and a
 * flag color string. Nothing converts between the UTC and local start times, so each must be set
 * on its own.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Data
{
    public class RaceData
    {
        public long RoundOrderNumber { get; set; }

        public long RoundTypeOrderNumber { get; set; }

        public long OrderNumber { get; set; }

        public string Name { get; set; }

        public string Information { get; set; }

        public string LengthType { get; set; }

        public string Length { get; set; }

        public string TimeLeftDisplay { get; set; }

        public string LapsLeftDisplay { get; set; }
        
        public DateTime? StartDateTimeUTC { get; set; }

        public DateTime? StartDateTimeLocal { get; set; }

        public string FlagColor { get; set; }
    }
}
