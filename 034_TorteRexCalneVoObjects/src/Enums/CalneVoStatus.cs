/*
 * Sync status values; Idle equals Waiting (2) and Publishing equals Syncing (3), so neither pair
 * differs at run time.
 */
namespace TorteRex.CalneVo.Objects.Enums
{
    public enum CalneVoStatus
    {
        Off = 0,
        LoggedOut = 1,
        Waiting = 2,
        Syncing = 3,
        Completed = 4,
        Error = 5,
        Idle = Waiting,
        Publishing = Syncing,
        OK = 6,
        Disabled = 7,
        Disconnected = 8,
        Fatal = 9
    }
}
