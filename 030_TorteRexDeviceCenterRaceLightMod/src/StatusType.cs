namespace TorteRex.DeviceCenter.RaceLight.Module
{
    /// <summary>
    /// Status the race light commands send (SET_STATUS=n). Off is 0, which is sent without the
    /// module's delay; Start matches RaceLightStatus.Green.
    /// </summary>
    public enum StatusType
    {
        Off = 0,
        Start = 1,
        Finish = 2
    }
}
