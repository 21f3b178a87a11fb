/*
 * Numbers editions explicitly from 0 to 20, with aliases sharing values; Drag equals SCALEDRAG at
 * 6, not DRAG at 7, so Enum.Parse of "Drag" yields 6.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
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
        Motocross = MX,
        Kart = KART,
        MultiSport = MS,
        Drag = SCALEDRAG,
        Start = 8,
        Basic = 9,
        Standard = 10,
        Pro = 11,
        Cloud = 12,
        Elimination = 13,
        Alpha = 14,
        DragQuick = 15,
        DragTime = 16,
        RaceStarter = 17,
        SoloPlus = 18,
        SoloTime = 19,
        TorteRex = 20,
    }
}
