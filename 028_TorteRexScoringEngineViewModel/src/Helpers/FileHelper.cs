using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class FileHelper
    {
        public static string MakeStringValidForFileName(string name)
        {
            string invalidRegStr = Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            // First group strips invalid characters before trailing dots at the end, second strips
            // any remaining run of invalid characters; "Heat 1." becomes "Heat 1".
            string escapedStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidRegStr);

            // Slash becomes a division-slash character padded with spaces before stripping, so
            // "A/B" reads "A ∕ B" instead of "AB".
            name = name.Replace("/", " ∕ ");
            name = Regex.Replace(name, escapedStr, string.Empty);

            return name;
        }

        /// <summary>
        /// Checks whether a directory exists, with a timeout to prevent hanging on network drives
        /// that may be offline or slow to respond.
        /// </summary>
        /// <param name="path">The directory path to check.</param>
        /// <param name="timeoutSeconds">Maximum time in seconds to wait for the directory check. Default is 1 second.</param>
        /// <returns>True if directory exists, false if it doesn't exist or if the check times out.</returns>
        public static bool DirectoryExistsWithTimeout(string path, int timeoutSeconds = 1)
        {
            try
            {
                // The existence check runs on a worker so a slow network path cannot block the
                // caller past the timeout; a timed-out task keeps running in the background.
                var task = Task.Run(() => Directory.Exists(path));
                var completed = task.Wait(TimeSpan.FromSeconds(timeoutSeconds));
                // Result is read only after completion, so it never blocks here.
                return completed && task.Result;
            }
            catch
            {
                return false;
            }
        }
    }
}
