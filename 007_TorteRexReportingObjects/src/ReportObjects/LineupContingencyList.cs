/*
 * One lineup row with contingency text. It holds the race ID, order number image and round, the
 * class text, notes, length and scheduled time, then each entrant's position, car number,
 * manufacturer logo, driver name and contingencies string. Race fields repeat on every entrant
 * row, so a report can group rows by RaceLID. Images start null, strings start empty and numbers
 * start at 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LineupContingencyList
{
    public long RaceLID { get; set; }
    public long RaceOrderNumber { get; set; }
    public byte[] RaceNumberImage {get; set;}
    public string RoundDisplay { get; set; }

    public string RaceClassDisplay { get; set; }
    public string ClassNotes { get; set; }
    public string RaceLengthDisplay { get; set; }
    public string RaceDetailedTimeTableTime { get; set; }

    public long Position { get; set; }
    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public byte[] ManufacturerLogoImage {get; set;}

    public string DriverName { get; set; }
    public string Contingencies { get; set; }

    public LineupContingencyList()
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

        ManufacturerLogoImage = null;

        DriverName = "";
        Contingencies = "";
    }
}
