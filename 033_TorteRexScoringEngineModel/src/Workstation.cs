/*
 * Entity for a workstation record with an optional name and a required MAC address code of up to
 * twelve characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    [Table("Workstation")]
    public class Workstation
    {
        /// <summary>
        /// The application sets the key; the database does not generate it.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long ID { get; set; }

        [StringLength(30)]
        public string? Name { get; set; }

        [Required]
        [StringLength(12)]
        public string? MACAddressCode { get; set; }
    }
}
