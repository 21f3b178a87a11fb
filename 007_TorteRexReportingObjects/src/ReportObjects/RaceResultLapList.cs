/*
 * One lap of one driver in a race: race and driver-class IDs, the car number as a long and as an
 * image, the lap number, a critical-lap flag and one combined text for position, time and pace.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceResultLapList
{
    public long RaceLID { get; set; }

    public long? DriverRaceClassLID { get; set; }
    public string DriverName { get; set; }

    public long CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }

    public long LapNumber { get; set; }
    /// <summary>
    /// Decimal seconds let lap times be compared and summed exactly, unlike the text fields.
    /// </summary>
    public decimal LapTimeSeconds { get; set; }

    public string LapPositionLapTimeLapPace { get; set; }

    public bool IsCriticalLap { get; set; }

    public RaceResultLapList()
    {
        RaceLID = 0;
        DriverRaceClassLID = 0;
        DriverName = "";
        CarNumber = 0;
        CarNumberImage = null;
        LapNumber = 0;
        LapTimeSeconds = 0;
        LapPositionLapTimeLapPace = "";
        IsCriticalLap = false;
    }
}
