/*
 * Holds a navigation option type and an optional replay start and end, both nullable microsecond
 * values.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSViewNavigationOptions
    {
        public GPSViewNavigationOptionType Type { get; set; }
        public long? ReplayFromMicrosecondsUTC { get; set; }
        public long? ReplayToMicrosecondsUTC { get; set; }
    }
}
