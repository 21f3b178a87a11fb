/*
 * Maps one GPS sample for a transponder. It holds decoder microseconds with their UTC adjustment,
 * a UTC microsecond time, latitude and longitude, and speed in kilometres per hour.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GPSRecord")]
	public class GPSRecord
	{
		[Key]
		public long LID { get; set; }

		public long TransponderNumber { get; set; }

		public long DecoderMicroseconds { get; set; }

		public long DecoderMicrosecondsUTCAdjustment { get; set; }

		public long MicrosecondsUTC { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public double SpeedKPH { get; set; }
	}
}
