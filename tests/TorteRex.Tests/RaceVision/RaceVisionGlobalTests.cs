using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.DeviceCenter.Service.Module;
using TorteRex.RaceVision.Model;
using TorteRex.RaceVision.Model.Enums;
using TorteRex.RaceVision.ViewModel;
using TorteRex.Tests.DeviceCenter;
using Xunit;

namespace TorteRex.Tests.RaceVision
{
    /// <summary>
    /// The service hub reaches its module through one static field, so a second service module in
    /// the process must not run beside the DeviceCenter tests' ones.
    /// </summary>
    [CollectionDefinition("RaceVisionGlobal", DisableParallelization = true)]
    public class RaceVisionGlobalCollection
    {
    }

    /// <summary>
    /// RaceVisionGlobal is static, so its tests share one class and run one after another. Its
    /// WPF-facing start (LoadApplication takes an Application) is not called; the steps it makes
    /// are called by name: the database load and the client worker launch.
    /// </summary>
    [Collection("RaceVisionGlobal")]
    public class RaceVisionGlobalTests
    {
        private static object CallPrivate(string methodName, params object[] arguments)
        {
            return typeof(RaceVisionGlobal).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        private static string NewTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), "rv-global-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void DatabaseLoadCreatesSeedsAndReadsBackItsSettings()
        {
            string executablePath = NewTempFolder();
            try
            {
                CallPrivate("LoadDatabase", executablePath, "RaceVision.db");

                Assert.True(File.Exists(Path.Combine(executablePath, "Database", "RaceVision.db")));
                Assert.Equal(RaceVisionMode.RaceView, RaceVisionGlobal.RaceVisionMode);
                Assert.Equal(60, RaceVisionGlobal.AutoReconnectIntervalSeconds);
                Assert.Equal("#F88FFF", RaceVisionGlobal.ColorPitLaneActive);
                Assert.Equal(75, RaceVisionGlobal.SplitOrderNumberOrderNumber);
                Assert.True(RaceVisionGlobal.DetailsLapsVisible);

                // A setting set through the global is written to the file at once.
                RaceVisionGlobal.IPAddress = "127.0.0.1";
                DataManager dataManager = new DataManager(Path.Combine(executablePath, "Database"), "RaceVision.db");
                Assert.Equal("127.0.0.1", dataManager.GetServiceSetting().IPAddress);
                dataManager.ClearSqliteConnectionPool();
            }
            finally
            {
                Directory.Delete(executablePath, true);
            }
        }

        [Fact]
        public void ClosingWithRememberPasswordOffClearsTheStoredPassword()
        {
            string executablePath = NewTempFolder();
            try
            {
                CallPrivate("LoadDatabase", executablePath, "RaceVision.db");
                RaceVisionGlobal.Password = "secret";
                RaceVisionGlobal.IsRememberPassword = false;

                RaceVisionGlobal.CloseApplication();

                DataManager dataManager = new DataManager(Path.Combine(executablePath, "Database"), "RaceVision.db");
                Assert.Equal(string.Empty, dataManager.GetServiceSetting().Password);
                dataManager.ClearSqliteConnectionPool();
            }
            finally
            {
                Directory.Delete(executablePath, true);
            }
        }

        [Fact]
        public void ResetSettingsRefreshesTheSettingsScreen()
        {
            string executablePath = NewTempFolder();
            try
            {
                CallPrivate("LoadDatabase", executablePath, "RaceVision.db");
                SettingsViewModel settingsViewModel = new SettingsViewModel();
                settingsViewModel.ColorIdle = "#FF000000";
                settingsViewModel.Sector5Visible = !settingsViewModel.Sector5Visible;
                List<string> changedNames = new List<string>();
                settingsViewModel.PropertyChanged += (sender, e) => changedNames.Add(e.PropertyName);

                settingsViewModel.ResetSettingsCommand.Execute(null);
                settingsViewModel.NavigateAway();

                Assert.Contains("ColorIdle", changedNames);
                Assert.Contains("Sector5Visible", changedNames);
                Assert.Contains("RaceVisionMode", changedNames);
            }
            finally
            {
                Directory.Delete(executablePath, true);
            }
        }

        [Fact]
        public void ClientWorkerLogsInToTheServiceAndReceivesTheLiveState()
        {
            TimeSpan timeout = TimeSpan.FromSeconds(15);
            string executablePath = NewTempFolder();
            int port = RunningDeviceCenter.FreePort();
            using RunningDeviceCenter deviceCenter = new RunningDeviceCenter();
            ServiceModuleWorker serviceModuleWorker = new ServiceModuleWorker(deviceCenter.Manager, false, 0);
            serviceModuleWorker.Port = port;
            serviceModuleWorker.Password = "secret";
            serviceModuleWorker.AllowedValidatedConnections = 1;
            // The ScoringEngine answers the live state request through its service module.
            serviceModuleWorker.LiveStateRequest += (sender, e) =>
            {
                ServerRequestEventArgs<LiveStateRequest> args = (ServerRequestEventArgs<LiveStateRequest>)e;
                deviceCenter.Manager.ServiceModule.SendLiveStateResponse(args.DeviceConnection, new LiveStateResponse { LiveState = LiveState.Racing });
            };
            deviceCenter.Start(serviceModuleWorker);
            try
            {
                Assert.True(RunningDeviceCenter.WaitForListener(port));

                CallPrivate("LoadDatabase", executablePath, "RaceVision.db");
                // LoadApplication creates the reconnect timer right after the launch; the login
                // handler reads it.
                typeof(RaceVisionGlobal).GetField("_clientWorkerAutoReconnectTimer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Timers.Timer(1000));
                CallPrivate("LaunchClientWorkerThread");
                ((ClientWorker)RaceVisionGlobal.ClientWorker).Port = port;

                // As the launch window's Connect command does.
                TaskCompletionSource<LoginResponse> loginResponse = new TaskCompletionSource<LoginResponse>();
                RaceVisionGlobal.ClientWorker.LoginResponse += (sender, e) => loginResponse.TrySetResult(((ClientResponseEventArgs<LoginResponse>)e).Response);
                RaceVisionGlobal.ClientWorker.Connect("127.0.0.1");
                Assert.True(RaceVisionGlobal.ClientWorker.IsConnected);
                RaceVisionGlobal.ClientWorker.Login("secret", true, null, Environment.MachineName, ApplicationType.RaceVision, ClientOperatingSystem.UnknownOrLeaveDisabled);
                Assert.True(loginResponse.Task.WaitAsync(timeout).Result.IsLoginAccepted);

                // After the login RaceVisionGlobal asks for the live state itself and keeps the
                // answer (its view change then needs the WPF dispatcher, which a test has not).
                // A race in the default mode picks the race view.
                Assert.True(SpinWait.SpinUntil(() => RaceVisionGlobal.LiveState == LiveState.Racing && RaceVisionGlobal.LiveContentViewChangeType == LiveContentViewChangeType.Race, timeout));
            }
            finally
            {
                RaceVisionGlobal.ClientWorker?.Shutdown();
                Directory.Delete(executablePath, true);
            }
        }
    }
}
