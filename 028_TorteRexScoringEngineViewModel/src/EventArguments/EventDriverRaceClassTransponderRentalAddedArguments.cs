/*
 * Event data carrying an added EventDriverRaceClassTransponderRental, which holds null until
 * assigned despite its non-nullable type.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class EventDriverRaceClassTransponderRentalAddedArguments : EventArgs
    {
        public EventDriverRaceClassTransponderRental EventDriverRaceClassTransponderRental { get; set; } = default!;
    }
}
