/*
 * Sections of the driver view, numbered zero to five, with Classes as the zero default.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum DriverViewNavigationOptionType
    {
        Classes = 0,
        Profile = 1,
        Membership = 2,
        PracticeHistory = 3,
        RaceHistory = 4,
        RaceAdjustments = 5
    }
}
