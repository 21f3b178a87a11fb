namespace TorteRex.Alvedor.Broadcasting.Data {
	/// <summary>
	/// A rider's latest GPS fix; riders without one are left out of the GPS list.
	/// </summary>
	public class AlvedorGPSRiderJSON {
		public long RaceLID { get; set; }
		public long DriverLID { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double SpeedKPH { get; set; }
		public string? TimestampDisplay { get; set; }
		public string? BikeNumber { get; set; }
		public string? PrimaryColor { get; set; }
		public string? SecondaryColor { get; set; }
		public long Position { get; set; }
		public string? FirstName { get; set; }
		public string? LastName { get; set; }
	}
}
