/*
 * Numbers the software editions 1 to 25 on a long base type, so no member uses 0.
 */
namespace TorteRex.Cloud.Objects.Enums
{
    /// <summary>
    /// A default-initialised SoftwareEdition reads as 0, which matches no named member and needs
    /// checking.
    /// </summary>
    public enum SoftwareEdition : long
    {
        RC = 1,
        FPV = 2,
        MX = 3,
        KART = 4,
        MS = 5,
        SCALEDRAG = 6,
        DRAG = 7,
        DRONE = 8,
        FIM = 9,
        MOTO = 10,
        FPVMX = 11,
        XKARTSPEED = 12,
        RCMS = 13,
        Applied = 14,
        MSPOINTTR = 15,
        MSPOINTTRLAMBDA = 16,
        MOTORSPORT = 17,
        TorteRexSE = 18,
        BASIC = 19,
        STANDARD = 20,
        PREMIUM = 21,
        ORGANIZATION = 22,
        ORGANIZATIONPLUS = 23,
        WORKSTATION = 24,
        TRIAL = 25,
    }
}
