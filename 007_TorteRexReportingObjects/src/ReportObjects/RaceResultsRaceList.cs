/*
 * One race header in a results report. It holds the round, race number image, race and
 * driver-class IDs, a flag for showing results, multi-main and double-main flags with the main
 * letter, class text, top-qualifier sorting and tie-breaker rule text, and notes.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceResultsRaceList
{
    public string RoundDisplay { get; set; }
    /// <summary>
    /// Unlike the byte-array RaceNumberImage on lineup rows, this one is a string and starts empty.
    /// </summary>
    public string RaceNumberImage { get; set; }
    public long RaceLID { get; set; }
    public long? DriverRaceClassLID { get; set; }
    public bool IsShowingRaceResults { get; set; }

    public bool IsMultiMain { get; set; }
    public bool IsDoubleMain { get; set; }
    public string MainLetter { get; set; }

    public string RaceClassDisplay { get; set; }

    public string TopQualifiersSortingText { get; set; }
    public string FinishTieBreakerRule { get; set; }

    public string Notes { get; set; }

    public RaceResultsRaceList()
    {
        RoundDisplay = "";
        RaceNumberImage = "";
        RaceLID = 0;
        DriverRaceClassLID = 0;
        IsShowingRaceResults = false;

        IsMultiMain = false;
        IsDoubleMain = false;
        MainLetter = "";

        RaceClassDisplay = "";

        TopQualifiersSortingText = "";
        FinishTieBreakerRule = "";

        Notes = "";
    }
}
