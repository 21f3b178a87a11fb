namespace TorteRex.Alvedor.Broadcasting.Data {
	/// <summary>
	/// One race announcement, with its UTC time in microseconds and its local display time.
	/// </summary>
	public class AlvedorAnnouncementJSON {
		public long MicrosecondsUTC { get; set; }
		public string? DateTimeLocalDisplay { get; set; }
		public string? Message { get; set; }
	}
}
