/*
 * Entity for the RaceAdjustment table: one adjustment to a race entry, joined by RaceEntryLID. It
 * names its type and target field and carries a required whole number, an optional decimal, a note
 * of up to 100 characters and a UTC time.
 */
using TorteRex.TimingEngine.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("RaceAdjustment")]
    public class RaceAdjustment
    {
        [Key]
        public long LID { get; set; }
        public long RaceEntryLID { get; set; }
        public AdjustmentType AdjustmentType { get; set; }
        public AdjustmentFieldType AdjustmentFieldType { get; set; }
        public long LongNumber { get; set; }
        public decimal? DecimalNumber { get; set; }
        [StringLength(100)]
        public string Notes { get; set; }
        public DateTime DateTimeUTC { get; set; }

        public virtual RaceEntry RaceEntry { get; set; }
    }
}
