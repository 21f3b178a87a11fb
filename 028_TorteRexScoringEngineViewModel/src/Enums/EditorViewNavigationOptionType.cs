/*
 * Picks the practice or race editor; zero, the default, is PracticeEditor.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum EditorViewNavigationOptionType
    {
        PracticeEditor = 0,
        RaceEditor = 1
    }
}
