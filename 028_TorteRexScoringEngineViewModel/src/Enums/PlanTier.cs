namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Plan tiers from Expired at zero up to Broadcast at four.
    /// </summary>
    public enum PlanTier
    {
        Expired = 0,
        Basic = 1,
        Standard = 2,
        Premium = 3,
        Broadcast = 4
    }
}
