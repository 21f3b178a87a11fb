/*
 * One final-results row for each finisher: class ID, color image and name, then position, driver,
 * car number text and image, an optional country flag, permanent number, manufacturer, email,
 * association number, result text and race label. Images start null, strings start empty and
 * Position starts at 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class FinalResultsList
{
    public long RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public long Position { get; set; }   
    public string DriverName { get; set; }   
    public string CarNumber { get; set; }   
    public byte[] CarNumberImage { get; set; }   
    /// <summary>
    /// This toggle is kept apart from CountryFlagImage and starts false, so callers set it together
    /// with the image.
    /// </summary>
    public bool IsCountryFlagVisible { get; set; }
    public byte[] CountryFlagImage { get; set; }   
    public string PermanentNumber { get; set; }   
    public string Manufacturer { get; set; }   
    public string Email { get; set; }
    public string AmericanMotorcyclistAssociationNumber { get; set; }
    public string Result { get; set; }   

    public string RaceDisplay { get; set; }

    public FinalResultsList()
    {
        RaceClassLID = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        Position = 0;
        DriverName = "";
        CarNumber = "";
        CarNumberImage = null;
        IsCountryFlagVisible = false;
        CountryFlagImage = null;
        PermanentNumber = "";
        Manufacturer = "";
        Email = "";
        AmericanMotorcyclistAssociationNumber = "";
        Result = "";

        RaceDisplay = "";
    }
}
