/*
 * Backed by long. RaceView and PitTimingView share the values 1 and 2 with PracticeRace and
 * PitTiming.
 */
namespace TorteRex.RaceVision.Model.Enums
{
    public enum RaceVisionMode : long
    {
        PracticeRace = 1,
        PitTiming = 2,
        RaceView = PracticeRace,
        PitTimingView = PitTiming
    }
}
