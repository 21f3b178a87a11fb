/*
 * Carries one driver's row in a best-qualifier ranking across combined classes: identity and
 * registrations, per-round results, per-class drops, finishing-position totals, best laps and
 * times, and summed totals. It has no logic, and every list and dictionary starts null until a
 * caller assigns it.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses
{
    public class BestQualifierCombinedClassesResult
    {
        public long DriverLID { get; set; }

        public List<EventRegistration> EventRegistrations { get; set; }

        public long Position { get; set; }

        public string DriverName { get; set; }

        public List<BestQualifierCombinedClassesRoundResult> RoundResults { get; set; }

        public Dictionary<long, string> RaceClassDrops { get; set; } 

        public decimal OverallScore { get; set; }

        public Dictionary<long, long> FinishingPositionTotals { get; set; }

        public Dictionary<long, long> RaceClassBestLaps { get; set; }

        public Dictionary<long, decimal> RaceClassBestTimes { get; set; }

        public string GetFinishingPositionTotalSort { get; set; }

        public long TotalBestLaps { get; set; }

        public decimal TotalBestTime { get; set; }

        public long TotalBest3PositionsLaps { get; set; }

        public decimal TotalBest3PositionsTime { get; set; }
    }
}
