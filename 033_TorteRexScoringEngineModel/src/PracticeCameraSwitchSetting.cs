/*
 * Maps one camera switch rule of a practice camera setting: its order, a camera name of up to 100
 * characters, a from-to percent range and a sector number.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PracticeCameraSwitchSetting")]
	public class PracticeCameraSwitchSetting
	{
		[Key]
		public long LID { get; set; }
		
		public long PracticeCameraSettingLID { get; set; }
		
		public long OrderNumber { get; set; }

		[StringLength(100)]
		public string? CameraName { get; set; }
		
		public long FromPercent { get; set; }

		public long ToPercent { get; set; }
		
		public long SectorNumber { get; set; }

		// Relationships
		public virtual PracticeCameraSetting PracticeCameraSetting { get; set; }
	}
}
