/*
 * Stores one row of archive options in the ArchiveSetting table: flags for which session and
 * result kinds are archived, and, for each export format (PDF, PNG, Excel, Word), a create flag
 * with its target folder.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("ArchiveSetting")]
    public class ArchiveSetting
    {
        [Key] 
        public long LID { get; set; }

        public bool IsPracticeDriverSessionArchived { get; set; }
        public bool IsControlledPracticeSessionArchived { get; set; }
        public bool IsLineupArchived { get; set; }
        public bool IsRaceResultArchived { get; set; }
        public bool IsRaceResultEditorArchived { get; set; }
        public bool IsPDFCreated { get; set; }
        /// <summary>
        /// Each folder path is capped at 1000 characters; nothing here ties a folder to its create
        /// flag, so a flag can be true while its folder is null.
        /// </summary>
        [StringLength(1000)]
        public string? PDFFolder { get; set; }
        public bool IsPNGCreated { get; set; }
        [StringLength(1000)]
        public string? PNGFolder { get; set; }
        public bool IsExcelCreated { get; set; }
        [StringLength(1000)]
        public string? ExcelFolder { get; set; }
        public bool IsWordCreated { get; set; }
        [StringLength(1000)]
        public string? WordFolder { get; set; }
    }
}
