/*
 * One lap of a practice session. It carries PracticeSessionLID, so laps can be matched to a
 * PracticeResultList row with the same ID. Every value, including lap number and validity, is
 * preformatted text.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class PracticeResultLapList
{
    public long PracticeSessionLID { get; set; }
    public string LapNumber { get; set; }
    public string IsValidLap { get; set; }
    public string LapTime { get; set; }
    public string ElapsedTime { get; set; }
    public string Pace { get; set; }

    public PracticeResultLapList()
    {
        PracticeSessionLID = 0;
        LapNumber = "";
        IsValidLap = "";
        LapTime = "";
        ElapsedTime = "";
        Pace = "";
    }
}
