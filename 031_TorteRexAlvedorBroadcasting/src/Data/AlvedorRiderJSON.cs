/*
 * Holds one rider's live standing: position and completed laps, lap, elapsed and best times,
 * averages, status flags, profile text, colors, and the latest sector and segment splits.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorRiderJSON {
		public long DriverLID { get; set; }
		/// <summary>
		/// System.Nullable&lt;long&gt; is the same type as the long? used elsewhere.
		/// </summary>
		public System.Nullable<long> PositionChangeSinceLastLap { get; set; }
		public bool IsFastestHoleShotInRace { get; set; }
		public long Position { get; set; }
		public long CompletedLaps { get; set; }
		/// <summary>
		/// LapTime may be null, but ElapsedTime is non-nullable and reads 0 until set.
		/// </summary>
		public decimal? LapTime { get; set; }
		public decimal ElapsedTime { get; set; }
		public string? Pace { get; set; }
		public decimal? FastestLap { get; set; }
		public long? EstimatedPosition { get; set; }
		public string? FirstName { get; set; }
		public string? LastName { get; set; }
		public string? BikeNumber { get; set; }
		public bool IsComplete { get; set; }
		public bool IsCheckedIn { get; set; }
		public string? Country { get; set; }
		public string? Sponsor { get; set; }
		/// <summary>
		/// AverageLap is non-nullable and reads 0 when unset, unlike the nullable best-of averages
		/// below.
		/// </summary>
		public decimal AverageLap { get; set; }
		/// <summary>
		/// This and DifferenceBehindLeaderDisplay are strings for display, not numbers to calculate
		/// with.
		/// </summary>
		public string? DifferenceBehindPrecedingDisplay { get; set; }
		public long? FastestLapNumber { get; set; }
		public bool IsBroken { get; set; }
		public bool IsDidNotStart { get; set; }
		public bool IsDidNotFinish { get; set; }
		public bool IsDisqualified { get; set; }
		public bool IsPitting { get; set; }
		public decimal? Top3Consecutive { get; set; }
		public long CurrentSectorNumber { get; set; }
		public long? CurrentSegmentNumber { get; set; }
		public string? PrimaryColor { get; set; }
		public string? SecondaryColor { get; set; }
		public decimal? FastestSpeedTrapKPH { get; set; }
		public decimal? FastestRaceLineKPH { get; set; }
		public long JokerLanePassedCount { get; set; }
		public string? NickName { get; set; }
		public decimal? Top5Average { get; set; }
		public decimal? Top10Average { get; set; }
		public decimal? Top15Average { get; set; }
		public string? Manufacturer { get; set; }
		public string? DifferenceBehindLeaderDisplay { get; set; }
		/// <summary>
		/// Unlike the nullable ids on AlvedorRaceJSON, these are plain longs and read 0 when unset.
		/// </summary>
		public long RaceLID { get; set; }
		public long ClassLID { get; set; }
		public DateTime? StaggeredStartDateTime { get; set; }
		public DateTime? EstimatedFinishDateTime { get; set; }
		public string? AdjustmentSecondsDisplay { get; set; }
		public string? TeamName { get; set; }
		public string? Hometown { get; set; }
		public long? Age { get; set; }
		public long? ChaseTopGroup { get; set; }
		public long? ChaseBottomGroup { get; set; }
		public bool IsLastLapBestOverall { get; set; }
		public bool IsLastLapBestPersonal { get; set; }
		public bool IsFastestLapBestOverall { get; set; }


		public List<AlvedorSectorJSON> LatestSectors { get; set; }
		public List<AlvedorSegmentJSON> LatestSegments { get; set; }

		/// <summary>
		/// Both split lists start empty. Each split carries its own DriverLID, and nothing here
		/// checks that it matches this rider's DriverLID.
		/// </summary>
		public AlvedorRiderJSON() {
			LatestSectors = [];
			LatestSegments = [];
		}
	}
}
