/*
 * Three filter choices numbered from 1; a default 0 matches none.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum SeriesResultFilterType
  {
    Active  = 1,
    Removed = 2,
    RACE_CLASS = 3,
  }
}
