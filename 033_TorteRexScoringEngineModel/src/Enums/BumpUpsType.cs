/*
 * Long-backed bump-up modes numbered 1 to 13 with no aliases, so an unset value of zero falls
 * outside every named member.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum BumpUpsType : long
    {
        AfterAllMainsComplete = 1,
        AfterFirstMainComplete = 2,
        AllBumpUp = 3,
        AutomaticNoIntersections = 4,
        Count1 = 5,
        HalfField = 6,
        HeatsAndMains = 7,
        LinearPerSeat = 8,
        MainOnly = 9,
        OneBumpUp = 10,
        Same = 11,
        SelectedBumpUpsOnPurpose = 12,
        SingleMain = 13,
    }
}
