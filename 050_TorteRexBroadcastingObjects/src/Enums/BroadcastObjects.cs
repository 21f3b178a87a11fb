/*
 * Two enums name the broadcast modes and statuses; some names are aliases that share another
 * member's numeric value.
 */
namespace TorteRex.Broadcasting.Objects.Enums
{
    public enum BroadcastMode
    {
        Practice = 1,
        Racing = 2,
        Inactive = 0,
        /// <summary>
        /// Idle and Inactive are both 0, so they compare as equal values.
        /// </summary>
        Idle = Inactive,
        Race = Racing,
        PracticeSingleSession = 3,
    }

    public enum BroadcastStatus
    {
        Off = 0,
        Error = 1,
        On = 2,
        NotBroadcasting = Off,
        BroadcastError = Error,
        Broadcasting = On,
        Starting = 3,
        OK = 4,
        Disabled = 5,
    }
}
