/*
 * Asks about one specific version, sending software_edition, product and the four parts major,
 * minor, build and revision as longs.
 */
namespace TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion
{
    public class TorteRexVersionGetVersionRequest
    {
        public long software_edition { get; set; }

        public string product { get; set; }
        public long major { get; set; }
        public long minor { get; set; }
        public long build { get; set; }
        public long revision { get; set; }
    }
}
