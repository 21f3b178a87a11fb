/*
 * Lists adjustment kinds numbered from 0 in declaration order; lowercase add is a second name for
 * Add and shares its value.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum AdjustmentType
    {
        Add,
        AddSubtract,
        Lap,
        LapAdjustment,
        LapTimeStart,
        Override,
        OverridePenalty,
        PenaltyTime,
        Plus,
        RaceEntryPointValueAdjustment,
        RaceEntryPointValueOverride,
        Subtract,
        Time,
        TimeAddSeconds,
        add = Add
    }
}
