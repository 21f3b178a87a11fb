/*
 * Event data carrying an added DriverRaceClassTransponder, which is null until set despite its
 * non-nullable type.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class DriverRaceClassTransponderAddedArguments : EventArgs
    {
        public DriverRaceClassTransponder DriverRaceClassTransponder { get; set; } = default!;
    }
}
