/*
 * Long-backed transponder rental distribution modes numbered 1 to 15. RacePerEvent aliases
 * PerEvent (2) and RacePerRaceClass aliases PerRace (1), so 10 and 11 have no member.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TransponderRentalDistributionType : long
    {
        PerRace = 1,
        PerEvent = 2,
        AutomaticallyAssignTransponderRentalsByRound = 3,
        CheckIn = 4,
        EntireEvent = 5,
        InventoryFixedToDriver = 6,
        IsTransponderRentalDistributionTypeMustBeUsed = 7,
        PreRegistration = 8,
        PullRentals = 9,
        RacePerEvent = PerEvent,
        RacePerRaceClass = PerRace,
        RandomPerDriver = 12,
        Rentals = 13,
        RoundByRound = 14,
        Transponders = 15,
    }
}
