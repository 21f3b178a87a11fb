/*
 * Holds the settings for one group of mains under an event race-class setting: letter, driver
 * count, length, ladder values and bump-ups. Its fields parallel the MainDefault values on the
 * parent setting.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventRaceClassMainSetting")]
public class EventRaceClassMainSetting
{
    [Key]
    public long LID { get; set; }

    public long EventRaceClassSettingLID { get; set; }

    public long NumberOfMains { get; set; }

    [StringLength(2)]
    public string? Letter { get; set; }

    public long? LadderFraction { get; set; }

    public long LadderAdditionalNumberOfBumpUps { get; set; }

    public long NumberOfDrivers { get; set; }

    public long MainLengthSeconds { get; set; }

    public long MainLengthLaps { get; set; }

    public long NumberOfBumpUps { get; set; }

    /// <summary>
    /// Written with its full namespace because this file has no using for the Enums namespace.
    /// </summary>
    public TorteRex.ScoringEngine.Model.Enums.BumpUpsType BumpUpsType { get; set; }

    public virtual EventRaceClassSetting EventRaceClassSetting { get; set; } = null!;
}
