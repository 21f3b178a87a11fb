/*
 * Describes one FPV video frequency assigned for an event, given as an optional band and channel
 * plus a frequency, with polarity, display order, color and an optional grid position.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventFPVFrequency")]
public class EventFPVFrequency
{
    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    [StringLength(3)]
    public string? Band { get; set; }

    public long? Channel { get; set; }

    /// <summary>
    /// Required has no effect on a non-nullable long, which always holds a value, so a frequency of
    /// zero still passes validation.
    /// </summary>
    [Required]
    public long Frequency { get; set; }

    public PolarityType PolarityType { get; set; }

    public long OrderNumber { get; set; }

    [Required]
    [StringLength(9)]
    public string Color { get; set; } = null!;

    public long? GridPosition { get; set; }

    public virtual Event Event { get; set; } = null!;
}
