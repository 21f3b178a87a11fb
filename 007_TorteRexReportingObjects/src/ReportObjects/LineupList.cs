/*
 * One lineup row for each entrant in a race. Race-level fields (ID, order, number image, round,
 * class text, notes, length and scheduled time) repeat on every row. They are followed by the
 * entrant's order, position, grid row and column, car and manufacturer images, driver, class
 * details with color and video frequency images, transponders, and seed position and result.
 * Repeating the race fields on each row lets a report group entrants under their race by RaceLID.
 * Defaults are zeros, empty strings and null images.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LineupList
{
    public long RaceLID { get; set; }
    public long RaceOrderNumber { get; set; }
    public byte[] RaceNumberImage { get; set; }
    public string RoundDisplay { get; set; }

    public string RaceClassDisplay { get; set; }
    public string ClassNotes { get; set; }
    public string RaceLengthDisplay { get; set; }
    public string RaceDetailedTimeTableTime { get; set; }

    public long OrderNumber { get; set; }

    public long Position { get; set; }
    /// <summary>
    /// Grid placement is kept apart from Position, so a grid layout can place a car by row and
    /// column; both start at 0.
    /// </summary>
    public long GridRow { get; set; }
    public long GridColumn { get; set; }

    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public byte[] ManufacturerLogoImage { get; set; }

    public string DriverName { get; set; }

    public long RaceClassLID { get; set; }
    public long EventRaceClassOrderNumber { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }
    public byte[] VideoFrequencyImage { get; set; }
    public string Transponder { get; set; }
    public string GPSTransponder { get; set; }

    public string SeedPosition { get; set; }
    public string SeedResult { get; set; }

    public LineupList()
    {
        RaceLID = 0;
        RaceOrderNumber = 0;
        RaceNumberImage = null;
        RoundDisplay = "";

        RaceClassDisplay = "";
        ClassNotes = "";
        RaceLengthDisplay = "";
        RaceDetailedTimeTableTime = "";

        OrderNumber = 0;

        Position = 0;
        GridRow = 0;
        GridColumn = 0;

        CarNumber = "";
        CarNumberImage = null;

        ManufacturerLogoImage = null;

        DriverName = "";
            
        RaceClassLID = 0;
        EventRaceClassOrderNumber = 0;
        RaceClassColorImage = null;
        RaceClassName = "";
        VideoFrequencyImage = null;
        Transponder = "";
        GPSTransponder = "";

        SeedPosition = "";
        SeedResult = "";
    }
}
