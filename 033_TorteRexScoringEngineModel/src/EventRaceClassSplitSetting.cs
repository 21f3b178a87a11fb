/*
 * Stores the minimum lap-to-sector times for one sector number under an event race-class setting,
 * with a separate minimum for the first lap.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventRaceClassSplitSetting")]
public class EventRaceClassSplitSetting
{
    [Key]
    public long LID { get; set; }

    public long EventRaceClassSettingLID { get; set; }

    public long SectorNumber { get; set; }

    public decimal FirstLapMinimumLapToSectorTimeSeconds { get; set; }

    public decimal MinimumLapToSectorTimeSeconds { get; set; }

    public virtual EventRaceClassSetting EventRaceClassSetting { get; set; } = null!;
}
