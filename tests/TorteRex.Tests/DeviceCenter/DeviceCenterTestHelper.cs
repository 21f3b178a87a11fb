using System.Net;
using System.Net.Sockets;
using TorteRex.DeviceCenter.Manager;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.Tests.DeviceCenter
{
    /// <summary>
    /// The service hub reaches its module through one static field, so these tests run one at a time
    /// and never beside another collection's service module.
    /// </summary>
    [Xunit.CollectionDefinition("DeviceCenter", DisableParallelization = true)]
    public class DeviceCenterCollection
    {
    }

    /// <summary>
    /// Starts a DeviceCenterManager with the given modules the way ScoringEngine does (Start on a
    /// long-running task, then StartModules) and shuts it down on Dispose.
    /// </summary>
    internal sealed class RunningDeviceCenter : IDisposable
    {
        public DeviceCenterManager Manager { get; } = new DeviceCenterManager();

        public RunningDeviceCenter Start(params IModule[] modules)
        {
            foreach (IModule module in modules)
            {
                this.Manager.LoadModule(module);
            }
            Task.Factory.StartNew(this.Manager.Start, TaskCreationOptions.LongRunning);
            SpinWait.SpinUntil(() => this.Manager.IsActive, TimeSpan.FromSeconds(5));
            this.Manager.StartModules();
            return this;
        }

        public void Dispose()
        {
            Task.Run(this.Manager.Shutdown).Wait(TimeSpan.FromSeconds(15));
        }

        public static int FreePort()
        {
            TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
            tcpListener.Stop();
            return port;
        }

        /// <summary>
        /// Waits until something accepts TCP connections on 127.0.0.1:port.
        /// </summary>
        public static bool WaitForListener(int port)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(15);
            while (DateTime.UtcNow < until)
            {
                try
                {
                    using (TcpClient tcpClient = new TcpClient())
                    {
                        tcpClient.Connect(IPAddress.Loopback, port);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return false;
        }
    }
}
