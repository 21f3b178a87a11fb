/*
 * Response for estimated positions: an IsDelta flag, sort text, a visibility flag for the
 * estimated final position, race class color and name, and the list of LiveEstimatedPosition rows.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveEstimatedPositionResponse : MethodResponseBase
    {
        public bool IsDelta { get; set; }
        public string EstimatedPositionSortText { get; set; }
        public bool IsEstimatedFinalPositionVisible { get; set; }
        public string EstimatedPositionRaceClassColor { get; set; }
        public string EstimatedPositionRaceClassName { get; set; }
        public List<LiveEstimatedPosition> LiveEstimatedPositions { get; set; }
    }
}
