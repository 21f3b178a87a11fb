/*
 * A driver record returned by local lookups, holding the driver's key, name parts, team, picture
 * bytes, country, permanent number, colours and optional IDs. Every field except DriverLID may be
 * null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class LocalDriver
{
    public long DriverLID { get; set; }
    public long? DriverPGID { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? NickName { get; set; }
    public string? PhoneticName { get; set; }
    public string? TeamName { get; set; }
    public byte[]? Picture { get; set; }
    public string? CountryName { get; set; }
    public string? PermanentNumber { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public long? GlobalManufacturerID { get; set; }
}
