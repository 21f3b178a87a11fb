/*
 * Maps a row of the CalneVoSync table with a UTC timestamp, a required sync type and a RowLID
 * value.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("CalneVoSync")]
	public class CalneVoSync
	{
		[Key]
		public long LID { get; set; }

		public DateTime UTCDateTime { get; set; }

		[Required]
		public CalneVoSyncType Type { get; set; }

		public long RowLID { get; set; }
	}
}
