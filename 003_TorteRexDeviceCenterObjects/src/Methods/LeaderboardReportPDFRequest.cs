/*
 * Report request for an event with an optional race class filter, a best number of rounds count,
 * an order number maximum, a RoundType and a country flag option.
 */
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LeaderboardReportPDFRequest
    {
        public long EventLID { get; set; }
        /// <summary>
        /// Nullable, so null leaves the race class filter unset.
        /// </summary>
        public long? RaceClassLIDFilter { get; set; }
        public long BestNumberOfRoundsCount { get; set; }
        public long OrderNumberMax { get; set; }
        public RoundType RoundType { get; set; }
        public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
    }
}
