/*
 * Maps a settings row with two switches: syncing flag color with the race and automatic X2Link map
 * sync.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("GPSSetting")]
	public class GPSSetting
	{
		[Key]
		public long LID { get; set; }

		public bool IsFlagColorSyncedWithRace { get; set; }

		public bool IsAutomaticX2LinkMapSync { get; set; }
	}
}
