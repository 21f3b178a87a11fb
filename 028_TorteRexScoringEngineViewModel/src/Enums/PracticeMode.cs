/*
 * Practice running modes, zero to three, with RoundMode as the default.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum PracticeMode
    {
        RoundMode = 0,
        SwitchMode = 1,
        Controlled = 2,
        SessionMode = 3,
    }
}
