/*
 * Links one driver in one race class at one event to a contingency program, with a flag for
 * whether that entry is verified.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventDriverRaceClassContingencyProgram")]
public class EventDriverRaceClassContingencyProgram
{
    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    public long DriverLID { get; set; }

    public long RaceClassLID { get; set; }

    /// <summary>
    /// Refers to EventContingencyProgram.ID rather than an LID, because that table is keyed by its
    /// ID, which the database does not generate.
    /// </summary>
    public long EventContingencyProgramID { get; set; }

    public bool IsVerified { get; set; }

    public virtual Event Event { get; set; } = null!;

    public virtual Driver Driver { get; set; } = null!;

    public virtual RaceClass RaceClass { get; set; } = null!;

    public virtual EventContingencyProgram EventContingencyProgram { get; set; } = null!;
}
