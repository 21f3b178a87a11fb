/*
 * A test host for one device center. It loads a module into a fresh DeviceCenterManager, runs the
 * manager's Start on a long-running task, and waits until the manager is active. It then starts
 * the modules and waits until the module is active, collecting every ErrorOccurred event in
 * Errors. WaitFor and FreePort are shared polling and port helpers, and Dispose shuts the manager
 * down within the same 15-second limit.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using TorteRex.DeviceCenter.Manager;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    /// <summary>
    /// Starts modules as 028 ScoringEngineGlobal.BackgroundThreads does: LoadModule into a new DeviceCenterManager,
    /// the manager's Start on a LongRunning task, then StartModules; Dispose shuts it all down.
    /// </summary>
    internal sealed class DeviceCenterHost : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        public DeviceCenterManager Manager { get; } = new DeviceCenterManager();

        public ConcurrentQueue<DeviceCenterErrorEventArgs> Errors { get; } = new ConcurrentQueue<DeviceCenterErrorEventArgs>();

        public DeviceCenterHost()
        {
            // Errors are queued from the event so that tests can poll them, for example with
            // WaitFor(() => !host.Errors.IsEmpty).
            this.Manager.ErrorOccurred += (sender, e) => this.Errors.Enqueue((DeviceCenterErrorEventArgs)e);
        }

        public void Start(IModule module)
        {
            this.Manager.LoadModule(module);
            // Start runs off the test thread; only Manager.IsActive tells the test it has come up,
            // and StartModules is called after that.
            Task.Factory.StartNew(() => { this.Manager.Start(); }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            Assert.True(WaitFor(() => this.Manager.IsActive), "the manager did not start");
            this.Manager.StartModules();
            Assert.True(WaitFor(() => module.IsActive), "the module did not start");
        }

        public static bool WaitFor(Func<bool> condition)
        {
            // Checks the condition, then the deadline, sleeping 20 ms between rounds. A condition
            // that is already true returns at once; one still false after 15 seconds returns false
            // for the caller to assert on.
            DateTime deadline = DateTime.UtcNow + Timeout;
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

        public static int FreePort()
        {
            // Binding to port 0 makes the system pick an unused port, which is read back and then
            // released for the module to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Shutdown runs on a pool task, so a shutdown that hangs fails the test after 15
            // seconds instead of blocking it.
            Assert.True(Task.Run(() => this.Manager.Shutdown()).Wait(Timeout), "the manager did not shut down");
        }
    }
}
