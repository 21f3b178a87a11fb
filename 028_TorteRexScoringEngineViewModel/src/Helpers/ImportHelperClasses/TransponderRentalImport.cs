/*
 * One rental transponder entry: its Color and Number, the TransponderNumber it carries, and an
 * InUse flag.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses
{
    public class TransponderRentalImport
    {
        public TransponderRentalColor Color { get; set; }

        public long Number { get; set; }

        public long TransponderNumber { get; set; }

        public bool InUse { get; set; }
    }
}
