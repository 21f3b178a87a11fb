/*
 * Lists the live content views; Unconfigured is an alias of OpeningSplash, value 0.
 */
namespace TorteRex.RaceVision.ViewModel;

public enum LiveContentViewChangeType
{
    OpeningSplash = 0,
    Practice = 1,
    Race = 2,
    PitTiming = 3,
    Unconfigured = OpeningSplash,
}
