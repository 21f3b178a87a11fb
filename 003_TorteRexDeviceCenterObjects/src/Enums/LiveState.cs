/*
 * Names live states 0 to 3 with Practice as the default; OpeningSplash and Inactive both equal 1,
 * and Race equals 2.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum LiveState
    {
        Practice = 0,
        NoEventSelected = 1,
        Racing = 2,
        IsClosed = 3,
        OpeningSplash = NoEventSelected,
        Race = Racing,
        Inactive = NoEventSelected
    }
}
