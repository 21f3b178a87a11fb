/*
 * Report request for lineups: an event and a round by LID, a list of race LIDs, a
 * LineupReportType, the transponder type shown on condensed lineups, and five boolean display
 * options for grid rows, race class, registration summary, detailed time table times and driver
 * country flags.
 */
using TorteRex.Reporting.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LineupReportPDFRequest
    {
        public long EventLID { get; set; }
        public long RoundLID { get; set; }
        /// <summary>
        /// A list with no initializer, so it is null unless a sender assigns it.
        /// </summary>
        public List<long> RaceLIDs { get; set; }
        public LineupReportType LineupReportType { get; set; }
        public bool IsGridRowVisibleOnLineups { get; set; }
        public bool IsRaceClassVisibleOnLineups { get; set; }
        public TransponderType TransponderTypeShownOnLineupsCondensed { get; set; }
        public bool IsEventRegistrationSummaryOnLineups { get; set; }
        public bool IsDetailedTimeTableTimesOnLineups { get; set; }
        public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
    }
}
