using System.Runtime.Versioning;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// Runs work on a separate single-threaded apartment thread, which COM components typically
/// require.
/// </summary>
public static class ThreadHelper
{
    /// <summary>
    /// Only used for scenarios where a COM Wrapper has been used or if you are
    /// Interop'ing with a COM object which itself has been wrapped.
    /// </summary>
    [SupportedOSPlatform("macOS")]
    [SupportedOSPlatform("windows")]
    [SupportedOSPlatform("linux")]
    [SupportedOSPlatform("android")]
    [SupportedOSPlatform("ios")]
    public static Task StartSTAThreadTask(Action action)
    {
        // Off Windows the action is never run and no error is raised.
        if (!OperatingSystem.IsWindows())
            return Task.CompletedTask;

        var taskCompletionSource = new TaskCompletionSource<object?>();
        // The completion source records success or the exception, and its task is returned, so
        // callers can observe either.
        var thread = new Thread(() =>
        {
            try
            {
                action();
                taskCompletionSource.SetResult(null);
            }

            catch (Exception ex)
            {
                taskCompletionSource.SetException(ex);
            }
        });

        // The apartment state must be set before Start; setting it afterwards throws.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return taskCompletionSource.Task;
    }
}
