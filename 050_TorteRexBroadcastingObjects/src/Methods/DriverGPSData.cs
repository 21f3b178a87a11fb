/*
 * Holds latitude, longitude, speedKPH, timestamp and seven more fields as eleven strings; numeric
 * use needs parsing, and nothing links them to DriverDataDetail.
 */
namespace TorteRex.Broadcasting.Objects.Methods;

public class DriverGPSData
{
    public string raceLID { get; set; }
    public string driverLID { get; set; }
    public string latitude { get; set; }
    public string longitude { get; set; }
    public string speedKPH { get; set; }
    public string timestamp { get; set; }
    public string carNum { get; set; }
    public string primaryColor { get; set; }
    public string secondaryColor { get; set; }
    public string position { get; set; }
    public string name { get; set; }
}
