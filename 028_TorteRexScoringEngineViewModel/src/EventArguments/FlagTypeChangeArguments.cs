/*
 * Event data for a flag change: the prior and new FlagType, a MicrosecondsUTC time, and whether a
 * timeline record is being added.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class FlagTypeChangeArguments : EventArgs
    {
        public FlagType PriorFlagType { get; set; } = default!;
        public FlagType FlagType { get; set; } = default!;
        public long MicrosecondsUTC { get; set; }
        public bool IsAddingTimelineRecord { get; set; }
    }
}
