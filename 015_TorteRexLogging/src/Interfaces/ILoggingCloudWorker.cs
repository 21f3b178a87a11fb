namespace TorteRex.Logging.Interfaces;

/// <summary>
/// <para>Provides an interface for cloud logging operations.</para>
/// <para>Implementations are responsible for sending error logs to the cloud.</para>
/// </summary>
public interface ILoggingCloudWorker
{
	/// <summary>
	/// Receives the subject and the report text built by the logger, header lines included.
	/// </summary>
	void SendErrorLog(string subject, string message);
}
