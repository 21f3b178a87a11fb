/*
 * One driver-by-round row for a points standings report. It holds the driver, overall position
 * text, the class round with its event order, the round number, and that round's points with
 * completion and dropped flags. Overall score, finishing position, and best laps and times per
 * class, overall and over the best three positions repeat on each row. Defaults are zeros, empty
 * strings and false flags.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class ReedyResultList
{
    public long DriverLID { get; set; }

    public string Position { get; set; }
    public string DriverName { get; set; }

    public long RoundRaceClassLID { get; set; }
    public long RoundRaceClassEventOrderNumber { get; set; }
    public string RoundRaceClassName { get; set; }

    public long RoundTypeOrderNumber { get; set; }

    public bool RoundTypeOrderNumberPointsIsComplete { get; set; }

    /// <summary>
    /// Points are decimal, so fractional points are kept. The dropped flag starts false until a
    /// caller marks the round.
    /// </summary>
    public decimal RoundTypeOrderNumberPoints { get; set; }
    public bool RoundTypeOrderNumberPointsIsDropped { get; set; }

    public string RoundRaceClassDrops { get; set; }

    public decimal OverallScore { get; set; }

    /// <summary>
    /// Finishing position is held as ordinal text such as "3rd" beside its number 3, plus a total.
    /// </summary>
    public string FinishingPositionOrdinal { get; set; }
    public long FinishingPosition { get; set; }
    public long FinishingPositionTotal { get; set; }

    /// <summary>
    /// Best laps are held as long counts, while best times are held as text.
    /// </summary>
    public long RoundRaceClassBestLaps { get; set; }
    public string RoundRaceClassBestTime { get; set; }

    public long TotalBestLaps { get; set; }
    public string TotalBestTime { get; set; }

    public long TotalBest3PositionsLaps { get; set; }
    public string TotalBest3PositionsTime { get; set; }
        
    public ReedyResultList()
    {
        DriverLID = 0;

        Position = "";
        DriverName = "";
        
        RoundRaceClassLID = 0;
        RoundRaceClassEventOrderNumber = 0;
        RoundRaceClassName = "";

        RoundTypeOrderNumber = 0;

        RoundTypeOrderNumberPointsIsComplete = false;

        RoundTypeOrderNumberPoints = 0;
        RoundTypeOrderNumberPointsIsDropped = false;

        RoundRaceClassDrops = "";

        OverallScore = 0;
            
        FinishingPositionOrdinal = "";
        FinishingPosition = 0;
        FinishingPositionTotal = 0;

        RoundRaceClassBestLaps = 0;
        RoundRaceClassBestTime = "";

        TotalBestLaps = 0;
        TotalBestTime = "";

        TotalBest3PositionsLaps = 0;
        TotalBest3PositionsTime = "";
        }
}
