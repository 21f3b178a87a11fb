/*
 * Event payload that carries a BatchMax count with a batch request.
 */
namespace TorteRex.CalneVo.Objects.EventArguments
{
    public class RequestCalneVoBatchEventArgs : EventArgs
    {
        public int BatchMax { get; set; }
    }
}
