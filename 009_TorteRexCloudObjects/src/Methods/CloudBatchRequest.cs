/*
 * Shapes a batch call as one api_version plus a list of items; each item is tagged with sid and
 * type and carries its payload in data, typed as object so any payload can be attached.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudBatchRequest
    {
        public long api_version { get; set; }
        public List<CloudBatchRequestItem> items { get; set; }
   }

    public class CloudBatchRequestItem
    {
        public long sid { get; set; }
        public string type { get; set; }
        public object data { get; set; }
    }
}
