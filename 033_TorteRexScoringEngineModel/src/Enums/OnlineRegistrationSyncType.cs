namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum OnlineRegistrationSyncType : long
    {
        PreRegistration = 1,
        Registration = 2,
    }
}
