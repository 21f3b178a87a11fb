/*
 * Records a transponder assigned to a driver within a race class in the DriverRaceClassTransponder
 * table, with its type, number, car ID and a primary flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.Model
{
    [Table("DriverRaceClassTransponder")]
    public partial class DriverRaceClassTransponder
    {
        [Key]
        public long LID { get; set; }

        public long DriverLID { get; set; }

        public long RaceClassLID { get; set; }

        public TransponderType Type { get; set; }

        /// <summary>
        /// IsPrimary is a plain flag, so nothing in this class limits how many transponders for the
        /// same driver and class are marked primary.
        /// </summary>
        public bool IsPrimary { get; set; }

        public long TransponderNumber { get; set; }

        public long CarID { get; set; }
        public virtual Driver Driver { get; set; }
        public virtual RaceClass RaceClass { get; set; }
    }
}
