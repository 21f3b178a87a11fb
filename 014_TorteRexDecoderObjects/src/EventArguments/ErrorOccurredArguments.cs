/*
 * A title and message pair, the two strings that OnErrorOccurred and OnCriticalAlertReceived take.
 */
using System;
using System.Text;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class ErrorOccurredArguments : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
