/*
 * Sport codes 0 to 9, with underscore-spelled aliases and Invalid as -1. Because CarRacing is 0,
 * an unset field reads as CarRacing, not Invalid.
 */
namespace TorteRex.Decoder.Objects.Enums
{
    public enum X2Sport
    {
        CarRacing = 0,
        BikeRacing = 1,
        CompetitionKarting = 2,
        RentalKarting = 3,
        Motocross = 4,
        StockCarRacing = 5,
        IceSkating = 6,
        InlineSkating = 7,
        Cycling = 8,
        Running = 9,
        Car_Racing = CarRacing,
        Bike_Racing = BikeRacing,
        Competition_Karting = CompetitionKarting,
        Rental_Karting = RentalKarting,
        Stock_Car_Racing = StockCarRacing,
        Ice_Skating = IceSkating,
        Inline_Skating = InlineSkating,
        Invalid = -1
    }
}
