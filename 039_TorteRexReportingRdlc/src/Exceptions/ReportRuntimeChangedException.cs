/*
 * Signals that reports cannot be shown until the program restarts; it carries the runtime
 * directory path the caller found missing, alongside a fixed user-facing message.
 */
using System;

namespace TorteRex.Reporting.Rdlc.Exceptions;

public sealed class ReportRuntimeChangedException : Exception
{
    public string MissingRuntimeDirectory { get; }

    public ReportRuntimeChangedException(string missingRuntimeDirectory)
        : base("A Windows update was installed while TorteRex ScoringEngine was running. Please restart the program to view reports.")
    {
        MissingRuntimeDirectory = missingRuntimeDirectory;
    }
}
