/*
 * Records one driver's registration in one race class at an event. It combines online and local
 * registration data, payment and lateness flags, numbering and color choices, FENNELIX categories
 * and equipment details. It also holds the race entries that belong to the registration.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model;

[Table("EventRegistration")]
public class EventRegistration
{
    /// <summary>
    /// Starts RaceEntries empty so entries can be added to a new registration.
    /// </summary>
    public EventRegistration()
    {
        RaceEntries = new HashSet<RaceEntry>();
    }

    [Key]
    public long LID { get; set; }

    public long EventLID { get; set; }

    public long RaceClassLID { get; set; }

    public long DriverLID { get; set; }

    public bool IsPreRegistered { get; set; }

    public long? OnlineRegistrationID { get; set; }

    public bool IsAlternate { get; set; }

    public bool IsRegistered { get; set; }

    /// <summary>
    /// Online and local registration times are kept apart and are both nullable, so either one can
    /// be missing.
    /// </summary>
    public DateTime? OnlineRegisteredDateTime { get; set; }

    public DateTime? LocalRegisteredDateTime { get; set; }

    public bool IsLate { get; set; }

    public bool IsPaid { get; set; }

    public long? PillNumber { get; set; }

    /// <summary>
    /// Text fields are capped by StringLength, for example 15 characters for RegistrationNumber and
    /// 4 for the frame and tire numbers.
    /// </summary>
    [StringLength(15)]
    public string? RegistrationNumber { get; set; }

    /// <summary>
    /// Null when no region is recorded. The same applies to FENNELIXSkillLevel.
    /// </summary>
    public Region? Region { get; set; }

    public FENNELIXSkillLevel? FENNELIXSkillLevel { get; set; }

    /// <summary>
    /// Three separate FENNELIX flags; nothing in this class stops more than one of them being true.
    /// </summary>
    public bool FENNELIXIsYoungJunior { get; set; }

    public bool FENNELIXIsJunior { get; set; }

    public bool FENNELIXIsMasters { get; set; }

    [StringLength(4)]
    public string? FrameNumber { get; set; }

    [StringLength(4)]
    public string? TireNumber { get; set; }

    [StringLength(100)]
    public string? AdditionalInfo { get; set; }

    [StringLength(100)]
    public string? TeamName { get; set; }

    [StringLength(5)]
    public string? PermanentNumber { get; set; }

    /// <summary>
    /// Both colors are required strings of at most 9 characters, the same limits used in
    /// EventNumberColor and EventFPVFrequency.
    /// </summary>
    [Required]
    [StringLength(9)]
    public string PrimaryColor { get; set; } = null!;

    [Required]
    [StringLength(9)]
    public string SecondaryColor { get; set; } = null!;

    /// <summary>
    /// The manufacturer IDs are plain nullable numbers with no navigation properties here.
    /// </summary>
    public long? GlobalManufacturerID { get; set; }

    public long? GlobalChassisManufacturerID { get; set; }

    public string? ModelName { get; set; }

    public long? ModelYear { get; set; }

    public string? Hometown { get; set; }

    public string? Sponsors { get; set; }

    public virtual Driver Driver { get; set; } = null!;

    public virtual RaceClass RaceClass { get; set; } = null!;

    public virtual Event Event { get; set; } = null!;

    public virtual ICollection<RaceEntry> RaceEntries { get; set; }
}
