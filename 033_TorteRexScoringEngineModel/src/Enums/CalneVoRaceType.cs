/*
 * Long-backed CalneVo race types where StandardRace is an alias of Standard and no member takes 9.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum CalneVoRaceType : long
    {
        Standard = 1,
        GlobalQualifier = 2,
        CalneVo = 3,
        Championship = 4,
        Circuit = 5,
        Lap = 6,
        RaceClass = 7,
        RegionalQualifier = 8,
        StandardRace = Standard,
        Time = 10,
    }
}
