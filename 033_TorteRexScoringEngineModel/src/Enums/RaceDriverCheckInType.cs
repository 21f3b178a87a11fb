/*
 * Long-backed values 1 and 2, where Driver and LongFormName alias PhoneticName.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum RaceDriverCheckInType : long
    {
        PhoneticName = 1,
        CarNumber = 2,
        Driver = PhoneticName,
        LongFormName = PhoneticName,
    }
}
