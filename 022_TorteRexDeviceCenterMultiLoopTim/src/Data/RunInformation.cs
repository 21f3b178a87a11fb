/*
 * Holds one run's ID, event name, run name and type as plain settable properties.
 */
using System;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
    public class RunInformation
    {
        public long RunID { get; set; }
        public String EventName { get; set; }
        public String RunName { get; set; }
        public String RunType { get; set; }
    }
}
