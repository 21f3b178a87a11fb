/*
 * Values are explicit and not in declaration order: Seeding is 7 and Main is 3, for example, and
 * no member uses 4.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum RoundType
    {
        Practice = 1,
        Seeding = 7,
        Qualifying = 2,
        SuperPole = 5,
        LastChanceQualifier = 6,
        Main = 3,
        Final = 8,
        Qualifier = 9,
        Round16 = 10,
        Round8 = 11,
        Semifinal = 12,
    }
}
