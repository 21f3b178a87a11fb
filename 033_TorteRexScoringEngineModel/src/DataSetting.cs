/*
 * Stores one row in the DataSetting table holding an optional database backup file path of up to
 * 1000 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("DataSetting")]
    public partial class DataSetting
    {
        [Key]
        public long LID { get; set; }

        [StringLength(1000)]
        public string? DatabaseBackupFilePath { get; set; }
    }
}
