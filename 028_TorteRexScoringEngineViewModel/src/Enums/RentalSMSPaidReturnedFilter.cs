namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Rental list filter by paid or returned state; All is one.
    /// </summary>
    public enum RentalSMSPaidReturnedFilter
    {
        All = 1,
        NotPaid = 2,
        NotReturned = 3
    }
}
