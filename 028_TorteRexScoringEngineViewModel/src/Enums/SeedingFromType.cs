/*
 * Two seeding sources numbered from 1, so a default 0 names neither.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum SeedingFromType
  {
    PriorResults = 1,
    ImportFile   = 2,
  }
}
