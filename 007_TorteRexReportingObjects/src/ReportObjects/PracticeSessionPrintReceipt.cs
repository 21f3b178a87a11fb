/*
 * The header block of a practice receipt: class, session time, fastest and average lap, length and
 * top averages, all as text. Only NumberOfLaps is an int, starting at 0, so it is the only value
 * that can be compared or summed.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class PracticeSessionPrintReceipt
{
    public string ClassName { get; set; }
    public string SessionDateTime { get; set; }
    public string FastestLap { get; set; }
    public string AverageLap { get; set; }
    public int NumberOfLaps { get; set; }
    public string SessionLength { get; set; }
    public string Top5Average { get; set; }
    public string Top10Average { get; set; }
    public string Top15Average { get; set; }

    public PracticeSessionPrintReceipt()
    {
        ClassName = "";
        SessionDateTime = "";
        FastestLap = "";
        AverageLap = "";
        NumberOfLaps = 0;
        SessionLength = "";
        Top5Average = "";
        Top10Average = "";
        Top15Average = "";
    }
}
