/*
 * Maps the application-wide settings row. It holds the last-used track, event, round and race,
 * display and naming choices, and duplicate transponder handling. It also holds race-screen input
 * options and timer and recalculation intervals. Round names and abbreviations are required and
 * length-limited, so validation rejects null or overlong values before saving.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GeneralSetting")]
	public class GeneralSetting
	{
		[Key]
		public long LID { get; set; }

		public bool IsChildDatabase { get; set; }

		/// <summary>
		/// These Last… values are nullable, and null means no track, event, round or race is
		/// recorded.
		/// </summary>
		public long? LastTrackLID { get; set; }

		public long? LastEventLID { get; set; }

		public long? LastRoundLID { get; set; }

		public long? LastRaceLID { get; set; }

		public RoundType? LastRoundType { get; set; }

		public HeatSeedingType? LastHeatSeedingType { get; set; }

		public bool ApplySmartCapitalization { get; set; }

		public SearchBehaviorType DriverSearchBehaviorType { get; set; }

		public SwitchRoundBehavior SwitchRoundBehavior { get; set; }

		public DragLaneType DragLaneType { get; set; }

		public DriverDisplayType DriverDisplayType { get; set; }

		public VehicleType VehicleType { get; set; }

		public NameDisplayOrder NameDisplayOrder { get; set; }

		/// <summary>
		/// Each round type has a required name of at most 25 characters and an abbreviation of at
		/// most 3. For example, a four-letter abbreviation fails validation.
		/// </summary>
		[Required]
		[StringLength(25)]
		public string PracticeRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string PracticeRoundAbbreviation { get; set; }

		[Required]
		[StringLength(25)]
		public string SeedingRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string SeedingRoundAbbreviation { get; set; }

		[Required]
		[StringLength(25)]
		public string QualifyingRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string QualifyingRoundAbbreviation { get; set; }

		[Required]
		[StringLength(25)]
		public string SuperPoleRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string SuperPoleRoundAbbreviation { get; set; }

		[Required]
		[StringLength(25)]
		public string LastChanceQualifierRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string LastChanceQualifierRoundAbbreviation { get; set; }

		[Required]
		[StringLength(25)]
		public string MainRoundName { get; set; }

		[Required]
		[StringLength(3)]
		public string MainRoundAbbreviation { get; set; }

		public LadderMainDisplayType LadderMainDisplayType { get; set; }
		
		public DateDisplayType DateDisplayType { get; set; }
		
		public TimeDisplayType TimeDisplayType { get; set; }
		
		public TemperatureDisplayType TemperatureDisplayType { get; set; }
		
		public MeasurementUnitType MeasurementUnitType { get; set; }
		
		public bool IsClearDuplicateTransponderNumbersWhenAddingNew { get; set; }

		public bool IsPromptBeforeClearingDuplicateTransponderNumbers { get; set; }

		public bool IsStartNextRaceVisible { get; set; }

		public bool IsOneKeyManualNumbersAllowedOnRaceScreen { get; set; }
		
		public bool IsOneKeyManualNumPadAllowedOnRaceScreen { get; set; }

		public long DisplayZoom { get; set; }

		/// <summary>
		/// Units are in the names: this interval is in milliseconds but
		/// SaveRecordsTimerIntervalSeconds is in seconds. So 2000 here and 2 there are both two
		/// seconds.
		/// </summary>
		public long HeartbeatTimerIntervalMilliseconds { get; set; }

		public bool IsLiveRecalculationOutOfOrderMicrosecondsUTCTriggerActive { get; set; }

		public bool IsLiveRecalculationOutOfOrderPassingNumberTriggerActive { get; set; }

		/// <summary>
		/// This limit is in milliseconds, so 500 means half a second. It is stored apart from the
		/// two trigger flags above.
		/// </summary>
		public long LiveRecalculationOutOfOrderTriggerLimitMilliseconds { get; set; }

		public bool IsFinishRaceDecoderRetrievalActive { get; set; }

		public bool IsFinishRaceDecoderRetrievalAlertDisplayActive { get; set; }

		/// <summary>
		/// These three retrieval flags are independent columns. Nothing here ties the alert or
		/// recalculation flag to the retrieval flag being on.
		/// </summary>
		public bool IsFinishRaceDecoderRetrievalRecalculateIfFoundActive { get; set; }

		public long SaveRecordsTimerIntervalSeconds { get; set; }
	}
}
