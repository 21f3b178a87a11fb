namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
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
    }
}
