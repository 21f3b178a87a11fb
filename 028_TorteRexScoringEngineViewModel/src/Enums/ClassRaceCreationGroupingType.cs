/*
 * Long-backed grouping choices for class race creation, numbered one to seven; None is seven, so a
 * zero default matches no member.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum ClassRaceCreationGroupingType : long
    {
        GroupByEventClassOrder = 1,
        MixingTogether = 2,
        BySingleClass = 3,
        ClassByGroup = 4,
        ClassRaceCreationGroupingType_SelectedClassesSelectedChampionshipStructure = 5,
        Mains = 6,
        None = 7,
    }
}
