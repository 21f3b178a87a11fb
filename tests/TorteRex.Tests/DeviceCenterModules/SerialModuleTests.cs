using TorteRex.DeviceCenter.RaceLight.Module;
using TorteRex.DeviceCenter.RIDE.Module;
using TorteRex.Stubs.DeviceCenterModules;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    public class SerialModuleTests
    {
        /// <summary>
        /// On connect the lights get a reset and the start/finish timings (ScoringEngineGlobal.BackgroundThreads's
        /// settings); Ctrl+F8 on the race screen (RaceViewModel.KeyPressAndGlobalChanges) sets status 2 after the delay.
        /// </summary>
        [Fact]
        public void RaceLightsGetTheirTimingsAndTheStatus()
        {
            using RaceLightDevice lights = new RaceLightDevice();
            using DeviceCenterHost host = new DeviceCenterHost();
            RaceLightModuleWorker module = new RaceLightModuleWorker(host.Manager);
            module.SerialPortName = lights.ModulePortName;
            module.DelayMilliseconds = 300;
            module.StartMilliseconds = 5000;
            module.FinishMilliseconds = 3000;
            host.Start(module);

            Assert.True(lights.WaitFor(() => lights.Status == 0 && lights.StartMilliseconds == 5000 && lights.FinishMilliseconds == 3000, DeviceCenterHost.Timeout));
            Assert.True(module.IsSerialPortConnected);

            host.Manager.RaceLightModule.SetStatus(2);

            Assert.True(lights.WaitFor(() => lights.Status == 2, DeviceCenterHost.Timeout));
            // The reset runs on its own task, so it may come after the timings.
            Assert.Equal(new[] { "SET_FINISH_TO=3000", "SET_START_TO=5000", "SET_STATUS=0" }, lights.Commands.Take(3).Order());
            Assert.Equal("SET_STATUS=2", lights.Commands.Last());
        }

        /// <summary>
        /// The lights' port goes away: the module notices, retries, and when the port is back
        /// sends the reset and timings again.
        /// </summary>
        [Fact]
        public void RaceLightsAreReconnectedWhenTheirPortComesBack()
        {
            using RaceLightDevice lights = new RaceLightDevice();
            using DeviceCenterHost host = new DeviceCenterHost();
            RaceLightModuleWorker module = new RaceLightModuleWorker(host.Manager) { StartMilliseconds = 5000 };
            module.SerialPortName = lights.ModulePortName;
            host.Start(module);
            Assert.True(lights.WaitFor(() => lights.StartMilliseconds == 5000, DeviceCenterHost.Timeout));

            lights.Unplug();
            Assert.True(DeviceCenterHost.WaitFor(() => !module.IsSerialPortConnected));
            lights.Commands.Clear();
            lights.Plug();

            Assert.True(lights.WaitFor(() => lights.Commands.Contains("SET_START_TO=5000"), DeviceCenterHost.Timeout));
            Assert.True(module.IsSerialPortConnected);
        }

        /// <summary>
        /// The race screen's update (RaceViewModel.MultiLoopAndRMonitor): round 2, heat 3, 4:05 elapsed, the top
        /// cars, the leader's laps and who improved.
        /// </summary>
        [Fact]
        public void DisplayBoardShowsTheRace()
        {
            using RIDEBoard board = new RIDEBoard();
            using DeviceCenterHost host = new DeviceCenterHost();
            RIDEModuleWorker module = new RIDEModuleWorker(host.Manager) { SerialPortName = board.ModulePortName };
            host.Start(module);
            Assert.True(DeviceCenterHost.WaitFor(() => module.IsSerialPortConnected));

            host.Manager.RIDEModule.SendUpdate(2, 3, 4, 5, new List<long> { 12, 7 }, 10, new List<long> { 7 });

            Assert.True(board.WaitFor(() => board.Display != null, DeviceCenterHost.Timeout));
            Assert.Equal(new[] { "2", "3", "4", "5", "12,7", "10", "7" }, board.Display);
            Assert.Equal("[2:3:4:5:12,7:10:7:88888]", board.Frames.Single());
        }

        /// <summary>
        /// The board's port goes away: the next update fails, is reported and closes the port;
        /// once the port is back and set again, the board gets the last frame.
        /// </summary>
        [Fact]
        public void DisplayBoardGetsTheLastFrameAfterItsPortComesBack()
        {
            using RIDEBoard board = new RIDEBoard();
            using DeviceCenterHost host = new DeviceCenterHost();
            RIDEModuleWorker module = new RIDEModuleWorker(host.Manager) { SerialPortName = board.ModulePortName };
            host.Start(module);
            Assert.True(DeviceCenterHost.WaitFor(() => module.IsSerialPortConnected));
            host.Manager.RIDEModule.SendUpdate(1, 1, 0, 30, new List<long> { 12 }, 1, new List<long>());
            Assert.True(board.WaitFor(() => board.Frames.Count == 1, DeviceCenterHost.Timeout));

            board.Unplug();
            host.Manager.RIDEModule.SendUpdate(1, 1, 0, 31, new List<long> { 12 }, 1, new List<long>());

            Assert.True(DeviceCenterHost.WaitFor(() => !host.Errors.IsEmpty));
            Assert.Equal("RIDE", host.Errors.First().ModuleName);
            Assert.False(module.IsSerialPortConnected);

            board.Plug();
            module.SerialPortName = board.ModulePortName;

            Assert.True(board.WaitFor(() => board.Frames.Count == 2, DeviceCenterHost.Timeout));
            Assert.Equal("[1:1:0:31:12:1::88888]", board.Frames.Last());
        }
    }
}
