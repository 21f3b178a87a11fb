/*
 * A process-wide static logger that writes entries to a local text file and raises an event that
 * asks subscribers to send them onward. Callers set context once through the write-only
 * properties, and each call falls back to these shared values. LogAndSend writes to the file first
 * and then raises the send request, so the local entry exists even if sending does nothing. File
 * appends are serialized by one lock, and every failure is swallowed, so logging never throws to
 * the caller.
 */
using System;
using System.IO;
using System.Text;
using TorteRex.Logging.EventArguments;

namespace TorteRex.Logging;

public static class Logger
{
	/* Fields */
	private static string _versionNumber;
	/// <summary>
	/// Nullable so SendLog can fall back to it when a call passes null, and an unset value prints
	/// as an empty field.
	/// </summary>
	private static long? _accountID;
	private static long? _workstationID;

	private static string _databaseFileName;

	private static string _externalIP;
	private static string _internalIP;
	private static string _operatingSystem;

	/// <summary>
	/// A single lock shared by every log file, so appends from different threads never interleave,
	/// even across files.
	/// </summary>
	private static readonly object _locker = new();

	/// <summary>
	/// While unset or blank, both WriteLog overloads return at once and nothing reaches disk.
	/// </summary>
	private static string _logPathName;

	/* Properties */
	public static string VersionNumber
	{
		set { _versionNumber = value; }
	}

	public static long AccountID
	{
		set { _accountID = value; }
	}

	public static long WorkstationID
	{
		set { _workstationID = value; }
	}

	public static string DatabaseFileName
	{
		set { _databaseFileName = value; }
	}

	public static string ExternalIP
	{
		set { _externalIP = value; }
	}

	public static string InternalIP
	{
		set { _internalIP = value; }
	}

	public static string OperatingSystem
	{
		set { _operatingSystem = value; }
	}

	public static string LogPathName
	{
		set { _logPathName = value; }
	}

	/* Public Methods */
	public static void LogAndSend(string subject, string message, string logFileName = "ErrorLog.txt")
	{
		WriteLog(subject, message, _logPathName, logFileName);
		SendLog(subject, message, _accountID, _workstationID, _databaseFileName);
	}

	/// <summary>
	/// A blank databaseFileName here is replaced by the stored DatabaseFileName inside SendLog.
	/// </summary>
	public static void LogAndSend(string subject, string message, string databaseFileName,
		string logFileName = "ErrorLog.txt")
	{
		WriteLog(subject, message, _logPathName, logFileName);
		SendLog(subject, message, _accountID, _workstationID, databaseFileName);
	}

	public static void LogAndSend(string subject, string message, string databaseFileName, long? accountID,
		long? workstationID, string logFileName = "ErrorLog.txt")
	{
		WriteLog(subject, message, _logPathName, logFileName);
		SendLog(subject, message, accountID, workstationID, databaseFileName);
	}

	public static void Log(string message, string logFileName = "ErrorLog.txt")
	{
		WriteLog(message, _logPathName, logFileName);
	}

	public static void Log(string subject, string message, string logFileName = "ErrorLog.txt")
	{
		WriteLog(subject, message, _logPathName, logFileName);
	}

	/// <summary>
	/// Writes only to the file and raises no send request.
	/// </summary>
	public static void Log(string subject, string message, string databaseFileNameString,
		string logFileName = "ErrorLog.txt")
	{
		WriteLog(subject, message, _logPathName, logFileName);
	}

	public static void Send(string subject, string message)
	{
		// Passing nulls makes SendLog use the stored account, workstation and database values.
		SendLog(subject, message, null, null, null);
	}

	public static void Send(string subject, string message, long? accountID, long? workstationID, string databaseFileName)
	{
		SendLog(subject, message, accountID, workstationID, databaseFileName);
	}

