/*
 * Returns a nullable gid, which stays null when no value is set.
 */
namespace TorteRex.Cloud.Objects.Methods.CloudPushSeries
{
    public class CloudPushSeriesResponse
    {
        public long? gid { get; set; }
    }
}
