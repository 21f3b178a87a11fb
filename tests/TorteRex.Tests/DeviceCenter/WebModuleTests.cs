/*
 * Tests the Web module on its own and together with the Service module. The first test fetches the
 * home page and gps.js over HTTP and checks that the service host and port given to the worker
 * replace the script's placeholders. The second runs the served script under Node.js against a
 * live Service module and reads back what it rendered. The third holds a port with a TcpListener
 * and checks that the Web or Service module fails to bind, reports this through the manager's
 * ErrorOccurred event, and becomes inactive.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.DeviceCenter.Web.Module;
using Xunit;

namespace TorteRex.Tests.DeviceCenter
{
    /// <summary>
    /// One collection: the Service module's hub reaches its worker through a static (HubHelper),
    /// so two service modules may not run at once.
    /// </summary>
    [Collection("DeviceCenter")]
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
            // The page loads the script by this relative path, which is fetched next.
            Assert.Contains("<script src=\"js/gps.js\"></script>", page.Content.ReadAsStringAsync().Result);

            string script = httpClient.GetStringAsync("/js/gps.js").Result;
            Assert.Contains("ws://127.0.0.1:54999/InternalHub", script);
            // No "{SERVICE_" text is left, so every placeholder of that form was replaced.
            Assert.DoesNotContain("{SERVICE_", script);

            // A path with no file to serve answers 404.
            Assert.Equal(HttpStatusCode.NotFound, httpClient.GetAsync("/nothing.html").Result.StatusCode);
        }

        /// <summary>
        /// Runs the served gps.js under Node.js (its WebSocket, a few DOM calls stood in) against the
        /// Service module: the page logs in as a live guest and shows the drivers the host answers.
        /// </summary>
        [Fact]
        public void GpsScriptTalksToServiceHub()
        {
            int servicePort = RunningDeviceCenter.FreePort();
            int webPort = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            // One guest slot is enough, because the script logs in as a guest; the web port is
            // passed to the service as well.
            ServiceModuleWorker serviceModuleWorker = new ServiceModuleWorker(deviceCenter.Manager, true, webPort) { Port = servicePort, AllowedGuestConnections = 1 };
            // The host answers each live GPS request with one driver; these values are what the
            // script must render as a table row.
            serviceModuleWorker.LiveGPSDriverRequest += (sender, e) => serviceModuleWorker.SendLiveGPSDriverResponse(((ServerRequestEventArgs<LiveGPSDriverRequest>)e).DeviceConnection,
                new LiveGPSDriverResponse { IsOK = true, LiveGPSDrivers = new List<LiveGPSDriver> { new LiveGPSDriver { PermanentNumber = "7", Name = "Ada", Latitude = 1.5, Longitude = 2.5, SpeedKPH = 88 } } });
            WebModuleWorker webModuleWorker = new WebModuleWorker(deviceCenter.Manager, "127.0.0.1", servicePort) { PortNumber = webPort };
            deviceCenter.Start(serviceModuleWorker, webModuleWorker);
            Assert.True(RunningDeviceCenter.WaitForListener(servicePort));
            Assert.True(RunningDeviceCenter.WaitForListener(webPort));

            using HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            string script = httpClient.GetStringAsync($"http://127.0.0.1:{webPort}/js/gps.js").Result;
            // A minimal DOM for the script. getElementById creates and remembers an element with
            // textContent and a rows list, and createElement returns a row whose appendChild
            // stores each cell's textContent.
            string dom = "const els={};global.navigator={userAgent:'node'};global.document={getElementById:id=>els[id]||(els[id]={textContent:'',rows:[],appendChild(r){this.rows.push(r)}}),createElement:()=>({cells:[],appendChild(c){this.cells.push(c.textContent)}})};";
            // Polls every 100 ms. Once the drivers table has a row, it prints the status text, a
            // bar and the rows as JSON, then exits 0. After 10 seconds with no row it exits 1.
            string report = "const t=setInterval(()=>{if(els.drivers&&els.drivers.rows.length){console.log(els.status.textContent+'|'+JSON.stringify(els.drivers.rows.map(r=>r.cells)));process.exit(0)}},100);setTimeout(()=>process.exit(1),10000);";
            string harness = Path.Combine(Path.GetTempPath(), $"gps{Guid.NewGuid():N}.js");
            // The harness is the DOM, then the served script, then the reporter, so the script
            // runs with the globals already defined.
            File.WriteAllText(harness, dom + script + report);
            try
            {
                using Process node = Process.Start(new ProcessStartInfo("node", $"--experimental-websocket --no-warnings {harness}") { RedirectStandardOutput = true });
                // Standard output is read to the end before waiting, so a full pipe cannot stall
                // the child process.
                string output = node.StandardOutput.ReadToEnd();
                Assert.True(node.WaitForExit(15000));
                // Expects status "Connected" and one row with the handler's number, name,
                // latitude, longitude and speed, followed by a sixth value.
                Assert.Equal("Connected|[[\"7\",\"Ada\",1.5,2.5,88,\"0001-01-01T00:00:00\"]]", output.Trim());
            }
            finally
            {
                File.Delete(harness);
            }
        }

        [Theory]
        [InlineData("Web")]
        [InlineData("Service")]
        public void PortInUseIsReportedAsModuleError(string moduleName)
        {
            // Port 0 lets the system pick a free port; the listener keeps it bound until finally,
            // so the module's own bind must fail.
            TcpListener tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            try
            {
                int port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
                using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
                TaskCompletionSource<DeviceCenterErrorEventArgs> error = new TaskCompletionSource<DeviceCenterErrorEventArgs>();
                deviceCenter.Manager.ErrorOccurred += (sender, e) => error.TrySetResult((DeviceCenterErrorEventArgs)e);
                // Both module kinds are given the same taken port; the service address given to
                // the Web module plays no part here.
                IModule module = moduleName == "Web"
                    ? new WebModuleWorker(deviceCenter.Manager, "127.0.0.1", 1) { PortNumber = port }
                    : new ServiceModuleWorker(deviceCenter.Manager, false, 0) { Port = port };
                deviceCenter.Start(module);

                // The error arrives through the manager's event and names the failing module, Web
                // or Service, just as passed in.
                DeviceCenterErrorEventArgs errorEventArgs = error.Task.WaitAsync(TimeSpan.FromSeconds(15)).Result;
                Assert.Equal(moduleName, errorEventArgs.ModuleName);
                Assert.Contains("address already in use", errorEventArgs.Error, StringComparison.OrdinalIgnoreCase);
                Assert.NotNull(module.ErrorMessage);
                // After the failure the module stops; SpinUntil polls IsActive for up to 10
                // seconds.
                Assert.True(SpinWait.SpinUntil(() => !module.IsActive, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                tcpListener.Stop();
            }
        }
    }
}
