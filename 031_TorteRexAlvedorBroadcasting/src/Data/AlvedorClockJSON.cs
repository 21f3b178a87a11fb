using TorteRex.TimingEngine.Enums;

namespace TorteRex.Alvedor.Broadcasting.Data {
	/// <summary>
	/// One clock event: seconds elapsed and remaining (laps left in a fixed-lap race), the flag and
	/// the caution time.
	/// </summary>
	public class AlvedorClockJSON {
		public double Elapsed { get; set; }
		public double Remaining { get; set; }
		public FlagType FlagType { get; set; }
		public decimal CautionElapsedSeconds { get; set; }
	}
}
