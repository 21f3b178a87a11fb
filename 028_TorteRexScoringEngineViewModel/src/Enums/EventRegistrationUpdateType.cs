/*
 * Scope of an event registration update; zero, the default, is DriverAndEvent.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum EventRegistrationUpdateType
    {
        DriverAndEvent = 0,
        EventOnly = 1,
        Connected = 2
    }
}
