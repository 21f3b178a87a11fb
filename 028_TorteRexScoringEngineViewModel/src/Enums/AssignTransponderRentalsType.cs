/*
 * Selects how rental transponders are assigned; values start at one, not zero.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum AssignTransponderRentalsType
    {
        ByAnyAvailable = 1,
        ByColorCarNumber = 2
    }
}
