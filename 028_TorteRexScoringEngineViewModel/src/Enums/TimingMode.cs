/*
 * OpenPractice is 0, so an unset TimingMode reads as OpenPractice.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum TimingMode
  {
    OpenPractice = 0,
    Racing       = 1,
  }
}
