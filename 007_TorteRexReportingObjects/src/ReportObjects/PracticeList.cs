namespace TorteRex.Reporting.Objects.ReportObjects;

/// <summary>
/// One practice ranking row: position, transponder, driver and class, and five lap measures. Each
/// measure has display text and a decimal Sort twin, so rows can be ordered by number while the
/// formatted text is printed.
/// </summary>
public class PracticeList
{
    public long Position { get; set; }

    public string Transponder { get; set; }

    public long? DriverLID { get; set; }
    public string DriverName { get; set; }

    public long? RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string FastestLap { get; set; }
    public decimal SortFastestLap { get; set; }

    public string Top2Consecutive { get; set; }
    public decimal SortTop2Consecutive { get; set; }

    public string Top3Consecutive { get; set; }
    public decimal SortTop3Consecutive { get; set; }

    public string Top5Average { get; set; }
    public decimal SortTop5Average { get; set; }

    public string AverageLap { get; set; }
    public decimal SortAverageLap { get; set; }
    /// <summary>
    /// The nullable IDs and every sort key default to 0, so an unfilled row sorts as a 0 time and
    /// comes first in ascending order.
    /// </summary>
    public PracticeList()
    {
        Position = 0;

        Transponder = "";

        DriverLID = 0;
        DriverName = "";

        RaceClassLID = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        FastestLap = "";
        SortFastestLap = 0;

        Top2Consecutive = "";
        SortTop2Consecutive = 0;

        Top3Consecutive = "";
        SortTop3Consecutive = 0;

        Top5Average = "";
        SortTop5Average = 0;

        AverageLap = "";
        SortAverageLap = 0;
    }
}
