/*
 * Event payload holding the per-item results of a finished batch; the list may be null.
 */
namespace TorteRex.CalneVo.Objects.EventArguments
{
    public class CalneVoBatchCompleteEventArgs : EventArgs
    {
        public List<Methods.CalneVoBatch.CalneVoBatchResponseItem>? CalneVoBatchResponseItems { get; set; }
    }
}
