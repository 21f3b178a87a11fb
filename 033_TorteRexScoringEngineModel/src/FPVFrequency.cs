/*
 * Maps a band, channel and frequency row. DatabaseGeneratedOption.None means the application, not
 * the database, must assign its ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("FPVFrequency")]
	public class FPVFrequency
	{
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public long ID { get; set; }

		[Required]
		[StringLength(3)]
		public string Band { get; set; }

		[Required]
		public long Channel { get; set; }

		[Required]
		public long Frequency { get; set; }
	}
}
