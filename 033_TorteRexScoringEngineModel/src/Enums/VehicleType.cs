namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Drone, Quad and Wing are separate values, so code checking one does not match the others.
    /// </summary>
    public enum VehicleType
    {
        Car = 1,
        Drone = 2,
        Kart = 3,
        Bike = 4,
        Boat = 5,

        // square or many propellors or flapping wings
        Quad = 6,

        // 1 prop, 2 verticle stabilizers, 2 wings at each front and back, and maybe different engines for this or that
        // 1 for front, one for back, etc
        Wing = 7,
        FPV = 8,
        FormulaCar = 9,
        MS = 10,
        MS_P2P = 11,
        Motorcycle = 12,
        RC = 13,
        RC_P2P = 14,
    }
}
