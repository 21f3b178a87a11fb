/*
 * One registration check row: the driver's number and names, a display name, the registration
 * number and contact details, the class with its order and color image, and the transponder
 * numbers, plus registered and paid flags. Strings start empty, the color image starts null and
 * both flags start false.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class EventVerificationList
{
    public string Number { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string NickName { get; set; }

    public string DisplayName { get; set; }

    public string RegistrationNumber { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }

    /// <summary>
    /// A single free-text detail column, kept apart from the fixed Email and PhoneNumber fields.
    /// </summary>
    public string ColumnDetail { get; set; }

    public long EventRaceClassOrderNumber { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string PermanentCarNumber { get; set; }
    public string TransponderNumber { get; set; }
    public string GPSTransponderNumber { get; set; }

    /// <summary>
    /// Both flags start false, so a row reads as unregistered and unpaid until a caller sets them.
    /// </summary>
    public bool IsRegistered { get; set; }
    public bool IsPaid { get; set; }

    public EventVerificationList()
    {
        Number = "";
        FirstName = "";
        LastName = "";
        NickName = "";

        DisplayName = "";

        RegistrationNumber = "";
        Email = "";
        PhoneNumber = "";

        ColumnDetail = "";

        EventRaceClassOrderNumber = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        PermanentCarNumber = "";
        TransponderNumber = "";
        GPSTransponderNumber = "";

        IsRegistered = false;
        IsPaid = false;
    }
}
