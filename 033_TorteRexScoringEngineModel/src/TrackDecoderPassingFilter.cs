/*
 * Maps a TrackDecoderPassingFilter row: a filter type over a number range, belonging to one track
 * through TrackLID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
	[Table("TrackDecoderPassingFilter")]
	public class TrackDecoderPassingFilter
	{
		[Key]
		public long LID { get; set; }

		public long TrackLID { get; set; }

		public TrackDecoderPassingFilterType Type { get; set; }

		public long NumberFrom { get; set; }

		public long NumberTo { get; set; }

		/// <summary>
		/// AllowEmptyStrings lets an empty Notes pass Required, while null still fails.
		/// </summary>
		[Required(AllowEmptyStrings = true)]
		public string Notes { get; set; }

		public virtual Track Track { get; set; }
	}
}
