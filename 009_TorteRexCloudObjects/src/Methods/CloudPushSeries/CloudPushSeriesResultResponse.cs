/*
 * An empty reply type for the series result push, with no fields.
 */
namespace TorteRex.Cloud.Objects.Methods.CloudPushSeries
{
    public class CloudPushSeriesResultResponse
    {
        
    }
}
