/*
 * One driver's lap record: lap number, time in seconds, optional position, difference text, and
 * two fastest-lap flags.
 */
namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorLapJSON {
		public long DriverLID { get; set; }
		public long LapNumber { get; set; }
		public decimal LapTimeSeconds { get; set; }
		public long? PositionInLap { get; set; }
		public string? LapDifference { get; set; }
		public bool IsFastestLap { get; set; }
		public bool IsFastestLapOverall { get; set; }

	} // Class
} // Namespace
