/*
 * Shape of the estimatedposition document: one header for the class and heat, then one entry per
 * rider with place, place change, result and points.
 */
using System.Collections.Generic;

namespace TorteRex.Alvedor.Broadcasting.Data {
	/// <summary>
	/// The event-wide estimated positions of the current class; riders not in this race are
	/// included with IsInRace false.
	/// </summary>
	public class AlvedorEstimatedPositionJSON {
		public string? ClassName { get; set; }
		public long? ClassLID { get; set; }
		public long? HeatNumber { get; set; }
		public long? TotalHeats { get; set; }
		public long? RoundTypeID { get; set; }
		public string? SortText { get; set; }
		public long NumberOfRiders { get; set; }
		public List<AlvedorEstimatedPositionRiderJSON> Riders { get; set; }

		public AlvedorEstimatedPositionJSON() {
			// Starts as an empty list, so a document with no riders serializes as [] instead of
			// null.
			Riders = [];
		}
	}

	public class AlvedorEstimatedPositionRiderJSON {
		public bool IsInRace { get; set; }
		public int Position { get; set; }
		public int PositionChange { get; set; }
		public string? FirstName { get; set; }
		public string? LastName { get; set; }
		public string? Result { get; set; }
		public long DriverLID { get; set; }
		public long ClassLID { get; set; }
		public string? NickName { get; set; }
		public decimal Points { get; set; }
	}
}
