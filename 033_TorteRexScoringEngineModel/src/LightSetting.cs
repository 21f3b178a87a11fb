/*
 * Maps a settings row holding whether the start light covers all lanes, and which start light type
 * is used.
 */
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("LightSetting")]
	public class LightSetting
	{
		[Key]
		public long LID { get; set; }

		public bool IsStartLightForAllLanes { get; set; }

		public LightType StartLightType { get; set; }
	}
}
