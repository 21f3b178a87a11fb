namespace TorteRex.DeviceCenter.Objects.Enums
{
    /// <summary>
    /// Unknown is 0 and is the default.
    /// </summary>
    public enum SoftwareEdition
    {
        Unknown = 0,
        RC = 1,
        FPV = 2,
        MX = 3,
        KART = 4,
        MS = 5,
        SCALEDRAG = 6,
        DRAG = 7,
        Alpha = 8,
        DragQuick = 9,
        DragTime = 10,
        RaceStarter = 11,
        SoloPlus = 12,
        SoloTime = 13,
        TorteRex = 14,
    }
}
