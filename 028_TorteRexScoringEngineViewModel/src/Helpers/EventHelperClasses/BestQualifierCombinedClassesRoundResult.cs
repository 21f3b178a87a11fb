/*
 * One round's entry for a driver in that ranking: class, round order number, overall and in-class
 * positions, laps, time, points, and IsComplete and IsDropped flags.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses
{
    public class BestQualifierCombinedClassesRoundResult
    {
        public long RaceClassLID { get; set; }

        public long RoundTypeOrderNumber { get; set; }

        public long FinalPositionOverall { get; set; }

        public long FinalPositionInClass { get; set; }

        public long Laps { get; set; }

        public decimal Time { get; set; }

        public bool IsComplete { get; set; }

        public decimal Points { get; set; }

        public bool IsDropped { get; set; }
    }
}
