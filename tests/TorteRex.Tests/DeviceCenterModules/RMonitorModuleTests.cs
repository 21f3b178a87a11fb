/*
 * Checks the RMonitor module's TCP output through a ScoreboardClient connected over loopback. The
 * first test answers the manager's RefreshRequested with competitor, run, class, setting, race and
 * practice data, then sets the heartbeat values, sends a passing, and waits for each expected
 * RMonitor record. The second takes a port with a bound socket and checks that the RMonitor and
 * Multiloop Timing modules record the bind error but stay active with no connections.
 */
using System.Net;
using System.Net.Sockets;
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.DeviceCenter.Objects.Interfaces;
using TorteRex.DeviceCenter.RMonitor.Module;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    public class RMonitorModuleTests
    {
        /// <summary>
        /// A scoreboard connects; the manager asks for a refresh and the race screen answers it as
        /// RaceViewModel.MultiLoopAndRMonitor/.WorkerRequestsAndValidation do (competitors, run, class, track, race and practice standings), sets the heartbeat
        /// properties of a lap race under yellow and hands on a passing.
        /// </summary>
        [Fact]
        public void ScoreboardReadsTheLiveRace()
        {
            int port = DeviceCenterHost.FreePort();
            using DeviceCenterHost host = new DeviceCenterHost();
            RMonitorModuleWorker module = new RMonitorModuleWorker(host.Manager) { PortNumber = port };
            host.Manager.RefreshRequested += (sender, e) =>
            {
                IRMonitorModule rMonitor = host.Manager.RMonitorModule;
                // A refresh may be requested while the module is missing or not yet active; then
                // nothing is sent.
                if (rMonitor?.IsActive != true)
                {
                    return;
                }

                // Each competitor goes out through two overloads: the one ending in an integer
                // gives a $A record, and the one ending in a string gives $COMP, as the records
                // checked below show.
                rMonitor.CompetitorInformation("12", "12", "1234567", "Ann", "Lee", "USA", 3);
                rMonitor.CompetitorInformation("12", "12", 3, "Ann", "Lee", "USA", string.Empty);
                rMonitor.CompetitorInformation("7", "7", "7654321", "Bo", "Ray", "CAN", 3);
                rMonitor.CompetitorInformation("7", "7", 3, "Bo", "Ray", "CAN", string.Empty);
                rMonitor.RunInformation(41, "Heat 2 Stock");
                rMonitor.ClassInformation(41, "Heat 2");
                rMonitor.SettingInformation("TRACKNAME", "Oval Park");
                // 83.456 seconds is 1 minute 23.456 seconds, so the $G record carries
                // "00:01:23.456".
                rMonitor.RaceInformation(1, "12", 10, TimeSpan.FromSeconds(83.456));
                rMonitor.RaceInformation(2, "7", 9, TimeSpan.FromSeconds(80.5));
                // Practice times go out as $H; 7.95 seconds becomes "00:00:07.950", padded to
                // three decimals.
                rMonitor.PracticeQualifyingInformation(1, "12", 10, TimeSpan.FromSeconds(7.95));
                rMonitor.PracticeQualifyingInformation(2, "7", 9, TimeSpan.Zero);
            };
            host.Start(module);

            using ScoreboardClient scoreboard = new ScoreboardClient(port);
            // The heartbeat values and the passing are set only once the scoreboard is connected.
            Assert.True(DeviceCenterHost.WaitFor(() => module.DeviceConnections.Count == 1));
            host.Manager.RMonitorModule.LapsToGo = 5;
            host.Manager.RMonitorModule.TimeToGo = TimeSpan.Zero;
            host.Manager.RMonitorModule.RaceTime = TimeSpan.FromSeconds(83.456);
            host.Manager.RMonitorModule.FlagStatus = "Yellow";
            // The passing becomes $J with both times to the millisecond; 8.123 s is sent as
            // "00:00:08.123".
            host.Manager.RMonitorModule.PassingInformation("12", TimeSpan.FromSeconds(8.123), TimeSpan.FromSeconds(83.456));

            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$A,\"12\",\"12\",\"1234567\",\"Ann\",\"Lee\",\"USA\",3"));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$COMP,\"7\",\"7\",3,\"Bo\",\"Ray\",\"CAN\",\"\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$B,41,\"Heat 2 Stock\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$C,41,\"Heat 2\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$E,\"TRACKNAME\",\"Oval Park\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$G,1,\"12\",10,\"00:01:23.456\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$G,2,\"7\",9,\"00:01:20.500\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$H,1,\"12\",10,\"00:00:07.950\""));
            Assert.NotNull(scoreboard.WaitForRecord(r => r == "$J,\"12\",\"00:00:08.123\",\"00:01:23.456\""));
            // The $F heartbeat carries laps to go (5), time to go ("00:00:00"), one field left
            // unchecked, the race time to whole seconds ("00:01:23" from 83.456 s) and the flag.
            Assert.NotNull(scoreboard.WaitForRecord(r => r.StartsWith("$F,5,\"00:00:00\",\"") && r.EndsWith("\",\"00:01:23\",\"Yellow\"")));
        }

        /// <summary>
        /// A port already taken: the TCP modules record the bind error and keep running, with no
        /// scoreboard connected.
        /// </summary>
        [Theory]
        [InlineData("RMonitor")]
        [InlineData("Multiloop Timing")]
        public void PortInUseIsReportedAsTheModulesError(string moduleName)
        {
            using Socket taken = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Port 0 picks a free port, and the listening socket holds it for the whole test.
            taken.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            taken.Listen();
            int port = ((IPEndPoint)taken.LocalEndPoint).Port;

            using DeviceCenterHost host = new DeviceCenterHost();
            IModule module = moduleName == "RMonitor"
                ? new RMonitorModuleWorker(host.Manager) { PortNumber = port }
                : new MultiLoopTimingModuleWorker(host.Manager) { PortNumber = port };
            host.Start(module);

            Assert.True(DeviceCenterHost.WaitFor(() => module.ErrorMessage != null));
            Assert.Contains("in use", module.ErrorMessage);
            Assert.Equal(moduleName, module.Name);
            // Unlike the Web and Service modules in WebModuleTests, these modules stay active
            // after the bind error.
            Assert.True(module.IsActive);
            Assert.Empty(module.DeviceConnections);
        }
    }
}
