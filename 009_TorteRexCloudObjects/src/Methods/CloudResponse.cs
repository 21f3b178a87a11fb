/*
 * Generic reply wrapper of state, error and a data payload of type T. It has the same shape as
 * CloudBatchResponse, but the caller chooses the data type.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudResponse<T>
    {
        public int state { get; set; }
        public T data { get; set; }
        public CloudError error { get; set; }

    }
}
