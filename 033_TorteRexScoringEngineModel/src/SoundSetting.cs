/*
 * Maps one row of the SoundSetting table to audio settings. It holds a master IsEnabled switch,
 * Volume and Balance, then on/off flags for practice events, race events and three custom slots,
 * each normally followed by a FilePath property for that event. The class holds data only. Nothing
 * in it ties a flag to its path, so a flag can be true while its path is null. No attribute limits
 * the range of Volume or Balance.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Audio announcement settings.
///
/// Table: SoundSetting
///
/// Holds volume, balance, and the individual audio event flags with their
/// sound file paths for practice, race and custom sounds.
/// </summary>
[Table("SoundSetting")]
public class SoundSetting
{
	/// <summary>Primary key.</summary>
	[Key]
	public long LID { get; set; }

	/// <summary>
	/// When <c>true</c>, the sound system is enabled.
	/// </summary>
	public bool IsEnabled { get; set; }

	/// <summary>
	/// Audio volume.
	/// </summary>
	public long Volume { get; set; }

	/// <summary>
	/// Stereo balance.
	/// </summary>
	public long Balance { get; set; }

	// =========================================================================
	// Practice sounds
	// =========================================================================

	public bool PracticeSoundsControlledPracticeStart { get; set; }

	/// <summary>
	/// Every FilePath property in this class is a nullable string capped at 1000 characters by
	/// StringLength, and it belongs to the bool declared just above it.
	/// </summary>
	[StringLength(1000)]
	public string? PracticeSoundsControlledPracticeStartFilePath { get; set; }

	public bool PracticeSoundsControlledPracticeFinish { get; set; }

	[StringLength(1000)]
	public string? PracticeSoundsControlledPracticeFinishFilePath { get; set; }

	/// <summary>
	/// The practice and race groups both carry LapCrossed, InvalidLap, JokerLaneCrossed and
	/// GPSSpeedDisqualify flags as separate properties, so changing one group leaves the other
	/// untouched.
	/// </summary>
	public bool PracticeSoundsLapCrossed { get; set; }

	[StringLength(1000)]
	public string? PracticeSoundsLapCrossedFilePath { get; set; }

	public bool PracticeSoundsInvalidLap { get; set; }

	[StringLength(1000)]
	public string? PracticeSoundsInvalidLapFilePath { get; set; }

	public bool PracticeSoundsJokerLaneCrossed { get; set; }

	[StringLength(1000)]
	public string? PracticeSoundsJokerLaneCrossedFilePath { get; set; }

	public bool PracticeSoundsGPSSpeedDisqualify { get; set; }

	[StringLength(1000)]
	public string? PracticeSoundsGPSSpeedDisqualifyFilePath { get; set; }

	// =========================================================================
	// Race sounds
	// =========================================================================

	public bool RaceSoundsStartOfTheRace { get; set; }

	/// <summary>
	/// The race group adds leader, decoder-number, photocell, unknown-transponder, countdown and
	/// flag events that have no practice counterpart.
	/// </summary>
	[StringLength(1000)]
	public string? RaceSoundsStartOfTheRaceFilePath { get; set; }

	public bool RaceSoundsCountdownToStart { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsCountdownToStartFilePath { get; set; }

	public bool RaceSoundsLapCrossed { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsLapCrossedFilePath { get; set; }

	public bool RaceSoundsLapCrossedAsLeader { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsLapCrossedAsLeaderFilePath { get; set; }

	/// <summary>
	/// This is a separate flag and path from RaceSoundsLapCrossedAsLeader, so setting one does not
	/// set the other.
	/// </summary>
	public bool RaceSoundsLapCrossedAsLeaderWithTQ { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsLapCrossedAsLeaderWithTQFilePath { get; set; }

	public bool RaceSoundsDecoderNumberCrossed { get; set; }

	/// <summary>
	/// This is the only plain number among the sound settings. It sits between
	/// RaceSoundsDecoderNumberCrossed and that flag's file path, breaking the flag-then-path order
	/// the other properties follow.
	/// </summary>
	public long RaceSoundsDecoderNumber { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsDecoderNumberCrossedFilePath { get; set; }

	public bool RaceSoundsPhotocellDetected { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsPhotocellDetectedFilePath { get; set; }

	public bool RaceSoundsUnknownTransponder { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsUnknownTransponderFilePath { get; set; }

	public bool RaceSoundsInvalidLap { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsInvalidLapFilePath { get; set; }

	public bool RaceSoundsJokerLaneCrossed { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsJokerLaneCrossedFilePath { get; set; }

	public bool RaceSoundsGPSSpeedDisqualify { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsGPSSpeedDisqualifyFilePath { get; set; }

	public bool RaceSoundsGreenFlag { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsGreenFlagFilePath { get; set; }

	public bool RaceSoundsYellowFlag { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsYellowFlagFilePath { get; set; }

	public bool RaceSoundsRedFlag { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsRedFlagFilePath { get; set; }

	public bool RaceSoundsEndOfTheRace { get; set; }

	[StringLength(1000)]
	public string? RaceSoundsEndOfTheRaceFilePath { get; set; }

	// =========================================================================
	// Custom Sounds — 3 user-defined slots
	// =========================================================================

	public bool CustomSounds1 { get; set; }

	/// <summary>
	/// The three custom slots are numbered 1 to 3 in the property names, so a fourth slot would
	/// need a new flag, a new path and matching columns in the SoundSetting table.
	/// </summary>
	[StringLength(1000)]
	public string? CustomSounds1FilePath { get; set; }

	public bool CustomSounds2 { get; set; }

	[StringLength(1000)]
	public string? CustomSounds2FilePath { get; set; }

	public bool CustomSounds3 { get; set; }

	[StringLength(1000)]
	public string? CustomSounds3FilePath { get; set; }
}
