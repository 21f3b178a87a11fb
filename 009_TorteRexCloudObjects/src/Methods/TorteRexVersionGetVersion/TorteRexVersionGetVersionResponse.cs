/*
 * Returns api_version, global_table_version, a release date and release notes. expiration_date is
 * nullable, so a version without one stays null.
 */
using TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion;
using System;

namespace TorteRex.Cloud.Objects.Methods.TorteRexVersionGetVersion
{
    public class TorteRexVersionGetVersionResponse
    {
        public long api_version { get; set; }
        public long global_table_version { get; set; }
        public DateTime release_date { get; set; }
        public string release_notes { get; set; }
        public DateTime? expiration_date { get; set; }
    }
}
