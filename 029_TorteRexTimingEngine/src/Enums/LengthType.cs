/*
 * Lists race length kinds, numbered from 0 in declaration order; TIMED is a second name carrying
 * Timed's value, 1.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum LengthType
    {
        Laps,
        Timed,
        Clock,
        DoNotUse,
        ElapsedTime,
        FastestLap,
        Final,
        FixedLap,
        FixedTime,
        NoLength,
        None,
        QualifyingTime,
        Seconds,
        Time,
        TimeOfDay,
        TimeRemaining,
        Unlimited,
        Unspecified,
        TIMED = Timed
    }
}
