/*
 * Carries one entry's identity and start data as settable properties, exposed through the
 * IEntryInformation interface.
 */
using System;
using System.Collections.Generic;

using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module.Data
{
    public class EntryInformation : IEntryInformation
    {
        public long ResultID { get; set; }
        public String CompetitorNumber { get; set; }
        public long UniqueIdentifier { get; set; }
        public String DriverName { get; set; }
        public long StartPosition { get; set; }
        /// <summary>
        /// Starts as null rather than an empty list, so a list must be assigned before anything is
        /// added to it.
        /// </summary>
        public List<String> Fields { get; set; }
    }
}
