/*
 * Long-backed callout choices 1, 2 and 4, where DriverName and VehicleType alias 1 and 2.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum StaggeredStartCalloutAudioType : long
    {
        PhoneticName = 1,
        CarNumber = 2,
        DriverName = PhoneticName,
        TheNumber = 4,
        VehicleType = CarNumber,
    }
}
