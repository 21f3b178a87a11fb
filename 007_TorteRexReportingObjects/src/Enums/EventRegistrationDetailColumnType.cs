/*
 * Picks the extra detail column shown for registrations; None shares the value 0 with Nothing.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum EventRegistrationDetailColumnType
    {
        Nothing,
        Email,
        PhoneNumber,
        None = Nothing,
        CarNumberAndRegistrationNumber
    }
}
