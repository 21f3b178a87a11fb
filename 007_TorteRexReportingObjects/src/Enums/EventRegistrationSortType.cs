/*
 * Sort keys for registrations; the longer names are aliases of the first four values, Number is 4
 * and RegistrationNumber is 5.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum EventRegistrationSortType
    {
        FirstName,
        LastName,
        NickName,
        PermanentNumber,
        FirstNameLastName = FirstName,
        LastNameFirstName = LastName,
        PermanentCarNumber = PermanentNumber,
        Number = 4,
        RegistrationNumber
    }
}
