/*
 * Result of one batch job: IsError flags a failure, and ErrorMessage may be null.
 */
using Newtonsoft.Json;

namespace TorteRex.CalneVo.Objects.Methods.CalneVoBatch
{
    public class CalneVoBatchResponseItem
    {
        public long LID { get; set; }
        public bool IsError { get; set; }
        public string? ErrorMessage { get; set; }
    }
}
