using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	/// <summary>
	/// Broadcast output settings; each target (two syncs and local files) has its own switch.
	/// </summary>
	[Table("AlvedorBroadcastSetting")]
	public class AlvedorBroadcastSetting
	{
		[Key]
		public long LID { get; set; }

		/// <summary>
		/// We want to start playing on the next race, without driver or director's interaction. This setting will prepare the system for this action.
		/// </summary>
		public bool IsAutoStart { get; set; }

		public long RefreshSeconds { get; set; }

		public bool IsAlvedorDataverseSyncEnabled { get; set; }

		public bool IsTorteRexCloudSyncEnabled { get; set; }

		public bool IsLocalFileCreationEnabled { get; set; }

		/// <summary>
		/// No length limit is declared, so any path length can be stored.
		/// </summary>
		public string? LocalFileCreationFolder { get; set; }
	}
}
