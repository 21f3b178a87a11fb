/*
 * Maps a chassis manufacturer entry with an application-assigned ID, an active flag, a required
 * name of at most 50 characters and a software edition.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GlobalChassisManufacturer")]
	public class GlobalChassisManufacturer
	{
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public long ID { get; set; }

		public bool IsActive { get; set; }

		[Required]
		[StringLength(50)]
		public string Name { get; set; }

		public SoftwareEdition SoftwareEdition { get; set; }
	}
}
