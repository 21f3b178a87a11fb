/*
 * Pairs a qualifying Round with the points earned in it.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses
{
    public class QualifyingResult 
    {
        public Round Round { get; set; }

        public decimal Points { get; set; }
    }
}
