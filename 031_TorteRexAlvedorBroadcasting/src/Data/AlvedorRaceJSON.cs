/*
 * Describes the race being broadcast: class and event names, status, length and start type, race,
 * heat and round numbering, event times, and display overrides. The race also carries lists of
 * sector names, segment names and series.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System;

namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorRaceJSON {
		public string? ClassName { get; set; }
		public RaceStatus RaceStatus { get; set; }
		public long RaceLengthSeconds { get; set; }
		public long RaceNumber { get; set; }
		public long TotalRaces { get; set; }
		public long RoundNumber { get; set; }
		public string? TopQualifier { get; set; }
		public RoundType? RoundType { get; set; }
		/// <summary>
		/// NumberOfSectors and NumberOfSegments are stored apart from the SectorNames and
		/// SegmentNames lists, and nothing here keeps the counts equal to those list lengths.
		/// </summary>
		public long NumberOfSectors { get; set; }
		public long NumberOfSegments { get; set; }
		public string? EventName { get; set; }
		public SortingType SortingType { get; set; }
		public bool IsRaceLineLengthUsed { get; set; }
		public long HeatNumber { get; set; }
		public long TotalHeats { get; set; }
		/// <summary>
		/// These are non-nullable, so a race built without them holds DateTime.MinValue.
		/// </summary>
		public DateTime EventStartDateTime { get; set; }
		public DateTime EventEndDateTime { get; set; }
		public int NumberOfRacersInRace { get; set; }
		public bool IsJokerLaneUsed { get; set; }
		public LengthType RaceLengthType { get; set; }
		public string? RaceNotes { get; set; }
		public long LapsAfterTimeExpires { get; set; }
		public StartType StartType { get; set; }
		public long NumberOfBumpUps { get; set; }
		/// <summary>
		/// These ids are nullable here, while AlvedorRiderJSON holds RaceLID and ClassLID as plain
		/// longs that read 0 when unset.
		/// </summary>
		public long? RaceLID { get; set; }
		public long? ClassLID { get; set; }
		public long? LapLimit { get; set; }
		public string? RaceNameOverride { get; set; }
		public string? RaceInformationOverride { get; set; }
		public long? MainNumber { get; set; }
		public long? MultiMainCount { get; set; }

		public List<AlvedorRaceSectorNameJSON> SectorNames { get; set; }
		public List<AlvedorRaceSegmentNameJSON> SegmentNames { get; set; }
		public List<AlvedorRaceSeriesJSON> Series { get; set; }

		/// <summary>
		/// The three lists start as empty collection expressions, so a race created through this
		/// constructor can be iterated or added to without a null check.
		/// </summary>
		public AlvedorRaceJSON() {
			SectorNames = [];
			SegmentNames = [];
			Series = [];
		}
	}
}
