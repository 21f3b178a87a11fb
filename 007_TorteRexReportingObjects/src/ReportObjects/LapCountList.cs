/*
 * A class name with its lap count and a practice flag; the defaults are empty, 0 and false.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LapCountList
{
    public bool isPractice { get; set; }
    public string RaceClassName { get; set; }
    public long LapCount { get; set; }

    public LapCountList()
    {
        isPractice = false;
        RaceClassName = "";
        LapCount = 0;
    }
}
