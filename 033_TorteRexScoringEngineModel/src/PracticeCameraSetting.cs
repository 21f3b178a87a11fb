/*
 * Maps the practice camera switching settings: an on switch, a trigger file folder of up to 1000
 * characters, an idle camera, a trigger type, seed lap seconds and follow-driver seconds. The
 * constructor starts the switch rule collection empty, so rules can be added to a new setting
 * directly.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("PracticeCameraSetting")]
	public class PracticeCameraSetting
	{
		public PracticeCameraSetting()
		{
			PracticeCameraSwitchSettings = new HashSet<PracticeCameraSwitchSetting>();
		}

		[Key]
		public long LID { get; set; }
		
		public bool IsCameraSwitching { get; set; }

		[StringLength(1000)]
		public string? TriggerFileFolder { get; set; }

		[StringLength(100)]
		public string? IdleCamera { get; set; }

		public CameraSwitchTriggerType CameraSwitchTriggerType { get; set; }

		public decimal SeedLapSeconds { get; set; }

		public long FollowDriverSeconds { get; set; }

		// Relationships
		public virtual ICollection<PracticeCameraSwitchSetting> PracticeCameraSwitchSettings { get; set; }
	}
}
