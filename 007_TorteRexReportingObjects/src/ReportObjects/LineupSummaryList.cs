/*
 * A class name with its entry count; the defaults are empty and 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LineupSummaryList
{
    public string RaceClassName { get; set; }
    public long RaceClassEntries { get; set; }
    
    public LineupSummaryList()
    {
        RaceClassName = "";
        RaceClassEntries = 0;
    }
}
