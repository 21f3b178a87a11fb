namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum RaceInformationAnnouncementType : long
    {
        RaceNumberClassNameHeatNumber = 1,
        RaceNumber = 2,
        Marshals = 3,
        RaceNumberAndDivisionName = 4,
        RaceNumberOnly = 5,
        RaceOrderNumberOnly = 6,
        RaceOrderNumber_RaceNameGenerated = 7,
    }
}
