/*
 * One drawable map object with LID, name, a LiveGPSMapObjectType, a color string, thickness and
 * opacity as doubles, and its list of latitude-longitude points.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSMapObject
    {
        public long LID { get; set; }
        public string Name { get; set; }
        public LiveGPSMapObjectType LiveGPSMapObjectType { get; set; }
        public string Color { get; set; }
        public double Thickness { get; set; }
        public double Opacity { get; set; }
        public List<LiveGPSMapObjectPoint> LiveGPSMapObjectPoints { get; set; }
    }
}
