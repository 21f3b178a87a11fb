/*
 * Sets up a WPF WebView2 control. Its browser user-data folder goes under local application data,
 * and the code falls back to a temp folder when access there is denied. The write probe runs
 * before the environment is created, so a permission problem raises UnauthorizedAccessException,
 * which the catch then handles. Other exceptions propagate to the caller.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class WebView2Helper
{
    public static async Task InitAsync(WebView2CompositionControl webView2)
    {
        // A control that is already initialised is left as it is, so repeat calls do nothing.
        if (webView2.CoreWebView2 != null)
        {
            return;
        }

        string defaultBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorteRex.ScoringEngine", "WebView2");
        string fallbackBase = Path.Combine(Path.GetTempPath(), "TorteRex.ScoringEngine.WebView2");

        CoreWebView2Environment? environment = null;
        try
        {
            EnsureWritable(defaultBase);
            environment = await CoreWebView2Environment.CreateAsync(userDataFolder: defaultBase);
        }
        catch (UnauthorizedAccessException)
        {
            EnsureWritable(fallbackBase);
            environment = await CoreWebView2Environment.CreateAsync(userDataFolder: fallbackBase);
        }

        await webView2.EnsureCoreWebView2Async(environment);
    }

    private static void EnsureWritable(string folder)
    {
        Directory.CreateDirectory(folder);
        string probe = Path.Combine(folder, ".__write_test");
        File.WriteAllText(probe, DateTime.UtcNow.ToString("o"));
        File.Delete(probe);
    }
}
