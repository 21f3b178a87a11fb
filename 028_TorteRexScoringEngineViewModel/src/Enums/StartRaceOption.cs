/*
 * StartRace is 0, so a default-initialised option means StartRace, not TestStartTone.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum StartRaceOption
  {
    StartRace     = 0,
    TestStartTone = 1,
  }
}
