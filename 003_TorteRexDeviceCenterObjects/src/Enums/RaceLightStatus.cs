namespace TorteRex.DeviceCenter.Objects.Enums
{
    /// <summary>
    /// Status sent to the race light module (SET_STATUS=n). Off is 0, which the module sends
    /// without its delay.
    /// </summary>
    public enum RaceLightStatus
    {
        Off = 0,
        Green = 1
    }
}
