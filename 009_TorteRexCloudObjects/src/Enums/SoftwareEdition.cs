namespace TorteRex.Cloud.Objects.Enums
{
    /// <summary>
    /// Backed by long with explicit values starting at 1, so a zero value matches no edition.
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
        TorteRexSE = 8,
        BASIC = 9,
        STANDARD = 10,
        PREMIUM = 11,
        ORGANIZATION = 12,
        ORGANIZATIONPLUS = 13,
        WORKSTATION = 14,
        TRIAL = 15,
    }
}
