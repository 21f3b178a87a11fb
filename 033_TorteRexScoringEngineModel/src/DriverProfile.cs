/*
 * Holds contact and personal details for one driver in the DriverProfile table, tied to Driver
 * through DriverLID. Every field apart from the keys and the Driver reference is optional.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("DriverProfile")]
    public partial class DriverProfile
    {
        [Key]
        public long LID { get; set; }

        public long DriverLID { get; set; }

        /// <summary>
        /// 254 characters matches the commonly used upper bound on an email address length.
        /// </summary>
        [StringLength(254)]
        public string? Email { get; set; }

        [StringLength(50)]
        public string? PhoneNumber { get; set; }

        public DateTime? Birthday { get; set; }

        public Gender? Gender { get; set; }

        [StringLength(100)]
        public string? Address1 { get; set; }

        [StringLength(100)]
        public string? Address2 { get; set; }

        [StringLength(50)]
        public string? City { get; set; }

        /// <summary>
        /// StateID and CountryID are bare nullable IDs; no navigation property for them is declared
        /// in this class.
        /// </summary>
        public long? StateID { get; set; }

        /// <summary>
        /// ZipCode is text of at most 10 characters, room for a ZIP+4 value such as 12345-6789.
        /// </summary>
        [StringLength(10)]
        public string? ZipCode { get; set; }

        public long? CountryID { get; set; }

        public string? EmergencyContactName { get; set; }

        public string? EmergencyContactPhoneNumber { get; set; }

        public string? Hometown { get; set; }

        public long? YearStartedRacing { get; set; }

        public string? Sponsors { get; set; }

        public string? Shoutout { get; set; }

        public virtual Driver Driver { get; set; }
    }
}
