/*
 * Maps a single settings row holding whether flag options are visible.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("FlagSetting")]
	public class FlagSetting
	{
		[Key]
		public long LID { get; set; }

		public bool IsFlagOptionsVisible { get; set; }
	}
}