	/* Private Methods */
	private static void WriteLog(string message, string logPathName, string logFileName)
	{
		if (string.IsNullOrWhiteSpace(logPathName)) return;
		if (string.IsNullOrWhiteSpace(logFileName)) return;
		// This overload appends the message exactly as given, with no subject, timestamp,
		// separator or trailing newline.
		if (message == null) return;

		try
		{
			CheckCreateLogsFolder(logPathName);

			lock (_locker)
			{
				// AppendText creates the file if it is missing, and disposing it inside the lock
				// closes the file before another thread can open it.
				using var streamWriter = File.AppendText(Path.Combine(logPathName, logFileName));

				streamWriter.Write(message);
			}
		}
		catch
		{
			// ignored
		}
	}

	private static void WriteLog(string subject, string message, string logPathName, string logFileName)
	{
		if (string.IsNullOrWhiteSpace(logPathName)) return;
		if (string.IsNullOrWhiteSpace(logFileName)) return;
		if (subject == null) return;
		if (message == null) return;

		try
		{
			CheckCreateLogsFolder(logPathName);

			lock (_locker)
			{
				using var streamWriter = File.AppendText(Path.Combine(logPathName, logFileName));

				streamWriter.WriteLine(subject);
				// The "G" format follows the current culture, so timestamps differ between
				// machines.
				streamWriter.WriteLine(DateTime.Now.ToString("G"));
				streamWriter.WriteLine("===============================");
				streamWriter.WriteLine();
				streamWriter.Write(message);
				streamWriter.WriteLine();
				streamWriter.WriteLine("===============================");
				streamWriter.WriteLine();
				streamWriter.WriteLine();
				streamWriter.Close();
			}
		}
		catch
		{
			// ignored
		}
	}

	private static void SendLog(string subject, string message, long? accountID, long? workstationID,
		string databaseFileName)
	{
		if (subject == null) return;
		if (message == null) return;


		// Explicit arguments take precedence, and only null ones are replaced by the stored
		// values.
		if (accountID == null)
		{
			accountID = _accountID;
		}

		if (workstationID == null)
		{
			workstationID = _workstationID;
		}

		if (string.IsNullOrWhiteSpace(databaseFileName))
		{
			databaseFileName = _databaseFileName;
		}

		try
		{
			var finalMessage = new StringBuilder();
			// A null value concatenates as an empty string, so an unset field yields a line such
			// as "AccountID: ".
			finalMessage.AppendLine("Version Number: " + _versionNumber);
			finalMessage.AppendLine("AccountID: " + accountID);
			finalMessage.AppendLine("WorkstationID: " + workstationID);
			finalMessage.AppendLine("External IP: " + _externalIP);
			finalMessage.AppendLine("Internal IP: " + _internalIP);
			finalMessage.AppendLine("Operating System: " + _operatingSystem);
			finalMessage.AppendLine("Database File Name: " + databaseFileName);
			finalMessage.AppendLine();
			finalMessage.AppendLine(message);

			// Handlers run synchronously on this thread, and an exception from one is caught
			// below, which skips any later handlers.
			OnLoggerSendRequest(subject, finalMessage.ToString());
		}
		catch
		{
			// ignored
		}
	}

	private static void CheckCreateLogsFolder(string logPathName)
	{
		// Check saving folder
		if (!Directory.Exists(logPathName))
		{
			// This step runs outside the lock, and CreateDirectory also builds any missing parent
			// folders.
			Directory.CreateDirectory(logPathName);
		}
	}

	/* Events */
	public static event EventHandler LoggerSendRequest;

	private static void OnLoggerSendRequest(string subject, string message)
	{
		// With no subscribers, the built message is discarded.
		if (LoggerSendRequest != null)
		{
			var args = new LoggerSendRequestArguments
			{
				Subject = subject,
				Message = message
			};

			// The sender is null because the class is static, so handlers must cast the EventArgs
			// to LoggerSendRequestArguments to read the subject and message.
			LoggerSendRequest(null, args);
		}
	}
}
