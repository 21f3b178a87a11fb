namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Schedule view shows races, the zero default, or the bracket.
    /// </summary>
    public enum ScheduleRaceViewFilterType
    {
        Races = 0,
        Bracket = 1
    }
}
