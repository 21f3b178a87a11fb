/*
 * Stores the primary and secondary colors for a car number at an event; unlike the other child
 * rows, it has only the EventLID column and no Event navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventNumberColor")]
public class EventNumberColor
{
    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    public long Number { get; set; }

    [Required]
    [StringLength(9)]
    public string PrimaryColor { get; set; } = null!;

    [Required]
    [StringLength(9)]
    public string SecondaryColor { get; set; } = null!;
}
