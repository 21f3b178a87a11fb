/*
 * GPS sample for one driver: an optional RaceEntryLID, transponder number, latitude and longitude
 * as doubles, speed in KPH, a DateTime timestamp and display fields.
 */
using System;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSDriver
    {
        /// <summary>
        /// Nullable, so a sample can exist without any race entry.
        /// </summary>
        public long? RaceEntryLID { get; set; }
        public long TransponderNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double SpeedKPH { get; set; }
        public DateTime Timestamp { get; set; }
        public string PermanentNumber { get; set; }
        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public string Name { get; set; }
    }
}
