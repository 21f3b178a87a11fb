/*
 * Holds the CalneVo integration settings as one row: an on switch, an optional API key and two
 * import toggles.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
	[Table("CalneVoSetting")]
	public class CalneVoSetting
	{
		[Key]
		public long LID { get; set; }

		public bool IsIntegrationOn { get; set; }

		public string? APIKey { get; set; }

		public bool IsImportingTransponders { get; set; }

		public bool IsImportingRounds { get; set; }
	}
}
