/*
 * Long-backed choices for how class races are created, numbered one to eight; a zero default
 * matches no member, and none is named None.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum ClassRaceCreationType : long
    {
        RacesPerClass = 1,
        SingleRaceWithCombinedClasses = 2,
        ClassPerRace = 3,
        ClassRaceCreation_SelectedClassesSelectedChampionshipStructure = 4,
        MainSeedingRace = 5,
        OnlyByClass = 6,
        Single = 7,
        Standard = 8,
    }
}
