/*
 * Practice filters by membership validity, one to three; zero matches nothing.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum PracticeMembershipFilterType
    {
        Anyone = 1,
        OnlyValid = 2,
        None = 3,
    }
}
