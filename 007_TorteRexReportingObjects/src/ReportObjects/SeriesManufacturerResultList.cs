/*
 * One manufacturer standing row in a series: position, manufacturer ID, logo, name, total points
 * and tie-breaker, followed by one event's date, class, car, driver, event position and points
 * repeated on each row. Images start as empty arrays rather than null. EventStartDate starts as
 * DateTime.MinValue, so an unset date shows that value instead of a blank.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class SeriesManufacturerResultList
{
    public long Position { get; set; }

    public long ManufacturerID { get; set; }
    public byte[] ManufacturerLogoImage { get; set; }
    public string ManufacturerName { get; set; }
    public decimal TotalPoints { get; set; }

    public string TieBreakerDisplay { get; set; }

    public long EventLID { get; set; }
    public DateTime EventStartDate { get; set; }

    public long RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public long DriverLID { get; set; }
    public string DriverName { get; set; }

    public long EventPosition { get; set; }
    public decimal EventPoints { get; set; }

    public SeriesManufacturerResultList()
    {
        Position = 0;

        ManufacturerID = 0;
        ManufacturerLogoImage = [];
        ManufacturerName = "";
        TotalPoints = 0;

        TieBreakerDisplay = "";

        EventLID = 0;
        EventStartDate = new DateTime();

        RaceClassLID = 0;
        RaceClassColorImage = [];
        RaceClassName = "";

        CarNumber = "";
        CarNumberImage = [];

        DriverLID = 0;
        DriverName = "";

        EventPosition = 0;
        EventPoints = 0;
    }
}
