/*
 * Report request giving an event LID, a FinalResultsFilterType and a flag for driver country flags
 * and abbreviations.
 */
using TorteRex.Reporting.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class FinalResultsReportPDFRequest
    {
        public long EventLID { get; set; }
        public FinalResultsFilterType FinalResultsFilterType { get; set; }
        public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
    }
}
