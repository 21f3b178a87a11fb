/*
 * Pushes one CloudSeries together with the API version. Unlike CloudPushSeriesResultRequest, it
 * carries no event, driver or manufacturer lists.
 */
using TorteRex.Cloud.Objects.Methods.CloudPushSeries.CloudPushSeriesObjects;

namespace TorteRex.Cloud.Objects.Methods.CloudPushSeries
{
    public class CloudPushSeriesRequest
    {
        public long    api_version { get; set; }
        public CloudSeries  series { get; set; }   
    }

}
