/*
 * Map of a track: its name and a list of LiveGPSMapObject items.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSMap
    {
        public string TrackName { get; set; }
        public List<LiveGPSMapObject> LiveGPSMapObjects { get; set; }
    }
}
