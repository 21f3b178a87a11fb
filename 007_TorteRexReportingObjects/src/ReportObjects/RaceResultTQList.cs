/*
 * One top-qualifier row in a race. Position is held as text rather than a number, beside the
 * driver and result text.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceResultTQList
{
    public long RaceLID { get; set; }

    public long? DriverRaceClassLID { get; set; }

    public string Position { get; set; }

    public string DriverName { get; set; }

    public string Result { get; set; }

    public RaceResultTQList()
    {
        RaceLID = 0;
        DriverRaceClassLID = 0;
        Position = "";
        DriverName = "";
        Result = "";
    }
}
