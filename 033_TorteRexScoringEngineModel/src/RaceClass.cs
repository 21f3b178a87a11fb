/*
 * Entity for the RaceClass table: a named, colored class that races and practice sessions belong
 * to. It links up to a global class and a global category. It also holds child collections for
 * transponders, car information, rentals, contingency programs, event settings, registrations,
 * sessions, races and default settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("RaceClass")]
    public class RaceClass
    {
        /// <summary>
        /// Starts all nine child collections as empty HashSets, so a new class can gather related
        /// rows before it is saved.
        /// </summary>
        public RaceClass()
        {
            DriverRaceClassCarInformations = new HashSet<DriverRaceClassCarInformation>();
            DriverRaceClassTransponders = new HashSet<DriverRaceClassTransponder>();
            EventDriverRaceClassContingencyPrograms = new HashSet<EventDriverRaceClassContingencyProgram>();
            EventDriverRaceClassTransponderRentals = new HashSet<EventDriverRaceClassTransponderRental>();
            EventRaceClassSettings = new HashSet<EventRaceClassSetting>();
            EventRegistrations = new HashSet<EventRegistration>();
            PracticeSessions = new HashSet<PracticeSession>();
            Races = new HashSet<Race>();
            RaceClassDefaultSettings = new HashSet<RaceClassDefaultSetting>();
        }

        /// <summary>
        /// LID is the local key; ID, AlvedorID, GUID and ImportID are other identifiers.
        /// </summary>
        [Key]
        public long LID { get; set; }
        public long? ID { get; set; }
        public long? AlvedorID { get; set; }
        public Guid GUID { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Name and Color are Required, so EF maps them to non-null columns and validation rejects
        /// null. Name is capped at 75 characters and Color at 9, while Abbreviation has no length
        /// attribute.
        /// </summary>
        [Required]
        [StringLength(75)]
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        [Required]
        [StringLength(9)]
        public string Color { get; set; }
        [StringLength(500)]
        public string Notes { get; set; }
        /// <summary>
        /// GlobalRaceClassCategoryID is non-nullable, so the category link is required;
        /// GlobalRaceClassID is nullable, so the global class link is optional.
        /// </summary>
        public long GlobalRaceClassCategoryID { get; set; }
        public long? GlobalRaceClassID { get; set; }
        public long? ImportID { get; set; }

        public virtual ICollection<DriverRaceClassCarInformation> DriverRaceClassCarInformations { get; set; }
        public virtual ICollection<DriverRaceClassTransponder> DriverRaceClassTransponders { get; set; }
        public virtual ICollection<EventDriverRaceClassContingencyProgram> EventDriverRaceClassContingencyPrograms { get; set; }
        public virtual ICollection<EventDriverRaceClassTransponderRental> EventDriverRaceClassTransponderRentals { get; set; }
        public virtual ICollection<EventRaceClassSetting> EventRaceClassSettings { get; set; }
        public virtual ICollection<EventRegistration> EventRegistrations { get; set; }
        public virtual GlobalRaceClass GlobalRaceClass { get; set; }
        public virtual GlobalRaceClassCategory GlobalRaceClassCategory { get; set; }
        public virtual ICollection<PracticeSession> PracticeSessions { get; set; }
        public virtual ICollection<Race> Races { get; set; }
        public virtual ICollection<RaceClassDefaultSetting> RaceClassDefaultSettings { get; set; }
    }
}
