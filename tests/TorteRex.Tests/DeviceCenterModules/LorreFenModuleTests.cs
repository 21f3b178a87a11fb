/*
 * Runs the TorteRex JSON module under DeviceCenterHost with a one-second refresh. One test hands
 * it a race and two drivers, then polls either the local output file or the file the local cloud
 * API server received until the race appears. It then checks the race fields and the drivers in
 * order. The other test points local output at a folder that does not exist and checks the module
 * error it reports.
 */
using System.Text.Json.Nodes;
using TorteRex.Cloud;
using TorteRex.Cloud.Objects.Enums;
using TorteRex.DeviceCenter.LorreFen.Module;
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Data;
using TorteRex.Stubs.CloudServers;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    public class LorreFenModuleTests
    {
        /// <summary>
        /// The race screen hands over the race and its drivers (RaceViewModel.DeviceCenterLorreFen); on its next
        /// refresh the module writes them as one JSON document to the local file, or pushes it
        /// through the cloud worker (to the cloud API stand-in).
        /// </summary>
        [Theory]
        [InlineData(LorreFenOutputLocationType.Local)]
        [InlineData(LorreFenOutputLocationType.Cloud)]
        public void RefreshWritesTheRaceAndItsDrivers(LorreFenOutputLocationType outputLocationType)
        {
            using CloudApiStandIn cloud = new CloudApiStandIn();
            // The server is started first; its BaseAddress becomes the CloudWorker's CloudURI, so
            // cloud output is sent to it.
            cloud.Start();
            CloudWorker cloudWorker = new CloudWorker(SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000) { CloudURI = cloud.BaseAddress };
            // Each run gets a fresh temp folder, deleted in finally whichever output type ran.
            DirectoryInfo folder = Directory.CreateTempSubdirectory("torterex-lorrefen-");
            try
            {
                using DeviceCenterHost host = new DeviceCenterHost();
                // RefreshSeconds = 1, so a refresh follows soon after the data is handed over.
                LorreFenModuleWorker module = new LorreFenModuleWorker(host.Manager, cloudWorker)
                {
                    RefreshSeconds = 1,
                    OutputLocationType = outputLocationType,
                    FilePath = folder.FullName,
                    FileName = "race.json"
                };
                host.Start(module);

                RaceData raceData = new RaceData { Name = "Heat 2", Information = "Stock", LapsLeftDisplay = "5", FlagColor = "Yellow" };
                List<DriverData> driverDatas = new List<DriverData>
                {
                    new DriverData { FirstName = "Ann", LastName = "Lee", Laps = 10 },
                    new DriverData { FirstName = "Bo", LastName = "Ray", Laps = 9 }
                };
                // Handed over only after the module is active; the poll below skips refreshes that
                // carry no race.
                host.Manager.LorreFenModule.GetJSONRefresh(raceData, driverDatas);

                string path = Path.Combine(folder.FullName, "race.json");
                JsonNode document = null;
                Assert.True(DeviceCenterHost.WaitFor(() =>
                {
                    string json = null;
                    try
                    {
                        // A local file may be caught half written; it is read again on the next poll.
                        json = outputLocationType == LorreFenOutputLocationType.Local ? File.ReadAllText(path) : cloud.Files.GetValueOrDefault("race.json");
                        document = json == null ? null : JsonNode.Parse(json);
                    }
                    catch (Exception e) when (e is IOException || e is System.Text.Json.JsonException)
                    {
                    }

                    // A refresh before the race was handed over writes {"Race":null,"Drivers":null}.
                    return document?["Race"] != null;
                }));

                Assert.Equal("Heat 2", (string)document["Race"]["Name"]);
                Assert.Equal("Yellow", (string)document["Race"]["FlagColor"]);
                // Each driver becomes its first name, last name and laps joined by spaces, and the
                // order must match the list handed over.
                Assert.Equal(new[] { "Ann Lee 10", "Bo Ray 9" }, document["Drivers"].AsArray().Select(d => $"{d["FirstName"]} {d["LastName"]} {d["Laps"]}"));
            }
            finally
            {
                folder.Delete(true);
            }
        }

        /// <summary>
        /// A local output folder that does not exist: each refresh reports it and writes nothing.
        /// </summary>
        [Fact]
        public void MissingFolderIsReported()
        {
            string missing = Path.Combine(Path.GetTempPath(), "torterex-lorrefen-" + Guid.NewGuid().ToString("N"));
            using DeviceCenterHost host = new DeviceCenterHost();
            // No cloud worker is passed; only local output is exercised.
            LorreFenModuleWorker module = new LorreFenModuleWorker(host.Manager, null)
            {
                RefreshSeconds = 1,
                OutputLocationType = LorreFenOutputLocationType.Local,
                FilePath = missing,
                FileName = "race.json"
            };
            host.Start(module);
            // Called on the worker directly rather than through host.Manager.
            module.GetJSONRefresh(new RaceData { Name = "Heat 2" }, new List<DriverData>());

            // Waits for the first reported error; its module name and text must match exactly.
            Assert.True(DeviceCenterHost.WaitFor(() => !host.Errors.IsEmpty));
            Assert.Equal("TorteRex JSON", host.Errors.First().ModuleName);
            Assert.Equal("TorteRex JSON file path must be valid", host.Errors.First().Error);
            // The module does not create the missing folder.
            Assert.False(Directory.Exists(missing));
        }
    }
}
