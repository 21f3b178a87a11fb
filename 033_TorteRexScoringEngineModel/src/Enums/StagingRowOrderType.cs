/*
 * Long-backed staging row orders numbered 1 to 13 with no aliases; Default, DefaultAutomatic, None
 * and Normal are all separate values.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum StagingRowOrderType : long
    {
        LeftToRight = 1,
        RightToLeft = 2,
        CarNumber = 3,
        ColumnsFirst = 4,
        Default = 5,
        DefaultAutomatic = 6,
        FinishFSGStartRoster = 7,
        None = 8,
        Normal = 9,
        OrderNumber = 10,
        QualificationAverageLapTime = 11,
        Reversed = 12,
        TopToBottomAndLeftToRightBySeeding = 13,
    }
}
