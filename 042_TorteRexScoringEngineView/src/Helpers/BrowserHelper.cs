/*
 * Opens a URL with the operating system's shell handler; any exception from the launch is
 * swallowed, so a failed launch never reaches the caller.
 */
namespace TorteRex.ScoringEngine.View.Helpers;

using System.Diagnostics;

public static class BrowserHelper {
  #region static methods

  public static void NavigateWithDefaultBrowser(string url) {
    try {
      Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }
    catch {
      // do nothing - that's ok
    }
  }
  #endregion
}
