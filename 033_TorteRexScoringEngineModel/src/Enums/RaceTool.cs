/*
 * Long-backed race tools with explicit values 1 to 10 listed out of numeric order, plus
 * RaceAdjustment as an alias of 8.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceTool : long
    {
        None = 1,
        RaceBrowser = 2,
        RaceLaps = 3,
        RaceAdjustments = 8,
        RaceLineup = 6,
        RaceTimeline = 7,
        EstimatedPosition = 4,
        Analysis = 5,
        Announcements = 9,
        Overview = 10,
        RaceAdjustment = RaceAdjustments,
    }
}
