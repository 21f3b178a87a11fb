/*
 * Generic event payload that wraps one response object of type T.
 */
namespace TorteRex.CalneVo.Objects.EventArguments
{
    public class CalneVoResponseEventArgs<T> : EventArgs
    {
        public T Response { get; set; }
    }
}
