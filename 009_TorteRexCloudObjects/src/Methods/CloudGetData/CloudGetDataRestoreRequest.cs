/*
 * Requests restore data, sending the API version and a type string.
 */
namespace TorteRex.Cloud.Objects.Methods.CloudGetData
{
    public class CloudGetDataRestoreRequest
    {
        public long   api_version { get; set; }     
        public string type { get; set;}       
    }
}
