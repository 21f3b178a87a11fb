/*
 * Request object that pairs an API key with a vendor key for a chapter lookup.
 */
using Newtonsoft.Json;


namespace TorteRex.CalneVo.Objects.Methods.Chapter.FindChapterFromApiKey
{
    public class FindChapterFromApiKeyRequest
    {
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }
}
