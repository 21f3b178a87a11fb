/*
 * Test plumbing for server-fed decoders. A ServerDecoderRun owns a DecoderManager and records its
 * passing, resend, GPS and CAN events in concurrent queues; tests start any server on the manager
 * first and then add decoders through LoadDecoder. Dispose shuts down every loaded decoder and
 * then all three servers. A Delta5Timer runs a node script as a child process and feeds it pass
 * lines on standard input. The polling helpers give up after a 15 s default.
 */
using Xunit;
using System.Collections.Concurrent;
using System.Diagnostics;
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Tests.DecodersServer
{
    /// <summary>
    /// DisableParallelization also keeps these tests from overlapping tests in other collections,
    /// not only each other.
    /// </summary>
    [CollectionDefinition("ServerDecoderDevices", DisableParallelization = true)]
    public class ServerDecoderDevicesCollection
    {
    }

    /// <summary>
    /// A decoder manager as the program sets it up: servers loaded and started through it, then
    /// the track's decoders (Ethernet, 127.0.0.1) started by LoadDecoders. It records what the
    /// manager reports.
    /// </summary>
    internal sealed class ServerDecoderRun : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// All queues are filled from event handlers attached in the constructor, before any server
        /// or decoder is loaded.
        /// </summary>
        public DecoderManager Manager { get; } = new DecoderManager();
        public ConcurrentQueue<PassingRecordViewModel> Passings { get; } = new ConcurrentQueue<PassingRecordViewModel>();
        public ConcurrentQueue<PassingRecordViewModel> Resends { get; } = new ConcurrentQueue<PassingRecordViewModel>();
        public ConcurrentQueue<GPSRecordViewModel> GPSRecords { get; } = new ConcurrentQueue<GPSRecordViewModel>();
        public ConcurrentQueue<CANRecordViewModel> CANRecords { get; } = new ConcurrentQueue<CANRecordViewModel>();
        private readonly List<IDecoder> _decoders = new List<IDecoder>();

        public ServerDecoderRun()
        {
            this.Manager.PassingReceived += (sender, e) => this.Passings.Enqueue(((PassingRecordViewModelArguments)e).PassingRecordViewModel);
            this.Manager.ResendPassingReceived += (sender, e) => this.Resends.Enqueue(((PassingRecordViewModelArguments)e).PassingRecordViewModel);
            this.Manager.GPSReceived += (sender, e) => this.GPSRecords.Enqueue(((GPSRecordViewModelArguments)e).GPSRecordViewModel);
            this.Manager.CANReceived += (sender, e) => this.CANRecords.Enqueue(((CANRecordViewModelArguments)e).CANRecordViewModel);
        }

        /// <summary>
        /// LoadDecoder applies the settings every server test needs, then hands LoadDecoders the
        /// whole accumulated list, which includes decoders added by earlier calls.
        /// </summary>
        public void LoadDecoder(IDecoder decoder)
        {
            decoder.OrderNumber = 1;
            decoder.IsPrimary = true;
            decoder.IsLapCounter = true;
            decoder.ConnectionType = DecoderConnectionType.Ethernet;
            decoder.IPAddress = "127.0.0.1";
            this._decoders.Add(decoder);
            this.Manager.LoadDecoders(this._decoders);
        }

        /// <summary>
        /// This helper returns false instead of failing, so callers can wrap it in their own
        /// assert. A null timeout means the 15 s default, and the condition is still checked once
        /// even with a zero timeout.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            DateTime deadline = DateTime.UtcNow + (timeout ?? Timeout);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                Thread.Sleep(20);
            }

            return true;
        }

        public static List<T> WaitFor<T>(ConcurrentQueue<T> queue, int count)
        {
            // The message is built after the wait, so it reports how many records had arrived by
            // the deadline; the returned list can hold more than count.
            Assert.True(WaitUntil(() => queue.Count >= count), $"{count} records expected, {queue.Count} came");
            return queue.ToList();
        }

        public static long MicrosecondsUTC(DateTime utc)
        {
            // A tick is 100 ns, so dividing by 10 gives microseconds, e.g. one second after the
            // epoch is 10_000_000 ticks and 1_000_000 µs. Kind is ignored, so the caller must pass
            // UTC.
            return (utc - DateTime.UnixEpoch).Ticks / 10;
        }

        public void Dispose()
        {
            // Decoders are shut down first, then all three servers, whether or not the test
            // started one.
            foreach (IDecoder decoder in this._decoders)
            {
                decoder.Shutdown();
            }

            this.Manager.ShutdownMYLAPSX2Server();
            this.Manager.ShutdownMYLAPSX2LinkServer();
            this.Manager.ShutdownFlagtronicsTrackDirector();
        }
    }

    /// <summary>
    /// The Delta 5 stand-in timer (stubs/Delta5, Node.js with socket.io 2 from its package-lock):
    /// each SendPass line makes it emit a pass_record.
    /// </summary>
    internal sealed class Delta5Timer : IDisposable
    {
        private readonly Process _process;

        /// <summary>
        /// The frequencies follow the port on the command line, one per node in order.
        /// </summary>
        public Delta5Timer(int port, params long[] frequencies)
        {
            string folder = Path.Combine(FindRoot(), "stubs", "Delta5");
            // Standard input carries the pass lines, and standard output is read once for the
            // start message.
            ProcessStartInfo startInfo = new ProcessStartInfo("node") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            startInfo.ArgumentList.Add("delta5-timer.js");
            startInfo.ArgumentList.Add(port.ToString());
            foreach (long frequency in frequencies)
            {
                startInfo.ArgumentList.Add(frequency.ToString());
            }

            this._process = Process.Start(startInfo);
            // The constructor blocks until the script prints its first line or Timeout passes;
            // anything other than a line starting with "listening" fails the test.
            Task<string> firstLine = this._process.StandardOutput.ReadLineAsync();
            Assert.True(firstLine.Wait(ServerDecoderRun.Timeout) && firstLine.Result?.StartsWith("listening") == true, "the Delta 5 stand-in did not start (npm ci in stubs/Delta5?)");
        }

        public void SendPass(int node, long timestampMilliseconds)
        {
            // Each call writes one JSON object per line, e.g. node 1 at 12345 gives
            // {"node":1,"timestamp":12345}; the doubled braces in the interpolated string produce
            // the literal braces.
            this._process.StandardInput.WriteLine($"{{\"node\":{node},\"timestamp\":{timestampMilliseconds}}}");
            // Flushing sends the line to the script now instead of leaving it in the writer's
            // buffer.
            this._process.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Closing standard input ends the script's input; if the process has not exited within
            // 2 s it is killed.
            this._process.StandardInput.Close();
            if (!this._process.WaitForExit(2000))
            {
                this._process.Kill();
            }

            this._process.Dispose();
        }

        private static string FindRoot()
        {
            DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
            // The search climbs from the test binary folder until it finds a folder holding the
            // solution file, and throws once it runs out of parents.
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "TorteRex.sln")))
            {
                directory = directory.Parent;
            }

            return directory?.FullName ?? throw new DirectoryNotFoundException("TorteRex.sln");
        }
    }
}
