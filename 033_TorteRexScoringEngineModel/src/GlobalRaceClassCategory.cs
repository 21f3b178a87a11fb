/*
 * Maps a race class category with an application-assigned ID, a name, an edition, a sort order and
 * two child collections. The constructor sets both to empty HashSets, so code can add global race
 * classes or race classes to a new category without null checks.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GlobalRaceClassCategory")]
	public class GlobalRaceClassCategory
	{
		public GlobalRaceClassCategory()
		{
			GlobalRaceClasses = new HashSet<GlobalRaceClass>();
			RaceClasses = new HashSet<RaceClass>();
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
		public virtual ICollection<GlobalRaceClass> GlobalRaceClasses { get; set; }

		public virtual ICollection<RaceClass> RaceClasses { get; set; }
	}
}
