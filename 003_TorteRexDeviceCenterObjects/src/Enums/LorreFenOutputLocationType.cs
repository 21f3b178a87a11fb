namespace TorteRex.DeviceCenter.LorreFen.Objects.Enums
{
    /// <summary>
    /// Where the LorreFen module writes its JSON: a local file, the cloud, a custom target, or
    /// nowhere until polled.
    /// </summary>
    public enum LorreFenOutputLocationType
    {
        Local = 0,
        Cloud = 1,
        Custom = 2,
        Poll = 3,
    }
}
