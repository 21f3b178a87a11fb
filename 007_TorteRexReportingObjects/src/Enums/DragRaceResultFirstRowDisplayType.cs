/*
 * Chooses the first-row text of a drag race result; Name and Number are aliases of 1 and 2.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum DragRaceResultFirstRowDisplayType : long
    {
        DriverName = 1,
        CarNumber = 2,
        Name = DriverName,
        Number = CarNumber,
        Bracket = 3
    }
}
