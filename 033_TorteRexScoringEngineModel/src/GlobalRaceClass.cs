/*
 * Maps a race class with an application-assigned ID, a required name of at most 50 characters, a
 * category, an edition, a sort order and its linked RaceClass rows. The constructor starts
 * RaceClasses as an empty HashSet, so a new instance never holds null there.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GlobalRaceClass")]
	public class GlobalRaceClass
	{
		public GlobalRaceClass()
		{
			RaceClasses = new HashSet<RaceClass>();
		}

		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public long ID { get; set; }

		public bool IsActive { get; set; }

		[Required]
		[StringLength(50)]
		public string Name { get; set; }

		public long GlobalRaceClassCategoryID { get; set; }

		public SoftwareEdition SoftwareEdition { get; set; }

		public long OrderNumber { get; set; }

		// Relationships
		public virtual GlobalRaceClassCategory GlobalRaceClassCategory { get; set; }

		public virtual ICollection<RaceClass> RaceClasses { get; set; }
	}
}
