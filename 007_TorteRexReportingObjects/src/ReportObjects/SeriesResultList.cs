/*
 * One series standing row for a driver in a class, detailed down to one event and one round. It
 * holds a valid-finish flag, position, class, car, driver, manufacturer logo, totals with and
 * without drops and an adjustment, events registered and finished, and counts of top qualifiers
 * and first to third places, then event and round fields. Driver totals repeat on each event and
 * round row, so a report can group by DriverLID with round detail beneath. Images start as empty
 * arrays and EventStartDate as DateTime.MinValue.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class SeriesResultList
{
    public bool IsValidFinish { get; set; }
    public long Position { get; set; }

    public long RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public long DriverLID { get; set; }
    public string DriverName { get; set; }

    public byte[] ManufacturerLogoImage { get; set; }

    public decimal TotalPoints { get; set; }

    public string TieBreakerDisplay { get; set; }

    /// <summary>
    /// This class does not derive any of TotalPoints, TotalPointsWithoutDrops or
    /// TotalPointsAdjustment from the others, so callers keep them consistent.
    /// </summary>
    public decimal TotalPointsWithoutDrops { get; set; }

    public decimal TotalPointsAdjustment { get; set; }

    public long EventsRegisteredCount { get; set; }
    public long EventsFinishedCount { get; set; }

    public long TotalTQs { get; set; }
    public long TotalFirstPlaceWins { get; set; }
    public long TotalSecondPlaceWins { get; set; }
    public long TotalThirdPlaceWins { get; set; }

    public long EventLID { get; set; }
    public string EventName { get; set; }
    public DateTime EventStartDate { get; set; }
    /// <summary>
    /// EventPosition is text while Position is a long, so an event place can hold a non-numeric
    /// label.
    /// </summary>
    public string EventPosition { get; set; }
    public decimal EventPoints { get; set; }

    public long RoundLID { get; set; }
    public string RoundDisplay { get; set; }
    public decimal RoundPoints { get; set; }
    public bool IsTopQualifier { get; set; }
    public bool IsDropped { get; set; }

    public SeriesResultList()
    {
        IsValidFinish = false;
        Position = 0;

        RaceClassLID = 0;
        RaceClassColorImage = [];
        RaceClassName = "";

        CarNumber = "";
        CarNumberImage = [];

        DriverLID = 0;
        DriverName = "";

        ManufacturerLogoImage = [];

        TotalPoints = 0;

        TieBreakerDisplay = "";

        TotalPointsWithoutDrops = 0;

        TotalPointsAdjustment = 0;

        EventsRegisteredCount = 0;
        EventsFinishedCount = 0;

        TotalTQs = 0;
        TotalFirstPlaceWins = 0;
        TotalSecondPlaceWins = 0;
        TotalThirdPlaceWins = 0;

        EventLID = 0;
        EventName = "";
        EventStartDate = new DateTime();
        EventPosition = "";
        EventPoints = 0;

        RoundLID = 0;
        RoundDisplay = "";
        RoundPoints = 0;
        IsTopQualifier = false;
        IsDropped = false;
    }
}
