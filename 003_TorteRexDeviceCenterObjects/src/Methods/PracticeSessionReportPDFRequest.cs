/*
 * A request for a practice session PDF report. The session key selects the data, and one flag
 * controls whether driver country flags and abbreviations appear.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeSessionReportPDFRequest
{
    // --------------------------------------------------
    // Filtering
    // --------------------------------------------------
    public long PracticeSessionLID { get; set; }


    // --------------------------------------------------
    // PDF Changes
    // --------------------------------------------------
    public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
}
