/*
 * One finisher row in a race result: race and driver-class IDs, a class settings order, position,
 * driver, car number text and image, manufacturer logo, result, fastest and average lap, and four
 * generic statistic columns. The four ColumnNStatistic strings have no fixed meaning in this
 * class. Defaults are zeros, empty strings and null images.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceResultList
{
    public long RaceLID { get; set; }
    public long DriverRaceClassLID { get; set; }   
    public long EventRaceClassSettingsOrderNumber { get; set; }

    public long Position { get; set; }   
    public string DriverName { get; set; }   
    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }   
    public byte[] ManufacturerLogoImage { get; set; }   
    public string Result { get; set; }

    public string FastestLap { get; set; }
    public string AverageLap { get; set; }

    public string Column1Statistic { get; set; }
    public string Column2Statistic { get; set; }
    public string Column3Statistic { get; set; }
    public string Column4Statistic { get; set; }

    public RaceResultList()
    {
        RaceLID = 0;
        DriverRaceClassLID = 0;
        EventRaceClassSettingsOrderNumber = 0;

        Position = 0;
        DriverName = "";
        CarNumber = "";
        CarNumberImage = null;
        ManufacturerLogoImage = null;
        Result = "";

        FastestLap = "";
        AverageLap = "";

        Column1Statistic = "";
        Column2Statistic = "";
        Column3Statistic = "";
        Column4Statistic = "";
    }
}
