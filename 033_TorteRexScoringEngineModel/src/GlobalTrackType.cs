/*
 * Maps a track type with an application-assigned ID, an active flag, a name of at most 50
 * characters, an edition and a sort order. Its Tracks collection starts as an empty HashSet.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GlobalTrackType")]
	public class GlobalTrackType
	{
		public GlobalTrackType()
		{
			Tracks = new HashSet<Track>();
		}

		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public long ID { get; set; }

		public bool IsActive { get; set; }

		[Required]
		[StringLength(50)]
		public string Name { get; set; }

		public SoftwareEdition SoftwareEdition { get; set; }

		public long OrderNumber { get; set; }

		// Relationships
		public virtual ICollection<Track> Tracks { get; set; }
	}
}
