/*
 * Object model for a track configuration document: a version number plus arrays of paths, lines
 * and sectors, each item carrying an id and a name. Property names are lowercase, and default
 * System.Text.Json settings match names case-sensitively, so they bind to lowercase JSON keys.
 */
using System.Text;
using System.Text.Json.Serialization;

namespace TorteRex.Decoder.Objects.Data
{
    public class TrackConfigurationInfo
    {
        public int version { get; set; }
        public TrackConfigurationInfoPath[] paths { get; set; }
        public TrackConfigurationInfoLine[] lines { get; set; }
        public TrackConfigurationInfoSector[] sectors { get; set; }
    }

    public class TrackConfigurationInfoLine
    {
        public int id { get; set; }
        public string name { get; set; }
        public double[] start { get; set; }
        public double[] end { get; set; }
        public string type { get; set; }
    }

    public class TrackConfigurationInfoPath
    {
        public int id { get; set; }
        public string name { get; set; }
        public double width { get; set; }
        public string type { get; set; }
        public bool closed { get; set; }
        /// <summary>
        /// Jagged array with one inner array per point; nothing here fixes how many numbers a point
        /// holds.
        /// </summary>
        public double[][] coordinates { get; set; }
    }

    public class TrackConfigurationInfoSector
    {
        public int id { get; set; }
        public string name { get; set; }
        public string shortname { get; set; }
        public double[] coordinate { get; set; }
        public int path { get; set; }
    }
}
