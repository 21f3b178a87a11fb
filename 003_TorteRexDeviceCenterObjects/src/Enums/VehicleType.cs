/*
 * Numbers vehicle kinds explicitly from 1 to 13 with 11 unused; Motorcycle is an alias of Bike at
 * 4.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum VehicleType
    {
        Car = 1,
        Drone = 2,
        Kart = 3,
        Bike = 4,
        Boat = 5,
        Quad = 6,
        Wing = 7,
        FPV = 8,
        MS = 9,
        MS_P2P = 10,
        RC = 12,
        RC_P2P = 13,
        Motorcycle = Bike,
    }
}
