/*
 * Maps one row of the RaceSetting table to race-screen options: estimated positions, a next-race
 * ticker with its loop length in seconds, and a zoom value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.Model;

[Table("RaceSetting")]
public class RaceSetting
{
   [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
   public long LID { get; set; }

   public bool ShowEstimatedPositions { get; set; }

   public bool ShowNextRaceTicker { get; set; }

   public long NextRaceTickerLoopSeconds { get; set; }

   public long DisplayZoom { get; set; }
}
