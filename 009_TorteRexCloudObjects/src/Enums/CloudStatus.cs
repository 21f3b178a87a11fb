/*
 * Lists cloud sync states; Cloudy shares Off's value 0 and Offline shares Error's value 4.
 */
namespace TorteRex.Cloud.Objects.Enums
{
    public enum CloudStatus
    {
        Off = 0,
        Waiting = 1,
        Syncing = 2,
        Completed = 3,
        Error = 4,
        Cloudy = Off,
        Offline = Error,
        OK = 5,
        Disabled = 6,
        Disconnected = 7,
    }
}
