/*
 * Returns a four-part version as major, minor, build and revision, plus api_version,
 * global_table_version and a download_url string.
 */
namespace TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent
{
    public class TorteRexVersionGetCurrentResponse
    {
        public long major { get; set; }
        public long minor { get; set; }
        public long build { get; set; }
        public long revision { get; set; }
        public long api_version { get; set; }
        public long global_table_version { get; set; }
        public string download_url { get; set; }
    }
}
