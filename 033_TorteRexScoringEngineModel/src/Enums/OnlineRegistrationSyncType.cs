/*
 * Long-backed online registration sync options numbered 1 to 8 with no aliases, so the default
 * zero matches none.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum OnlineRegistrationSyncType : long
    {
        PreRegistration = 1,
        Registration = 2,
        OnlineRegistrationSyncAll = 3,
        OnlineRegistrationSyncCheckin = 4,
        RegistrationEngine = 5,
        ScoringEngine = 6,
        SyncWithOnlineRegistration = 7,
        UpdatedOnly = 8,
    }
}
