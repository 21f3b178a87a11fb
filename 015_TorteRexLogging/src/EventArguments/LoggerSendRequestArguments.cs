/*
 * Event payload carrying the subject and assembled message of a send request.
 */
using System;

namespace TorteRex.Logging.EventArguments;

public class LoggerSendRequestArguments : EventArgs
{
	public string Subject { get; set; }
	public string Message { get; set; }
}
