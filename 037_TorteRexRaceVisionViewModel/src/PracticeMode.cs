/*
 * Lists two practice modes: RoundMode is 0 and the default, SwitchMode is 1.
 */
namespace TorteRex.RaceVision.ViewModel;

public enum PracticeMode
{
    RoundMode = 0,
    SwitchMode = 1,
}
