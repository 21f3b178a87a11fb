/*
 * Lists client application kinds numbered implicitly from Unknown at 0 to TimingDataView at 8;
 * ScoreBoard and TorteRexScoringEngine are aliases equal to 5 and 4.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum ApplicationType
    {
        Unknown,
        RaceBoard,
        RaceStation,
        RaceVision,
        ScoringEngine,
        Scoreboard,
        StreamDeck,
        Browser,
        TimingDataView,
        ScoreBoard = Scoreboard,
        TorteRexScoringEngine = ScoringEngine
    }
}
