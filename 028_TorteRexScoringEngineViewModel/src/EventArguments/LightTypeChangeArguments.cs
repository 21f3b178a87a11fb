/*
 * Event data for a light change on one lane: the prior and new LightType, the lane number, a
 * MicrosecondsUTC time and an IsAdd flag.
 */
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class LightTypeChangeArguments : EventArgs
    {
        public LightType PriorLightType { get; set; } = default!;
        public LightType LightType { get; set; } = default!;
        public long LaneNumber { get; set; }
        public long MicrosecondsUTC { get; set; }
        public bool IsAdd { get; set; }
    }
}
