namespace TorteRex.DeviceCenter.LorreFen.Objects.Enums
{
    /// <summary>
    /// Where the LorreFen module writes its JSON: a local file, the cloud, a custom location, or
    /// kept for polling.
    /// </summary>
    public enum LorreFenOutputLocationType
    {
        Local,
        Cloud,
        Custom,
        Poll
    }
}
