/*
 * Runs the built installer tools executable under Mono on a private Xvfb display and checks its
 * message box and exit code. The constructor starts Xvfb and stores its display, and every process
 * started afterwards through Start gets that DISPLAY. Dispose kills Xvfb. FindWindow polls xdotool
 * for a window title, and xdotool then presses Return in that window. The arguments after the exe
 * path are names: passing a running "sleep" makes the tool show a box and exit 1, and names that
 * nothing runs under make it exit 0.
 */
using System.Diagnostics;
using Xunit;

namespace TorteRex.Tests.InstallerTools
{
    // Runs the built 052 exe under Mono on a private Xvfb display (Debian's mono-runtime,
    // libmono-system-windows-forms4.0-cil, xvfb and xdotool, installed by .ci/run).
    public class InstallerToolsTests : IDisposable
    {
        #region Fields

        private readonly Process _xvfb;
        /// <summary>
        /// This is still null while the constructor starts Xvfb itself, so Xvfb gets no DISPLAY.
        /// </summary>
        private readonly string _display;

        #endregion

        #region Constructors

        public InstallerToolsTests()
        {
            // -displayfd makes Xvfb pick a free display and print its number once it accepts clients.
            this._xvfb = Start("Xvfb", "-displayfd", "1", "-nolisten", "tcp");
            Task<string> line = this._xvfb.StandardOutput.ReadLineAsync();
            // The test fails if Xvfb writes no display number within 20 seconds.
            Assert.True(line.Wait(TimeSpan.FromSeconds(20)) && !string.IsNullOrWhiteSpace(line.Result), "Xvfb did not start");
            // Example: a printed "99" becomes ":99".
            this._display = ":" + line.Result.Trim();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            Stop(this._xvfb);
        }

        private static string ExePath()
        {
            // tests/TorteRex.Tests/bin/<Configuration>/net10.0 -> 052_TorteRexInstallerTools/bin/<Configuration>/net48
            var output = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory));
            string configuration = output.Parent.Name;
            // Example: from .../tests/TorteRex.Tests/bin/Debug/net10.0, Parent is "Debug", and
            // five Parents up is the folder that holds both tests and 052_TorteRexInstallerTools.
            string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            string exe = Path.Combine(root, "052_TorteRexInstallerTools", "bin", configuration, "net48", "TorteRex.InstallerTools.exe");
            Assert.True(File.Exists(exe), "not built: " + exe);
            return exe;
        }

        private Process Start(string file, params string[] args)
        {
            // Standard output is redirected so callers can read Xvfb's display number and
            // xdotool's window ids.
            var info = new ProcessStartInfo(file) { UseShellExecute = false, RedirectStandardOutput = true };
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            if (this._display != null)
            {
                info.Environment["DISPLAY"] = this._display;
            }
            return Process.Start(info);
        }

        private static void Stop(Process process)
        {
            if (!process.HasExited)
            {
                // Kill(true) also ends the process's children.
                process.Kill(true);
            }
            process.WaitForExit(5000);
            process.Dispose();
        }

        private Process RunInstallerTools(params string[] names)
        {
            return Start("mono", new[] { ExePath() }.Concat(names).ToArray());
        }

        private string FindWindow(string name, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < timeout)
            {
                using (Process search = Start("xdotool", "search", "--name", name))
                {
                    // xdotool prints one window id per line, and the first is used. Empty output
                    // means no match yet, so the loop polls every 250 ms until the timeout and
                    // then returns null.
                    string id = search.StandardOutput.ReadToEnd().Trim();
                    search.WaitForExit(5000);
                    if (id.Length > 0)
                    {
                        return id.Split('\n')[0];
                    }
                }
                Thread.Sleep(250);
            }
            return null;
        }

        [Fact]
        public void RunningProcess_ShowsMessageUntilAnswered_ThenExitsOne()
        {
            Process running = Start("sleep", "120");
            // The first name is random, so only the sleep started above matches.
            Process tools = RunInstallerTools("TorteRexNotRunning" + Guid.NewGuid().ToString("N"), "sleep");
            try
            {
                string window = FindWindow("^Application Running$", TimeSpan.FromSeconds(60));
                Assert.True(window != null, "no message box");
                // The tool must still be running while the box is unanswered.
                Assert.False(tools.WaitForExit(1000), "exited before the message was answered");

                using (Process key = Start("xdotool", "key", "--window", window, "Return"))
                {
                    key.WaitForExit(5000);
                }

                Assert.True(tools.WaitForExit(30000), "still waiting after the message was answered");
                Assert.Equal(1, tools.ExitCode);
            }
            finally
            {
                Stop(tools);
                Stop(running);
            }
        }

        /// <summary>
        /// Both an empty list and names that no process has must exit 0.
        /// </summary>
        [Theory]
        [InlineData((object)new string[0])]
        [InlineData((object)new[] { "TorteRexNotRunningA", "TorteRexNotRunningB" })]
        public void NoRunningProcess_ExitsZero(string[] names)
        {
            Process tools = RunInstallerTools(names);
            try
            {
                Assert.True(tools.WaitForExit(60000), "did not exit");
                Assert.Equal(0, tools.ExitCode);
            }
            finally
            {
                Stop(tools);
            }
        }

        #endregion
    }
}
