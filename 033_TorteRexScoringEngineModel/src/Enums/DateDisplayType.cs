/*
 * Long-backed date display formats numbered 1 to 3, and zero names none of them.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum DateDisplayType : long
    {
        MonthDayYear = 1,
        DayMonthYear = 2,
        DateOnly = 3,
    }
}
