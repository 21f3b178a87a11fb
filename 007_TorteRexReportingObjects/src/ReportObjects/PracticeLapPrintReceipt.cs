/*
 * One lap line on a practice receipt: the lap number, a validity flag, and preformatted lap time
 * and pace text. The defaults are 0, false and empty.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class PracticeLapPrintReceipt
{
    public int LapNumber { get; set; }
    public bool IsValid { get; set; }
    public string LapTimeSecondsText { get; set; }
    public string PaceTimeText { get; set; }

    public PracticeLapPrintReceipt()
    {
        LapNumber = 0;
        IsValid = false;
        LapTimeSecondsText = "";
        PaceTimeText = "";
    }
}
