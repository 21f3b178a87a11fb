/*
 * One score sheet race: heat and main numbers, class, laps, and twelve driver name slots held as
 * fixed fields rather than a list. A race with more than twelve drivers cannot fit in one row, and
 * unused slots stay as empty text. Every value besides RaceLID is a string that starts empty.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class ScoreSheetRaceList
{
    public long RaceLID { get; set; }

    public string HeatNumber { get; set; }
    public string MainNumber { get; set; }

    public string RaceClassName { get; set; }

    public string Laps { get; set; }

    public string Driver1Name { get; set; }
    public string Driver2Name { get; set; }
    public string Driver3Name { get; set; }
    public string Driver4Name { get; set; }
    public string Driver5Name { get; set; }
    public string Driver6Name { get; set; }
    public string Driver7Name { get; set; }
    public string Driver8Name { get; set; }
    public string Driver9Name { get; set; }
    public string Driver10Name { get; set; }
    public string Driver11Name { get; set; }
    public string Driver12Name { get; set; }

    public ScoreSheetRaceList()
    {
        RaceLID = 0;

        HeatNumber = "";
        MainNumber = "";

        RaceClassName = "";

        Laps = "";

        Driver1Name = "";
        Driver2Name = "";
        Driver3Name = "";
        Driver4Name = "";
        Driver5Name = "";
        Driver6Name = "";
        Driver7Name = "";
        Driver8Name = "";
        Driver9Name = "";
        Driver10Name = "";
        Driver11Name = "";
        Driver12Name = "";
    }
}
