/*
 * Records one transponder rented to a driver for a race class at an event: its type and color, its
 * numbers, and whether it is in use, paid for and returned.
 */
using TorteRex.TimingEngine.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventDriverRaceClassTransponderRental")]
public class EventDriverRaceClassTransponderRental
{
    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    public long DriverLID { get; set; }

    public long RaceClassLID { get; set; }

    public TransponderType Type { get; set; }

    public TransponderRentalColor Color { get; set; }

    public long Number { get; set; }

    public long TransponderNumber { get; set; }

    public bool InUse { get; set; }

    public bool IsPaid { get; set; }

    public bool IsReturned { get; set; }

    /// <summary>
    /// Null until a return time is recorded; IsReturned is stored as its own column, and this class
    /// does not keep the two in step.
    /// </summary>
    public DateTime? ReturnedDateTime { get; set; }

    public virtual Event Event { get; set; } = null!;

    public virtual Driver Driver { get; set; } = null!;

    public virtual RaceClass RaceClass { get; set; } = null!;
}
