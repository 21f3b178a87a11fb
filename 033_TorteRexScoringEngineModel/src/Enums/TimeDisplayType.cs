/*
 * Int-backed time formats 1, 2 and 5, with two alias names.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TimeDisplayType
    {
        AMPM = 1,
        Military = 2,
        Alternate24Hour = Military,
        Default12HourAmPm = AMPM,
        Millisecond = 5,
    }
}
