/*
 * Maps country reference rows to the Country table. Each row has a name, two- and three-letter
 * abbreviations, optional coordinates and the accounts linked to that country.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("Country")]
    public partial class Country
    {
        /// <summary>
        /// The constructor seeds Accounts with an empty HashSet, so code can add accounts straight
        /// away without a null check.
        /// </summary>
        public Country()
        {
            Accounts = new HashSet<Account>();
        }

        /// <summary>
        /// DatabaseGeneratedOption.None means the database does not generate ID, so each inserted
        /// row must already carry its own value.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long ID { get; set; }

        [Required]
        [StringLength(75)]
        public string Name { get; set; }

        [Required]
        [StringLength(2)]
        public string Abbreviation { get; set; }

        [StringLength(3)]
        public string AbbreviationThreeLetter { get; set; }

        public decimal? Longitude { get; set; }

        public decimal? Latitude { get; set; }

        public virtual ICollection<Account> Accounts { get; set; }
    }
}
