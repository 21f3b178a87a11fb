/*
 * Describes a contingency program offered for an online-registration event, with a title, an
 * optional description and link, and the driver and race-class entries signed up to it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventContingencyProgram")]
public class EventContingencyProgram
{
    public EventContingencyProgram()
    {
        EventDriverRaceClassContingencyPrograms = new HashSet<EventDriverRaceClassContingencyProgram>();
    }

    /// <summary>
    /// ID is not generated by the database, so each new row must be given its value before it is
    /// saved.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public long ID { get; set; }

    public long OnlineRegistrationEventID { get; set; }

    public string Title { get; set; } = null!;

    public string? Description { get; set; }

    public string? AdditionalInfoURL { get; set; }

    public long? PayoutPositions { get; set; }

    public virtual ICollection<EventDriverRaceClassContingencyProgram> EventDriverRaceClassContingencyPrograms { get; set; }
}
