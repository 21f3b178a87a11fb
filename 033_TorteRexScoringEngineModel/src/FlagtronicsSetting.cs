/*
 * Maps the track director settings: an on switch, a connection type, an optional port name, IP
 * address and URL, and a read-only flag.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("FlagtronicsSetting")]
	public class FlagtronicsSetting
	{
		[Key]
		public long LID { get; set; }

		public bool TrackDirectorIsOn { get; set; }

		public TrackDirectorConnectionType TrackDirectorConnectionType { get; set; }

		[StringLength(6)]
		public string? TrackDirectorPortName { get; set; }

		/// <summary>
		/// Fifteen characters fit a dotted IPv4 address, for example 255.255.255.255.
		/// </summary>
		[StringLength(15)]
		public string? TrackDirectorIPAddress { get; set; }

		public string? TrackDirectorURL { get; set; }

		public bool TrackDirectorIsReadOnly { get; set; }
	}
}
