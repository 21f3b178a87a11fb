namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Sort keys for the race entry flyout, zero to five, with Position as the default.
    /// </summary>
    public enum RaceEntryFlyoutSortingType
    {
        Position = 0,
        PositonOverall = 1,
        PositionInClass = 2,
        DriverName = 3,
        CarNumber = 4,
        PermanentNumber = 5
    }
}
