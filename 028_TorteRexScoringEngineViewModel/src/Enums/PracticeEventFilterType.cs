/*
 * Practice filters by event registration state, numbered one to four.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum PracticeEventFilterType
    {
        Anyone = 1,
        OnlyRegistered = 2,
        OnlyRegisteredPaid = 3,
        ShowInPractice = 4,
    }
}
