/*
 * One leaderboard cell: a driver's entry in a class, found by registration ID and position, with
 * car and manufacturer images and the result of one round, placed by RoundTypeOrderNumber.
 * IsBestRound flags a best round. The overall result and tie-breaker text repeat on each row.
 * Defaults are zeros, empty strings, null images and false.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class LeaderboardRaceResultList
{
    public long RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public long EventRegistrationLID { get; set; }
    public long Position { get; set; }
    public string DriverName { get; set; }

    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public byte[] ManufacturerLogoImage { get; set; }

    public long RoundTypeOrderNumber { get; set; }
    public string RoundResult { get; set; }
    public bool IsBestRound { get; set; }

    public string OverallResult { get; set; }
    public string TieBreakerDisplay { get; set; }

    public LeaderboardRaceResultList()
    {
        RaceClassLID = 0;
        RaceClassColorImage = null;
        RaceClassName = "";
        EventRegistrationLID = 0;
        Position = 0;
        DriverName = "";
        CarNumber = "";
        CarNumberImage = null;
        ManufacturerLogoImage = null;
        RoundTypeOrderNumber = 0;
        RoundResult = "";
        IsBestRound = false;
        OverallResult = "";
        TieBreakerDisplay = "";
    }
}
