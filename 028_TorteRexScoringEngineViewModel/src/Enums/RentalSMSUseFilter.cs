namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Rental list filter by in-use state; All is one, and zero matches nothing.
    /// </summary>
    public enum RentalSMSUseFilter
    {
        All = 1,
        InUse = 2,
        NotInUse = 3
    }
}
