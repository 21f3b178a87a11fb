/*
 * Opens a URL or other shell target with its registered handler by starting it through the shell,
 * and discards any exception that the start throws.
 */
using System.Diagnostics;
using System.Windows;

namespace TorteRex.RaceVision.View.Helpers
{
    public static class BrowserHelper
    {
        public static void NavigateWithDefaultBrowser(string url)
        {
            try
            {
                var psi = new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                };
                
                Process.Start(psi);
            }
            catch
            {
            }
        }
    }
}
