/*
 * Maps one row of the PracticeSetting table to practice-screen options: a display mode, a row
 * count, a next-race ticker switch with its loop length in seconds, and a zoom value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.Model;

[Table("PracticeSetting")]
public class PracticeSetting
{
   [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
   public long LID { get; set; }

   /// <summary>
   /// Stored in the column PracticeDisplayModeID, as set in RaceVisionDbContext.OnModelCreating.
   /// </summary>
   public PracticeDisplayMode PracticeDisplayMode { get; set; }

   public long RowsDisplayed { get; set; }

   public bool ShowNextRaceTicker { get; set; }

   public long NextRaceTickerLoopSeconds { get; set; }

   public long DisplayZoom { get; set; }
}
