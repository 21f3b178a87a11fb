/*
 * Concrete class describing one server device: ids, loop, names, network addresses, version,
 * connection and GPS-lost flags, and position.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public class IMYLAPSX2ServerDevice
    {
        public long ID { get; set; }
        public uint LoopID { get; set; }
        public string Name { get; set; }
        public string LoopName { get; set; }
        public string IPAddress { get; set; }
        public string MACAddress { get; set; }
        public string Version { get; set; }
        public bool IsConnected { get; set; }
        public bool IsGPSLostWarning { get; set; }
        public bool IsGPSLostError { get; set; }
        /// <summary>
        /// Each coordinate has a validity flag because a double defaults to 0, so 0 alone cannot
        /// mark a missing value.
        /// </summary>
        public bool IsLongitudeValid { get; set; }
        public double Longitude { get; set; }
        public bool IsLatitudeValid { get; set; }
        public double Latitude { get; set; }
    }
}
