namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// A long-backed choice between separate races per class and one combined race.
    /// </summary>
    public enum ClassRaceCreationType : long
    {
        RacesPerClass = 1,
        SingleRaceWithCombinedClasses = 2
    }
}
