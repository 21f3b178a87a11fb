/*
 * Summarises one practice session. It holds the session key, optional driver, transponder and
 * video frequency, lap time bounds, class labels and a results block. Each statistic is a nullable
 * decimal, so it can stay null rather than read as zero.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class PracticeSession
{
    public long LID { get; set; }
    public LocalDriver? LocalDriver { get; set; }
    public long? TransponderNumber { get; set; }
    public long? VideoFrequency { get; set; }
    public decimal MinimumLapTimeSeconds { get; set; }
    public decimal MaximumLapTimeSeconds { get; set; }
    public string? RaceClassName { get; set; }
    public string? RaceClassColor { get; set; }
    /// <summary>
    /// Start and end are microsecond counts stored as longs, and EndMicrosecondsUTC stays null
    /// until an end is set.
    /// </summary>
    public long StartMicrosecondsUTC { get; set; }
    public long? EndMicrosecondsUTC { get; set; }

    public bool IsComplete { get; set; }
    public long? FinalPositionOverall { get; set; }
    public long? FinalPositionInClass { get; set; }
    public long NumberOfLaps { get; set; }
    public decimal SessionLength { get; set; }
    public string? Result { get; set; }
    public decimal? FastestLap { get; set; }
    public decimal? AverageLap { get; set; }
    public decimal? Top5Average { get; set; }
    public decimal? Top10Average { get; set; }
    public decimal? Top15Average { get; set; }
    public decimal? Top2Consecutive { get; set; }
    public decimal? Top3Consecutive { get; set; }
    public decimal? StandardDeviation { get; set; }
    public decimal? ConsistencyPercent { get; set; }
}
