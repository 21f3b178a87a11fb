/*
 * One staging row for each entrant, the same field for field as LineupList. Race-level fields
 * repeat on each row, followed by order, position, grid row and column, car and manufacturer
 * images, driver, class details, video frequency image, transponders and seed data. Because the
 * two classes are separate, a field added to one is not present in the other unless it is added
 * there as well.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class StagingList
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
    /// Grid row and column start at 0, like Position, so a layout that places cars by row and
    /// column puts every car at 0,0 until these are set.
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

    public StagingList()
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
