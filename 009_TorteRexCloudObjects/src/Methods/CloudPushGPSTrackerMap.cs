/*
 * The request carries api_version, a track name, js_code as a string and is_primary as a long. The
 * response defines no fields.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudPushGPSTrackerMapRequest
    {
        public long api_version { get; set; }
        public string track_name { get; set; }
        public string js_code { get; set; }
        public long is_primary { get; set; }
    }

    public class CloudPushGPSTrackerMapResponse
    {

    }
}
