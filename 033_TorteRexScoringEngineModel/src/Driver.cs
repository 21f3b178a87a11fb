/*
 * Maps a driver to the Driver table. A driver has several identifiers: the local key LID, an
 * optional ID, a GUID, PGID and CalneVoPilotID. It also holds name fields, a team, optional
 * picture bytes and an ability value. Nine navigation collections link the driver to memberships,
 * profiles, per-race-class car and transponder details, event contingency programs and transponder
 * rentals, event registrations, practice sessions and series results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("Driver")]
    public partial class Driver
    {
        /// <summary>
        /// Every collection starts as an empty HashSet, so related rows can be added to a new
        /// Driver without null checks.
        /// </summary>
        public Driver()
        {
            DriverMemberships = new HashSet<DriverMembership>();
            DriverProfiles = new HashSet<DriverProfile>();
            DriverRaceClassCarInformations = new HashSet<DriverRaceClassCarInformation>();
            DriverRaceClassTransponders = new HashSet<DriverRaceClassTransponder>();
            EventDriverRaceClassContingencyPrograms = new HashSet<EventDriverRaceClassContingencyProgram>();
            EventDriverRaceClassTransponderRentals = new HashSet<EventDriverRaceClassTransponderRental>();
            EventRegistrations = new HashSet<EventRegistration>();
            PracticeSessions = new HashSet<PracticeSession>();
            SeriesResults = new HashSet<SeriesResult>();
        }

        /// <summary>
        /// LID is the local primary key; ID, PGID and CalneVoPilotID are nullable, so a driver row
        /// can exist before any of them is known.
        /// </summary>
        [Key]
        public long LID { get; set; }

        public long? ID { get; set; }

        /// <summary>
        /// GUID is a non-nullable Guid, and no attribute here assigns it a value.
        /// </summary>
        public Guid GUID { get; set; }

        /// <summary>
        /// Multiple TorteRex databases can have the same driver in them; the PGID is the central ID that links TorteRex databases together as driver records.
        /// </summary>
        public long? PGID { get; set; }

        /// <summary>
        /// The driver ID on the CalneVo web site associated with this driver. CalneVo Pilot page URL is: https://www.calnevo.com/calnevo/pilots/details/[CalneVoPilotID]/
        /// </summary>
        public long? CalneVoPilotID { get; set; }

        public bool IsActive { get; set; }

        [Required]
        [StringLength(25)]
        public string FirstName { get; set; }

        [Required]
        [StringLength(25)]
        public string LastName { get; set; }

        [StringLength(25)]
        public string? NickName { get; set; }

        /// <summary>
        /// AllowEmptyStrings = true lets PhoneticName pass validation as an empty string while
        /// still rejecting null.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [StringLength(75)]
        public string PhoneticName { get; set; }

        [StringLength(100)]
        public string? TeamName { get; set; }

        #region Picture
        /// <summary>
        /// [MaxLength] with no argument asks for the largest size the storage provider allows for
        /// the picture bytes.
        /// </summary>
        [MaxLength]
        public Byte[]? Picture { get; set; }
        #endregion

        /// <summary>
        /// Ability is a plain long with no range attribute.
        /// </summary>
        public long Ability { get; set; }

        /// <summary>
        /// The navigation properties are virtual, so a proxy-based loader can override them to load
        /// related rows lazily.
        /// </summary>
        public virtual ICollection<DriverMembership> DriverMemberships { get; set; }
        public virtual ICollection<DriverProfile> DriverProfiles { get; set; }
        public virtual ICollection<DriverRaceClassCarInformation> DriverRaceClassCarInformations { get; set; }
        public virtual ICollection<DriverRaceClassTransponder> DriverRaceClassTransponders { get; set; }
        public virtual ICollection<EventDriverRaceClassContingencyProgram> EventDriverRaceClassContingencyPrograms { get; set; }
        public virtual ICollection<EventDriverRaceClassTransponderRental> EventDriverRaceClassTransponderRentals { get; set; }
        public virtual ICollection<EventRegistration> EventRegistrations { get; set; }
        public virtual ICollection<PracticeSession> PracticeSessions { get; set; }
        public virtual ICollection<SeriesResult> SeriesResults { get; set; }
    }
}
