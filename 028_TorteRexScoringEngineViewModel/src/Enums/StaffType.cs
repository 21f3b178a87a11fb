/*
 * None is 3, so an unset value of 0 is not None.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
  public enum StaffType
  {
    Marshall = 1,
    Spotter  = 2,
    None = 3,
  }
}
