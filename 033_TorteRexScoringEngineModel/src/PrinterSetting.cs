/*
 * Entity for the PrinterSetting table: printer names and copy counts for the primary, secondary
 * and receipt printers, page sizes for the first two, and flags for which outputs print
 * automatically.
 */
using TorteRex.ScoringEngine.Model.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TorteRex.ScoringEngine.Model
{
    [Table("PrinterSetting")]
    public class PrinterSetting
    {
        [Key]
        public long LID { get; set; }
        /// <summary>
        /// Printer names are nullable and capped at 1000 characters; null means no printer is
        /// stored for that slot.
        /// </summary>
        [StringLength(1000)]
        public string? PrimaryPrinter { get; set; }
        /// <summary>
        /// Copy counts are longs with no range attribute, so the model itself places no bounds on
        /// them.
        /// </summary>
        public long PrimaryPrinterNumberOfCopies { get; set; }
        public PrinterPageSize PrimaryPrinterPageSize { get; set; }
        [StringLength(1000)]
        public string? SecondaryPrinter { get; set; }
        public long SecondaryPrinterNumberOfCopies { get; set; }
        public PrinterPageSize SecondaryPrinterPageSize { get; set; }
        [StringLength(1000)]
        public string? ReceiptPrinter { get; set; }
        public long ReceiptPrinterNumberOfCopies { get; set; }
        /// <summary>
        /// Each auto-print flag is an independent boolean, so any combination of outputs can be set
        /// to print automatically.
        /// </summary>
        public bool IsUsingMinimumInk { get; set; }
        public bool IsPracticeSessionAutoPrinting { get; set; }
        public bool IsCompletedControlledPracticeSessionAutoPrinting { get; set; }
        public bool IsLineupCreationAutoPrinting { get; set; }
        public bool IsLineupBumpUpsAutoPrinting { get; set; }
        public bool IsRaceResultAutoPrinting { get; set; }
        public bool IsRaceResultEditorAutoPrinting { get; set; }
        public bool IsReceiptPracticeSessionAutoPrinting { get; set; }
        public bool IsReceiptRaceResultAutoPrinting { get; set; }
        public bool IsReceiptSpeedTrapAlertAutoPrinting { get; set; }
    }
}
