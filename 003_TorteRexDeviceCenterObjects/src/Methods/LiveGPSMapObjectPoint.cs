/*
 * A single map point as double latitude and longitude values.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveGPSMapObjectPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
