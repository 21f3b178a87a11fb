using Newtonsoft.Json.Linq;
using TorteRex.Alvedor.Broadcasting;
using TorteRex.Alvedor.Broadcasting.Data;
using TorteRex.Alvedor.Broadcasting.Enums;
using TorteRex.Cloud;
using TorteRex.Stubs.CloudServers;
using TorteRex.TimingEngine.Enums;
using Xunit;

namespace TorteRex.Tests.Cloud
{
    public class AlvedorBroadcastWorkerTests
    {
        /// <summary>
        /// Upper bound for every wait; each poll returns as soon as its condition holds, so this
        /// only limits how long a failing test takes.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Loads one race with one rider (driver 7, position 1, Ada) and a clock at 120 s elapsed
        /// and 180 s remaining, with every other collection empty; the assertions read the class
        /// name, the first name and the remaining time back out of this data.
        /// </summary>
        private static void Refresh(AlvedorBroadcastWorker worker)
        {
            worker.GetJSONRefresh(new AlvedorRaceJSON { ClassName = "Pro Buggy", RaceNumber = 3 },
                new List<AlvedorRiderJSON> { new AlvedorRiderJSON { DriverLID = 7, Position = 1, FirstName = "Ada" } },
                new List<AlvedorLapJSON>(), new List<AlvedorSectorJSON>(), new List<AlvedorSegmentJSON>(), new AlvedorEstimatedPositionJSON(),
                new List<AlvedorGPSRiderJSON>(), new AlvedorWeatherJSON(), new List<AlvedorAnnouncementJSON>());
            worker.GetJSONClockRefresh(new AlvedorClockJSON { Elapsed = 120, Remaining = 180, FlagType = FlagType.Green });
        }

        [Fact]
        public async Task Broadcast_PublishesTheSnapshot_ToLocalFilesAndTheCloud()
        {
            using CloudApiStandIn cloud = new CloudApiStandIn();
            cloud.Start();
            string folder = Path.Combine(Path.GetTempPath(), "torterex-alvedor-" + Guid.NewGuid().ToString("N"));
            AlvedorBroadcastWorker worker = new AlvedorBroadcastWorker(new CloudWorker("TorteRex SE", 0, 0) { CloudURI = cloud.BaseAddress })
            {
                RefreshSeconds = 1,
                IsLocalFileCreationEnabled = true,
                LocalFileCreationFolder = folder,
                IsTorteRexCloudSyncEnabled = true,
            };
            // Start is run on its own thread (LongRunning) and is awaited after Shutdown, which
            // shows it keeps running until shut down.
            Task loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            try
            {
                Refresh(worker);
                worker.BroadcastStart();

                // Only clock.json is waited for, on both outputs; race.json and riders.json are
                // read straight after without a wait, so the test relies on them being written no
                // later than clock.json.
                Assert.True(SpinWait.SpinUntil(() => cloud.Files.ContainsKey("alvedor/clock.json") && File.Exists(Path.Combine(folder, "clock.json")), Timeout));
                Assert.Equal("Pro Buggy", (string)JObject.Parse(File.ReadAllText(Path.Combine(folder, "race.json")))["ClassName"]);
                Assert.Equal("Ada", (string)JArray.Parse(cloud.Files["alvedor/riders.json"])[0]["FirstName"]);
                // 180 is the Remaining value given in Refresh; casting to double accepts it
                // whether it is written as 180 or 180.0.
                Assert.Equal(180d, (double)JObject.Parse(cloud.Files["alvedor/clock.json"])["Remaining"]);
                Assert.Equal(AlvedorBroadcastStatus.Broadcasting, worker.AlvedorBroadcastStatus);
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task CloudDown_TurnsTheStatusToError_AndKeepsBroadcasting()
        {
            CloudApiStandIn cloud = new CloudApiStandIn();
            cloud.Start();
            string address = cloud.BaseAddress;
            cloud.Dispose();
            AlvedorBroadcastWorker worker = new AlvedorBroadcastWorker(new CloudWorker("TorteRex SE", 0, 0) { CloudURI = address }) { RefreshSeconds = 1, IsTorteRexCloudSyncEnabled = true };
            Task loop = Task.Factory.StartNew(worker.Start, TaskCreationOptions.LongRunning);
            try
            {
                Refresh(worker);
                worker.BroadcastStart();

                Assert.True(SpinWait.SpinUntil(() => worker.AlvedorBroadcastStatus == AlvedorBroadcastStatus.Error, Timeout));
                // Only the prefix of the error text is checked.
                Assert.StartsWith("TorteRex cloud: No response", worker.ErrorMessage);
                // The failed cloud upload sets Error but does not end the broadcast.
                Assert.True(worker.IsBroadcasting);
            }
            finally
            {
                worker.Shutdown();
                await loop.WaitAsync(Timeout);
            }
        }

        [Fact]
        public void BroadcastStart_WithNoOutputOn_IsDisabled()
        {
            // No output flag is set and no loop is started, so BroadcastStart alone has to settle
            // the status.
            AlvedorBroadcastWorker worker = new AlvedorBroadcastWorker(new CloudWorker("TorteRex SE", 0, 0));

            worker.BroadcastStart();

            Assert.Equal(AlvedorBroadcastStatus.Disabled, worker.AlvedorBroadcastStatus);
            Assert.False(worker.IsBroadcasting);
        }
    }
}
