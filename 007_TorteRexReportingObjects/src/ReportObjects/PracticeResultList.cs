/*
 * One practice session summary: driver, transponder, start and end times, lap time limits, length,
 * fastest and average lap, lap count, top five, ten and fifteen averages, standard deviation and
 * consistency. Every value except the ID, including counts, is preformatted text, so none of it
 * can be summed or sorted numerically. PracticeSessionLID ties the session to its lap rows.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class PracticeResultList
{
    public long PracticeSessionLID { get; set; }
    public string DriverName { get; set; }
    public string TransponderDisplay { get; set; }
    public string StartPCDateTime { get; set; }
    public string EndPCDateTime { get; set; }
    public string MinimumLapTimeSeconds { get; set; }
    public string MaximumLapTimeSeconds { get; set; }
    public string SessionLength { get; set; }
    public string FastestLap { get; set; }
    public string AverageLap { get; set; }
    public string NumberOfLaps { get; set; }
    public string Top5Average { get; set; }
    public string Top10Average { get; set; }
    public string Top15Average { get; set; }
    public string StandardDeviation { get; set; }
    public string ConsistencyPercent { get; set; }

    public PracticeResultList()
    {
        PracticeSessionLID = 0;
        DriverName = "";
        TransponderDisplay = "";
        StartPCDateTime = "";
        EndPCDateTime = "";
        MinimumLapTimeSeconds = "";
        MaximumLapTimeSeconds = "";
        SessionLength = "";
        FastestLap = "";
        AverageLap = "";
        NumberOfLaps = "";
        Top5Average = "";
        Top10Average = "";
        Top15Average = "";
        StandardDeviation = "";
        ConsistencyPercent = "";
    }
}
