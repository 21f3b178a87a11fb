/*
 * Names driver label choices numbered 1 to 6; the default value 0 matches none of them.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum DriverDisplayType
    {
        Driver = 1,
        Pilot = 2,
        Rider = 3,
        Bib = 4,
        DriverAbbreviation = 5,
        DriverName = 6,
    }
}
