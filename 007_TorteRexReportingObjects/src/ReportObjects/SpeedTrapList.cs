/*
 * One speed trap reading: position, transponder, driver and class, time stamp, and voltage and
 * temperature text. The speed is held as text with a decimal SortSpeed for numeric ordering. The
 * nullable IDs and SortSpeed start at 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class SpeedTrapList
{
    public long Position { get; set; }
    public string Transponder { get; set; }
    public long? DriverLID { get; set; }
    public string DriverName { get; set; }
    public long? RaceClassLID { get; set; }
    public string RaceClassName { get; set; }

    public string PCDateTime { get; set; }
    public string Speed { get; set; }
    public decimal SortSpeed { get; set; }
    public string Voltage { get; set; }
    public string Temperature { get; set; }

    public SpeedTrapList()
    {
        Position = 0;
        Transponder = "";
        DriverLID = 0;
        DriverName = "";
        RaceClassLID = 0;
        RaceClassName = "";

        PCDateTime = "";
        Speed = "";
        SortSpeed = 0;
        Voltage = "";
        Temperature = "";
    }
}
