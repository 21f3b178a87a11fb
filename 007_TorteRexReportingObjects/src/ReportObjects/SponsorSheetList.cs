/*
 * One sponsor sheet row: position, driver name in last-first order, car number text and image, an
 * optional country flag with its visibility flag and country name, and class name. The visibility
 * flag starts false and the images start null.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class SponsorSheetList
{
    public long Position { get; set; }

    public string DriverNameLastFirst { get; set; }   
    public string CarNumber { get; set; }       
    public byte[] CarNumberImage { get; set; }   
    public bool IsCountryFlagVisible { get; set; }
    public byte[] CountryFlagImage { get; set; }   
    public string CountryName { get; set; }   
    public string ClassName { get; set; }

    public SponsorSheetList()
    {
        Position = 0;
        DriverNameLastFirst = "";
        CarNumber = "";
        CarNumberImage = null;
        IsCountryFlagVisible = false;
        CountryFlagImage = null;
        CountryName = "";
        ClassName = "";
    }
}
