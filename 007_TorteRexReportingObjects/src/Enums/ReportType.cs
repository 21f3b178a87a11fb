/*
 * Report kinds: Lineup is 0 and so the default, and RaceResult is 1.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum ReportType
    {
        Lineup,
        RaceResult
    }
}
