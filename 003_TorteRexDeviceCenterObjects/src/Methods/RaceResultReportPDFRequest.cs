/*
 * A request for a race result PDF. RaceLID selects the race, and the remaining fields set the
 * layout: whether results split per class, four statistic columns, and flags for country flags,
 * per-lap pace, the TQ list, laps, sectors, and the TQ and HS indicators.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceResultReportPDFRequest
{
    // --------------------------------------------------
    // Filtering
    // --------------------------------------------------
    public long RaceLID { get; set; }

    // --------------------------------------------------
    // PDF Changes
    // --------------------------------------------------
    public bool IsRaceResultSplitPerClass { get; set; }
    /// <summary>
    /// Each of the four columns takes a StatisticType, and an unset column holds the enum's zero
    /// value.
    /// </summary>
    public StatisticType RaceResultColumn1StatisticType { get; set; }
    public StatisticType RaceResultColumn2StatisticType { get; set; }
    public StatisticType RaceResultColumn3StatisticType { get; set; }
    public StatisticType RaceResultColumn4StatisticType { get; set; }
    public bool IsDriverCountryFlagsAndAbbreviations { get; set; }
    public bool IsPaceAfterEachLapInRaceResults { get; set; }
    public bool IsTQListInRaceResults { get; set; }
    public bool IsLapsInRaceResults { get; set; }
    public bool IsSectorsInRaceResults { get; set; }
    /// <summary>
    /// This is a long that sits beside the IsTQListInRaceResults flag and defaults to 0.
    /// </summary>
    public long TQListInRaceResultsCount { get; set; }
    public bool IsTQIndicatorVisible { get; set; }
    public bool IsHSIndicatorVisible { get; set; }
}
