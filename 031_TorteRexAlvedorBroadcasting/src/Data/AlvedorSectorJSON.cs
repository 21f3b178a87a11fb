/*
 * One driver's timed sector: its start and finish lap numbers, sector number, time in seconds, and
 * two fastest-sector flags.
 */
namespace TorteRex.Alvedor.Broadcasting.Data {
	public class AlvedorSectorJSON {
		public long DriverLID { get; set; }
		public long LapNumberStart { get; set; }
		public long LapNumberFinish { get; set; }
		public long SectorNumber { get; set; }
		public decimal SectorTimeSeconds { get; set; }
		public bool IsFastestSectorNumber { get; set; }
		public bool IsFastestSectorNumberOverall { get; set; }
	} // Class
} // Namespace
