/*
 * Int-backed practice screen modes 1 to 3, and zero names none.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum PracticeDisplayMode
    {
        Cards = 1,
        Grid = 2,
        DragRace = 3
    }
}
