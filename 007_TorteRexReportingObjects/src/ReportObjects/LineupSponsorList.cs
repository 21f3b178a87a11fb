/*
 * One sponsor-lineup row for each entrant. The race-level fields repeat on every row, followed by
 * the entrant's position, car number text and image, driver, hometown, manufacturer name and logo,
 * and sponsors text.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LineupSponsorList
{
    public long RaceLID { get; set; }
    public long RaceOrderNumber { get; set; }
    public byte[] RaceNumberImage { get; set; }
    public string RoundDisplay { get; set; }

    public string RaceClassDisplay { get; set; }
    public string ClassNotes { get; set; }
    public string RaceLengthDisplay { get; set; }
    public string RaceDetailedTimeTableTime { get; set; }

    public long Position { get; set; }
    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }
    /// <summary>
    /// These are long sort keys beside the text CarNumber. Ordering by a long puts 9 before 10,
    /// whereas ordering the text puts "10" before "9".
    /// </summary>
    public long SortCarNumber { get; set; }
    public long SortPermanentNumber { get; set; }
    public byte[] ManufacturerLogoImage { get; set; }
    public string DriverName { get; set; }
    public string Hometown { get; set; }
    public string Manufacturer { get; set; }
    public string Sponsors {  get; set; }

    public LineupSponsorList()
    {
        RaceLID = 0;
        RaceOrderNumber = 0;
        RaceNumberImage = null;
        RoundDisplay = "";

        RaceClassDisplay = "";
        ClassNotes = "";
        RaceLengthDisplay = "";
        RaceDetailedTimeTableTime = "";

        Position = 0;
        CarNumber = "";
        CarNumberImage = null;
        SortCarNumber = 0;
        SortPermanentNumber = 0;
        ManufacturerLogoImage = null;
        DriverName = "";
        Hometown = "";
        Manufacturer = "";
        Sponsors = "";
    }
}
