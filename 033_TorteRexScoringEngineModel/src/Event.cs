/*
 * Describes one race event as an entity mapped to the Event table: identifiers from several
 * outside systems, schedule and status flags, the rule choices for seeding, qualifying and
 * tie-breaking, and collections of the rows recorded for the event. The child classes in this
 * model point back to it through an EventLID column and an Event navigation. That makes this class
 * the root that registrations, race-class settings, transponder rentals and contingency entries
 * hang from.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("Event")]
public class Event
{
    /// <summary>
    /// Starts six of the child collections as empty HashSets, so children can be added to a new
    /// Event before it is saved or loaded.
    /// </summary>
    public Event()
    {
        EventDriverRaceClassContingencyPrograms = new HashSet<EventDriverRaceClassContingencyProgram>();
        EventDriverRaceClassTransponderRentals = new HashSet<EventDriverRaceClassTransponderRental>();
        EventRaceClassSettings = new HashSet<EventRaceClassSetting>();
        EventRegistrations = new HashSet<EventRegistration>();
        EventTimeTables = new HashSet<EventTimeTable>();
        Rounds = new HashSet<Round>();
    }

    /// <summary>
    /// LID, not ID, is the primary key; ID and the other nullable identifiers may be absent and are
    /// not keys here.
    /// </summary>
    [Key]
    public long LID { get; set; }

    public long? ID { get; set; }

    public long? AlvedorID { get; set; }

    public Guid GUID { get; set; }

    public long? OnlineRegistrationEventID { get; set; }

    public long? SMXRegistrationEventID { get; set; }

    public bool IsSMXUsingPreEntryList { get; set; }

    public long? CalneVoRaceID { get; set; }

    public CalneVoRaceType? CalneVoRaceType { get; set; }

    /// <summary>
    /// TrackLID is not nullable, so every event must belong to a track.
    /// </summary>
    public long TrackLID { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// Name is required and limited to 50 characters; the null! initializer only silences the
    /// nullable warning, so Name stays null until it is assigned.
    /// </summary>
    [Required]
    [StringLength(50)]
    public string Name { get; set; } = null!;

    public DateTime StartDateTime { get; set; }

    public DateTime EndDateTime { get; set; }

    public EventType Type { get; set; }

    public MainSeedingType MainSeedingType { get; set; }

    public long BestNumberOfQualifyingRounds { get; set; }

    public long QualifyingRoundsToComplete { get; set; }

    public MainSeedingTieBreakerRule MainSeedingTieBreakerRule { get; set; }

    public bool IsUsingSuperPole { get; set; }

    public bool IsUsingLastChanceQualifier { get; set; }

    public CombinedClassesTieBreakerRule CombinedClassesTieBreakerRule { get; set; }

    public LetterDoubleMainResultTieBreakerRule LetterDoubleMainResultTieBreakerRule { get; set; }

    public LetterTripleMainResultTieBreakerRule LetterTripleMainResultTieBreakerRule { get; set; }

    public BracketLastMainResultTieBreakerRule BracketLastMainResultTieBreakerRule { get; set; }

    public bool IsRequiredActiveMembership { get; set; }

    public OnlineRegistrationSyncType OnlineRegistrationSyncType { get; set; }

    public bool IsUsingLateRegistrationTracking { get; set; }

    public bool IsUsingRegistrationNumbers { get; set; }

    public bool IsUsingNumberColors { get; set; }

    public bool IsUsingPermanentCarNumbers { get; set; }

    public bool IsKeepSameCarNumbersByDefault { get; set; }

    public TransponderRentalDistributionType TransponderRentalDistributionType { get; set; }

    public bool IsRaceStationEventTransponderAddingAllowed { get; set; }

    public bool IsComplete { get; set; }

    public bool IsAutoIsOfficial { get; set; }

    [StringLength(50)]
    public string? IsAutoOfficialSignature { get; set; }

    /// <summary>
    /// Navigation to the owning track, paired with TrackLID.
    /// </summary>
    public virtual Track Track { get; set; } = null!;

    /// <summary>
    /// The collections below hold child rows; those shown in this model carry an EventLID and an
    /// Event navigation back to this class.
    /// </summary>
    public virtual ICollection<EventDriverRaceClassContingencyProgram> EventDriverRaceClassContingencyPrograms { get; set; }

    public virtual ICollection<EventDriverRaceClassTransponderRental> EventDriverRaceClassTransponderRentals { get; set; }

    public virtual ICollection<EventFPVFrequency> EventFPVFrequencies { get; set; } = null!;

    public virtual ICollection<EventRaceClassSetting> EventRaceClassSettings { get; set; }

    public virtual ICollection<EventRegistration> EventRegistrations { get; set; }

    public virtual ICollection<EventTimeTable> EventTimeTables { get; set; }

    public virtual ICollection<Round> Rounds { get; set; }

    public virtual ICollection<SeriesEvent> SeriesEvents { get; set; } = null!;

    public virtual ICollection<SeriesEventResult> SeriesEventResults { get; set; } = null!;
}
