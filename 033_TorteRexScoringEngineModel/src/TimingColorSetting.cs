/*
 * Maps one row of the TimingColorSetting table: two chase-grouping thresholds in seconds, each
 * with its own color, followed by one color per timing-grid state.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Color settings for the timing grid and chase groupings.
/// </summary>
[Table("TimingColorSetting")]
public class TimingColorSetting
{
	[Key]
	public long LID { get; set; }

	/// <summary>
	/// This threshold pairs with ChaseGroupingsFirstColor, and the class does not require it to be
	/// smaller or larger than ChaseGroupingsSecondSeconds.
	/// </summary>
	public long ChaseGroupingsFirstSeconds { get; set; }

	/// <summary>
	/// Every color string here is Required, so null or empty values fail validation, and each holds
	/// at most nine characters. None has an initializer, so a new instance fails validation until
	/// all of them are set.
	/// </summary>
	[Required]
	[StringLength(9)]
	public string ChaseGroupingsFirstColor { get; set; }

	public long ChaseGroupingsSecondSeconds { get; set; }

	[Required]
	[StringLength(9)]
	public string ChaseGroupingsSecondColor { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorNotCheckedIn { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorLapCrossed { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorInvalidLap { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorExceededTime { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorLastLapFastest { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorLastLapBad { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorFastestLapOfRace { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorSectorActive { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorSegmentActive { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorJokerLaneActive { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorPitLaneActive { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorSpeedTrapActive { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorFinalLap { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorLapCrossedForFinish { get; set; }

	[Required]
	[StringLength(9)]
	public string ColorRaceComplete { get; set; }
}
