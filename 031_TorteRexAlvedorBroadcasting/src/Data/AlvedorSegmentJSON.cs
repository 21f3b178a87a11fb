/*
 * One driver's timed segment: its start and finish lap numbers, segment number, time in seconds,
 * and two fastest-segment flags.
 */
namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorSegmentJSON {
		public long DriverLID { get; set; }
		public long LapNumberStart { get; set; }
		public long LapNumberFinish { get; set; }
		public long SegmentNumber { get; set; }
		public decimal SegmentTimeSeconds { get; set; }
		public bool IsFastestSegmentNumber { get; set; }
		public bool IsFastestSegmentNumberOverall { get; set; }
	} // Class
} // Namespace
