using Newtonsoft.Json;

namespace TorteRex.CalneVo.Objects.Methods.CalneVoBatch
{
    /// <summary>
    /// One queued sync job; LID ties it to its CalneVoBatchResponseItem.
    /// </summary>
    public class CalneVoBatchRequestItem
    {
        public long LID { get; set; }
        public Enums.CalneVoSyncType CalneVoSyncType { get; set; }
        /// <summary>
        /// parameters holds the call arguments and data holds the request body for the chosen sync
        /// type.
        /// </summary>
        public Dictionary<string, string> parameters { get; set; }
        public object data { get; set; }
    }
}
