namespace TorteRex.DeviceCenter.LorreFen.Objects.Enums
{
    /// <summary>
    /// Where the LorreFen module writes its results: a local file, the cloud, a custom address, or
    /// only when polled.
    /// </summary>
    public enum LorreFenOutputLocationType
    {
        Local = 0,
        Cloud = 1,
        Custom = 2,
        Poll = 3
    }
}
