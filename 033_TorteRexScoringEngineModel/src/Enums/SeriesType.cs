/*
 * Long-backed series kinds where DriverPoints and ManufactureePoints alias Driver and
 * Manufacturer, leaving 4 and 6 unassigned.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SeriesType : long
    {
        Driver = 1,
        Manufacturer = 2,
        Basic = 3,
        DriverPoints = Driver,
        Event = 5,
        ManufactureePoints = Manufacturer,
        SeriesAggregate = 7,
        SingleClass = 8,
        Cars = 9,
        Motorbikes = 10,
    }
}
