namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum PracticeDriverAnnouncedEachLapType : long
    {
        PhoneticNameOrUnknown = 1,
        PhoneticNameOrTransponderVideoFrequency = 2,
        TransponderVideoFrequency = 3,
        CarNumber = 4
    }
}
