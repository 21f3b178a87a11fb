/*
 * Start modes numbered 1 to 5; Standard is another name for Sportsman and shares its value 1.
 */
namespace TorteRex.Decoder.Objects.Enums
{
    public enum CalraTiaStartMode
    {
        Sportsman = 1,
        Pro = 2,
        GoOnGreen = 3,
        Standard = Sportsman,
        PreStageStage = 4,
        TreeBeamFiber = 5
    }
}
