/*
 * One driver's entry in one race, flattened for display. It holds race and event labels, car
 * number and colours, driver name, picture and country, class and frequency labels, seed data, a
 * start time in UTC microseconds and a results block. Final positions and lap statistics are
 * nullable, while CompletedLaps and CompletedTime default to zero.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceEntry
{
    public long LID { get; set; }
    public long RaceLID { get; set; }
    public string? EventName { get; set; }
    public string? RoundDisplay { get; set; }
    public string? RaceInformation { get; set; }
    public long OrderNumber { get; set; }
    public string? Number { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public long DriverLID { get; set; }
    public string? DriverName { get; set; }
    public string? DriverLastName { get; set; }
    public byte[]? DriverPicture { get; set; }
    public string? DriverCountryName { get; set; }

    public string? RaceClassName { get; set; }
    public string? RaceClassColor { get; set; }
    public bool IsVideoFrequencyChanged { get; set; }
    public string? FrequencyName { get; set; }
    public string? FrequencyColor { get; set; }

    /// <summary>
    /// Transponders appear here only as display strings, not as numbers.
    /// </summary>
    public string? TransponderDisplay { get; set; }
    public string? GPSTransponderDisplay { get; set; }
    public string? SeedPosition { get; set; }
    public string? SeedResult { get; set; }
    public long StartMicrosecondsUTC { get; set; }
    public long? FinalPositionOverall { get; set; }
    public long? FinalPositionInClass { get; set; }
    public long CompletedLaps { get; set; }
    public decimal CompletedTime { get; set; }
    public string? Result { get; set; }
    public decimal? FastestLap { get; set; }
    public decimal? AverageLap { get; set; }
    public decimal? Top5Average { get; set; }
    public decimal? Top10Average { get; set; }
    public decimal? Top15Average { get; set; }
    public decimal? Top2Consecutive { get; set; }
    public decimal? Top3Consecutive { get; set; }
}
