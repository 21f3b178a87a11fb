/*
 * Asks for a lookup by transponder number, sent with api_version, a type string and an optional
 * car_id.
 */
namespace TorteRex.Cloud.Objects.Methods.CloudGetData
{
    public class CloudGetDataTransponderLookupRequest
    {
        public long                                       api_version { get; set; }
        public string                                           type { get; set; } 
        public CloudGetDataTransponderLookupRequestData        data { get; set; }
    }

    public class CloudGetDataTransponderLookupRequestData
    {
        public long     transponder_number { get; set; }
        /// <summary>
        /// Left null when no car is given.
        /// </summary>
        public long?    car_id { get; set; }
    }
}
