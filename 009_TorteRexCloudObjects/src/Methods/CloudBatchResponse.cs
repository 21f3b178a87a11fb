/*
 * Holds a batch reply: an overall state, data holding the list of items, and an error. Each item
 * carries sid and type like a request item, plus its own state, gid and error, so one item can
 * fail while others succeed.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudBatchResponse
    {
        public int state { get; set; }
        public CloudBatchResponseData data { get; set; }
        public CloudError error { get; set; }

    }

    public class CloudBatchResponseData
    {
        public List<CloudBatchResponseDataItem> items { get; set; }
    }

    public class CloudBatchResponseDataItem
    {
        public long sid { get; set; }
        public int state { get; set; }
        public string type { get; set; }
        public long gid { get; set; }
        public CloudError error { get; set; } 
    }    
}
