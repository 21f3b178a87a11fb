/*
 * One top-times row: position, driver, car, class and round, then a result with laps and time keys
 * and eight lap measures. Each measure pairs display text with a decimal Sort field. Together they
 * match the first nine values of TopRaceEntryTimesSortType: fastest, second and third fastest lap,
 * top two and three consecutive, laps and time, hole shot, average lap and top five average.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class TopTimesList
{
    public long Position { get; set; }

    public long? DriverLID { get; set; }
    public string DriverName { get; set; }
    public string CarNumber { get; set; }

    public byte[] CarNumberImage { get; set; }

    public long? RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string RoundDisplay { get; set; }

    /// <summary>
    /// A bool sort key. In ascending order false comes before true, so rows with this flag false
    /// rank ahead of rows with it true.
    /// </summary>
    public bool SortIsDisqualified { get; set; }

    public string Result { get; set; }
    /// <summary>
    /// Laps and time are separate keys, so a sort can be laps descending and then time ascending.
    /// That order puts 12 laps in 300.5 seconds ahead of 11 laps in 290.0 seconds.
    /// </summary>
    public long SortLaps { get; set; }
    public decimal SortTime { get; set; }

    public string HoleShot { get; set; }
    public decimal SortHoleShot { get; set; }

    public string FastestLap { get; set; }
    public decimal SortFastestLap { get; set; }

    public string SecondFastestLap { get; set; }
    public decimal SortSecondFastestLap { get; set; }

    public string ThirdFastestLap { get; set; }
    public decimal SortThirdFastestLap { get; set; }

    public string Top2Consecutive { get; set; }
    public decimal SortTop2Consecutive { get; set; }

    public string Top3Consecutive { get; set; }
    public decimal SortTop3Consecutive { get; set; }

    public string AverageLap { get; set; }
    public decimal SortAverageLap { get; set; }

    public string Top5Average { get; set; }
    public decimal SortTop5Average { get; set; }

    public TopTimesList()
    {
        Position = 0;

        DriverLID = 0;
        DriverName = "";
        CarNumber = "";

        CarNumberImage = null;

        RaceClassLID = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        RoundDisplay = "";

        SortIsDisqualified = false;
        Result = "";
        SortLaps = 0;
        SortTime = 0;

        HoleShot = "";
        SortHoleShot = 0;

        FastestLap = "";
        SortFastestLap = 0;

        SecondFastestLap = "";
        SortSecondFastestLap = 0;

        ThirdFastestLap = "";
        SortThirdFastestLap = 0;

        Top2Consecutive = "";
        SortTop2Consecutive = 0;

        Top3Consecutive = "";
        SortTop3Consecutive = 0;

        AverageLap = "";
        SortAverageLap = 0;

        Top5Average = "";
        SortTop5Average = 0;
    }
}
