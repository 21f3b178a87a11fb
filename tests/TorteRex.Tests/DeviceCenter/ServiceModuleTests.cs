/*
 * Starts the Service module under the device center on a free port and drives it over loopback
 * with a ClientWorker: a password login, a guest login, a request the host answers through the
 * module, and a request sent before login. NewService fixes the password, one validated slot and
 * the account and workstation IDs that the tests later check. ConnectAndLogin turns the client's
 * login event into a value the test can wait on. Each client is shut down in a finally block,
 * before the device center is disposed at the end of the method.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.DeviceCenter.Service.Module;
using Xunit;

namespace TorteRex.Tests.DeviceCenter
{
    /// <summary>
    /// One collection: the Service module's hub reaches its worker through a static (HubHelper),
    /// so two service modules may not run at once.
    /// </summary>
    [Collection("DeviceCenter")]
    public class ServiceModuleTests
    {
        /// <summary>
        /// Upper bound for each awaited response; WaitAsync throws a TimeoutException when it
        /// passes, which fails the test.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Each test gets a module with password "secret" and one validated connection; only the
        /// number of guest slots varies. AccountID 11 and WorkstationID 22 are the values the login
        /// and workstation-ID checks expect back.
        /// </summary>
        private static ServiceModuleWorker NewService(RunningDeviceCenter deviceCenter, int port, long allowedGuestConnections)
        {
            ServiceModuleWorker serviceModuleWorker = new ServiceModuleWorker(deviceCenter.Manager, false, 0);
            serviceModuleWorker.Port = port;
            serviceModuleWorker.Password = "secret";
            serviceModuleWorker.AllowedValidatedConnections = 1;
            serviceModuleWorker.AllowedGuestConnections = allowedGuestConnections;
            serviceModuleWorker.AccountID = 11;
            serviceModuleWorker.WorkstationID = 22;
            return serviceModuleWorker;
        }

        private static LoginResponse ConnectAndLogin(ClientWorker clientWorker, string password)
        {
            TaskCompletionSource<LoginResponse> loginResponse = new TaskCompletionSource<LoginResponse>();
            // The handler is attached before Connect, so an early answer is not missed;
            // TrySetResult keeps the first response and ignores any later one.
            clientWorker.LoginResponse += (sender, e) => loginResponse.TrySetResult(((ClientResponseEventArgs<LoginResponse>)e).Response);
            clientWorker.Connect("127.0.0.1");
            Assert.True(clientWorker.IsConnected);
            clientWorker.Login(password, true, null, "Test", ApplicationType.RaceVision, ClientOperatingSystem.Linux);
            // Blocks until the login answer arrives, or throws after 15 seconds.
            return loginResponse.Task.WaitAsync(Timeout).Result;
        }

        [Fact]
        public void ManagerStartsServiceAndClientLogsInAndGetsAnswer()
        {
            int port = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            ServiceModuleWorker serviceModuleWorker = NewService(deviceCenter, port, 0);
            // The host answers requests the way ScoringEngine's handlers do: through the module.
            serviceModuleWorker.WorkstationIDRequest += (sender, e) =>
            {
                ServerRequestEventArgs<WorkstationIDRequest> args = (ServerRequestEventArgs<WorkstationIDRequest>)e;
                // The reply is sent through the manager's ServiceModule to the connection the
                // request came from.
                deviceCenter.Manager.ServiceModule.SendWorkstationIDResponse(args.DeviceConnection, new WorkstationIDResponse { IsOK = true, WorkstationID = 22 });
            };
            deviceCenter.Start(serviceModuleWorker);
            Assert.True(RunningDeviceCenter.WaitForListener(port));

            ClientWorker clientWorker = new ClientWorker(ApplicationType.TorteRexScoringEngine) { Port = port };
            try
            {
                TaskCompletionSource<WorkstationIDResponse> workstationIDResponse = new TaskCompletionSource<WorkstationIDResponse>();
                clientWorker.WorkstationIDResponse += (sender, e) => workstationIDResponse.TrySetResult(((ClientResponseEventArgs<WorkstationIDResponse>)e).Response);

                LoginResponse loginResponse = ConnectAndLogin(clientWorker, "secret");
                Assert.True(loginResponse.IsLoginAccepted);
                // 11 is the AccountID set in NewService; a password login takes the single
                // validated slot, so the count becomes 1.
                Assert.Equal(11, loginResponse.AccountID);
                Assert.True(clientWorker.IsLoggedIn);
                Assert.Equal(1, serviceModuleWorker.ValidatedConnections);

                clientWorker.SendWorkstationIDRequest(new WorkstationIDRequest());
                // 22 comes from the handler above, which answers with the same ID that NewService
                // sets.
                Assert.Equal(22, workstationIDResponse.Task.WaitAsync(Timeout).Result.WorkstationID);
            }
            finally
            {
                clientWorker.Shutdown();
            }
        }

        /// <summary>
        /// Three cases. A wrong password is refused even though a guest slot is free. An empty
        /// password logs in as a guest and is refused when no guest slot is allowed. With one guest
        /// slot it is accepted, and Error is null.
        /// </summary>
        [Theory]
        [InlineData("wrong", 1, false, "The service password is not valid.")]
        [InlineData("", 0, false, "The service allows no more guest connections.")]
        [InlineData("", 1, true, null)]
        public void LoginIsCheckedAgainstPasswordAndGuestSlots(string password, long allowedGuestConnections, bool isAccepted, string error)
        {
            int port = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            ServiceModuleWorker serviceModuleWorker = NewService(deviceCenter, port, allowedGuestConnections);
            deviceCenter.Start(serviceModuleWorker);
            Assert.True(RunningDeviceCenter.WaitForListener(port));

            ClientWorker clientWorker = new ClientWorker(ApplicationType.RaceVision) { Port = port };
            try
            {
                LoginResponse loginResponse = ConnectAndLogin(clientWorker, password);
                Assert.Equal(isAccepted, loginResponse.IsLoginAccepted);
                Assert.Equal(error, loginResponse.Error);
                // The client's own logged-in state follows the server's answer.
                Assert.Equal(isAccepted, clientWorker.IsLoggedIn);
            }
            finally
            {
                clientWorker.Shutdown();
            }
        }

        [Fact]
        public void RequestBeforeLoginIsIgnored()
        {
            int port = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            ServiceModuleWorker serviceModuleWorker = NewService(deviceCenter, port, 1);
            // Counts raised requests; Interlocked is used because the handler may run on a thread
            // other than the test's.
            int requests = 0;
            serviceModuleWorker.WorkstationIDRequest += (sender, e) => Interlocked.Increment(ref requests);
            deviceCenter.Start(serviceModuleWorker);
            Assert.True(RunningDeviceCenter.WaitForListener(port));

            ClientWorker clientWorker = new ClientWorker(ApplicationType.RaceVision) { Port = port };
            try
            {
                TaskCompletionSource<PingResponse> pingResponse = new TaskCompletionSource<PingResponse>();
                clientWorker.PingResponse += (sender, e) => pingResponse.TrySetResult(((ClientResponseEventArgs<PingResponse>)e).Response);
                // Connect without Login, so the client is connected but not logged in.
                clientWorker.Connect("127.0.0.1");
                clientWorker.SendWorkstationIDRequest(new WorkstationIDRequest());
                // The hub handles one client's calls in order, so the ping's answer comes after the
                // ignored request was processed.
                clientWorker.SendPingRequest(new PingRequest());
                // The ping is answered before login, while the workstation request raised no event
                // on the module.
                Assert.True(pingResponse.Task.WaitAsync(Timeout).Result.IsOK);
                Assert.Equal(0, requests);
            }
            finally
            {
                clientWorker.Shutdown();
            }
        }
    }
}
