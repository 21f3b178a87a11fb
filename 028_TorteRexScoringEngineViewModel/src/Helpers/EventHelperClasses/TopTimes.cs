/*
 * Holds one row of timing results for a registration: driver, colors, class, round and lap-time
 * figures, each figure kept as display text beside a numeric Sort value.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses
{
    public class TopTimes
    {

        /// <summary>
        /// Has no initializer, so it stays 0 until assigned.
        /// </summary>
        public long Position { get; set; }
        public long EventRegistrationLID { get; set; } = 0;
        /// <summary>
        /// Nullable, unlike EventRegistrationLID, so a row without a driver keeps null rather than
        /// 0.
        /// </summary>
        public long? DriverLID { get; set; } = null;
        public string DriverName { get; set; }
        public string Number { get; set; }
        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public long? RaceClassLID { get; set; } = null;
        public string RaceClassColor { get; set; }
        public string RaceClassName { get; set; }
        public long RoundTypeOrderNumber { get; set;} = 0;
        public string RoundDisplay { get; set; }
        /// <summary>
        /// These three Sort properties, with SortLaps and SortTime, start as false or 0 until set.
        /// </summary>
        public bool SortIsDisqualified { get; set; }= false;
        public string Result { get; set; }
        public string ResultWithRoundTypeOrderNumber { get; set; }
        public long SortLaps { get; set; }= 0;
        public decimal SortTime { get; set; }= 0;
        /// <summary>
        /// Each text property from here down has a matching decimal Sort property for the same
        /// figure; any left unset stays 0.
        /// </summary>
        public string HoleShot { get; set; }
        public decimal SortHoleShot { get; set; } = 0;
        public string FastestLap { get; set; }
        public decimal SortFastestLap { get; set; } = 0;
        public string SecondFastestLap { get; set; }
        public decimal SortSecondFastestLap { get; set; } = 0;
        public string ThirdFastestLap { get; set; }
        public decimal SortThirdFastestLap { get; set; } = 0;
        public string Top2Consecutive { get; set; }
        public decimal SortTop2Consecutive { get; set; } = 0;
        public string Top3Consecutive { get; set; }
        public decimal SortTop3Consecutive { get; set; } = 0;
        public string AverageLap { get; set; }
        public decimal SortAverageLap { get; set; } = 0;
        public string Top5Average { get; set; }
        public decimal SortTop5Average { get; set; } = 0;
    }
}
