/*
 * Maps one row of TimingColorSetting: two chase-grouping thresholds in seconds, each followed by
 * its color, plus fifteen colors for timing states such as idle, invalid lap, final lap and race
 * complete.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.RaceVision.Model;

[Table("TimingColorSetting")]
public class TimingColorSetting
{
   /// <summary>
   /// No generation option is declared here, so EF Core's key conventions decide how LID is
   /// assigned.
   /// </summary>
   [Key]
   public long LID { get; set; }

   /// <summary>
   /// Threshold in seconds paired with ChaseGroupingsFirstColor; ChaseGroupingsSecondSeconds pairs
   /// the same way with its own color.
   /// </summary>
   public long ChaseGroupingsFirstSeconds { get; set; }

   /// <summary>
   /// Required makes each color column non-nullable and StringLength sets a nine-character maximum
   /// in the model; RaceVisionDbContext also marks every color here as non-Unicode.
   /// </summary>
   [Required]
   [StringLength(9)]
   public string ChaseGroupingsFirstColor { get; set; } = null!;

   public long ChaseGroupingsSecondSeconds { get; set; }

   [Required]
   [StringLength(9)]
   public string ChaseGroupingsSecondColor { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorIdle { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorNotCheckedIn { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorLapCrossed { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorInvalidLap { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorExceededTime { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorLastLapFastest { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorLastLapBad { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorFastestLapOfRace { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorSectorActive { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorSegmentActive { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorJokerLaneActive { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorPitLaneActive { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorFinalLap { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorLapCrossedForFinish { get; set; } = null!;

   [Required]
   [StringLength(9)]
   public string ColorRaceComplete { get; set; } = null!;
}
