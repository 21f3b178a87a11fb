namespace TorteRex.Broadcasting.Objects.Enums
{
    public enum BroadcastMode
    {
        /// <summary>
        /// Practice starts at 1, so a default of zero matches neither mode.
        /// </summary>
        Practice = 1,
        Racing = 2,
    }

    public enum BroadcastStatus
    {
        /// <summary>
        /// Off is zero, so an uninitialised status reads as Off.
        /// </summary>
        Off = 0,
        Error = 1,
        On = 2,
    }
}
