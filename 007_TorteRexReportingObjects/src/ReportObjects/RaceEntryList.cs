/*
 * One entrant in a race, found by RaceLID: car number and frequency images, driver name,
 * transponder text, and seed position and result. Images start null and strings start empty.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceEntryList
{
    public long RaceLID { get; set; }

    public byte[] CarNumberImage { get; set; }

    public string DriverName { get; set; }

    public byte[] FrequencyNumberImage { get; set; }

    public string Transponder { get; set; }

    public string SeedPosition { get; set; }
    public string SeedResult { get; set; }

    public RaceEntryList()
    {
        RaceLID = 0;
        CarNumberImage = null;
        DriverName = "";
        FrequencyNumberImage = null;
        Transponder = "";

        SeedPosition = "";
        SeedResult = "";
    }
}
