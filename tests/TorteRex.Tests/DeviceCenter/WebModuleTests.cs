using System.Net;
using System.Net.Sockets;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.DeviceCenter.Web.Module;
using Xunit;

namespace TorteRex.Tests.DeviceCenter
{
    public class WebModuleTests
    {
        [Fact]
        public void ManagerStartsWebModuleServingGpsPageWithServiceAddress()
        {
            int port = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            WebModuleWorker webModuleWorker = new WebModuleWorker(deviceCenter.Manager, "127.0.0.1", 54999);
            webModuleWorker.PortNumber = port;
            deviceCenter.Start(webModuleWorker);
            Assert.True(RunningDeviceCenter.WaitForListener(port));

            using HttpClient httpClient = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}"), Timeout = TimeSpan.FromSeconds(15) };
            HttpResponseMessage page = httpClient.GetAsync("/").Result;
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            Assert.Contains("<script src=\"js/gps.js\"></script>", page.Content.ReadAsStringAsync().Result);

            string script = httpClient.GetStringAsync("/js/gps.js").Result;
            Assert.Contains("ws://127.0.0.1:54999/InternalHub", script);
            Assert.DoesNotContain("{SERVICE_", script);

            Assert.Equal(HttpStatusCode.NotFound, httpClient.GetAsync("/nothing.html").Result.StatusCode);
        }

        [Theory]
        [InlineData("Web")]
        [InlineData("Service")]
        public void PortInUseIsReportedAsModuleError(string moduleName)
        {
            TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            try
            {
                int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
                using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
                TaskCompletionSource<DeviceCenterErrorEventArgs> error = new TaskCompletionSource<DeviceCenterErrorEventArgs>();
                deviceCenter.Manager.ErrorOccurred += (sender, e) => error.TrySetResult((DeviceCenterErrorEventArgs)e);
                IModule module = moduleName == "Web"
                    ? new WebModuleWorker(deviceCenter.Manager, "127.0.0.1", 1) { PortNumber = port }
                    : new ServiceModuleWorker(deviceCenter.Manager, false, 0) { Port = port };
                deviceCenter.Start(module);

                DeviceCenterErrorEventArgs errorEventArgs = error.Task.WaitAsync(TimeSpan.FromSeconds(15)).Result;
                Assert.Equal(moduleName, errorEventArgs.ModuleName);
                Assert.Contains("address already in use", errorEventArgs.Error, StringComparison.OrdinalIgnoreCase);
                Assert.NotNull(module.ErrorMessage);
                Assert.True(SpinWait.SpinUntil(() => !module.IsActive, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                tcpListener.Stop();
            }
        }
    }
}
