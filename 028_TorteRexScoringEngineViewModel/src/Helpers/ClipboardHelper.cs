/*
 * Copies text to the Windows clipboard, ignoring null or empty text and showing an error dialog
 * instead of throwing if the copy fails.
 */
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class ClipboardHelper
    {
        public static void CopyToClipboard(string text)
        {
            if (string.IsNullOrEmpty(text)) { return; }
            
            try
            {
                Clipboard.SetText(text);
            }
            catch 
            {
                // Every exception is caught here, so callers never see a clipboard failure.
                ScoringEngineGlobal.ShowErrorMessage("Clipboard Error", "An error occurred copying information to the clipboard.  Please check any program that would share your clipboard for issues, then try again.");
            } 
        }
    }
}
