/*
 * Carries what one report render needs: the layout file name, orientation, named data sources, an
 * optional subreport with its own sources, string parameters with a global-parameters flag, and
 * header values such as event name, date range, display labels and logo bytes. The constructor
 * starts the dictionaries empty, so callers can add entries without null checks. Most strings
 * start empty, while SubreportName is left unset and AccountLogo starts null.
 */
using TorteRex.Reporting.Objects.Enums;

namespace TorteRex.Reporting.Objects.ReportData;

public class ReportData
{
    public string ReportFileName { get; set; }
    public bool IsLandscape { get; set; }

    public Dictionary<string, object> ReportDataSources { get; set; }

    public string SubreportName { get; set; }
    public string SubreportFileName { get; set; }
    public Dictionary<string, object> SubreportDataSources { get; set; }

    public Dictionary<string, string> Parameters { get; set; }
    public bool IsUsingGlobalParameters { get; set; }

    public byte[] AccountLogo { get; set; }

    public string EventName { get; set; }
    public string EventDateRange { get; set; }

    public string DriverDisplay { get; set; }
    public string VehicleTypeDisplay { get; set; }

    public string FinalRoundDisplayText { get; set; }

    public bool IsPermanentNumberGraphicsShown { get; set; }

    public string ExportFileName { get; set; }

    public ReportData()
    {
        ReportFileName = "";
        IsLandscape = false;

        ReportDataSources = [];

        SubreportFileName = "";
        SubreportDataSources = [];

        Parameters = new Dictionary<string, string>();
        IsUsingGlobalParameters = false;

        AccountLogo = null;

        EventName = "";
        EventDateRange = "";

        DriverDisplay = "";
        VehicleTypeDisplay = "";

        FinalRoundDisplayText = "";

        IsPermanentNumberGraphicsShown = false;

        ExportFileName = "";
    }
}
