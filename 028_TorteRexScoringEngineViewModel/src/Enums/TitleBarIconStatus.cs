/*
 * Four title bar icon states, with Off as the default 0.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum TitleBarIconStatus
  {
    Off = 0,
    On = 1,
    Warning = 2,
    Error = 3
  }
}
