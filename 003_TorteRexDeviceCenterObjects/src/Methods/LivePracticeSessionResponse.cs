/*
 * Response with an IsDelta flag and the list of LivePracticeSession records, null unless assigned.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LivePracticeSessionResponse : MethodResponseBase
    {
        public bool IsDelta { get; set; }
        public List<LivePracticeSession> LivePracticeSessions { get; set; }
    }
}
