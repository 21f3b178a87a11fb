/*
 * Drives MultiLoopTimingModuleWorker through a DeviceCenterHost and checks the records it writes
 * to a ScoreboardClient on the module's port. All repeat intervals are set to one second, and
 * entries, run and track information are fed before the client connects. Heartbeat values and the
 * lap, leader and flag events follow once the connection is seen. Each expected record is built
 * with Record and matched by WaitForRecord. Most numeric fields appear in uppercase hexadecimal,
 * for example 83456 ms as "14600".
 */
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.DeviceCenter.MultiLoopTiming.Module.Data;
using TorteRex.DeviceCenter.Objects.Interfaces;
using Xunit;

namespace TorteRex.Tests.DeviceCenterModules
{
    public class MultiLoopTimingModuleTests
    {
        /// <summary>
        /// U+00A6, the broken bar, separates the fields within a record.
        /// </summary>
        private const char SEP = '\u00A6';

        /// <summary>
        /// Builds the exact text of a record: "$" then the fields joined by SEP, e.g. Record("H",
        /// "N") gives "$H¦N".
        /// </summary>
        private static string Record(params string[] fields)
        {
            return "$" + string.Join(SEP, fields);
        }

        /// <summary>
        /// The race screen hands on entries, run and track (RaceViewModel.MultiLoopAndRMonitor), the heartbeat
        /// properties and a completed lap under yellow (RaceViewModel.DeviceCenterLiveBroadcast);
        /// a timing client reads the records, the repeated ones on their one-second timers.
        /// </summary>
        [Fact]
        public void TimingClientReadsTheLiveRace()
        {
            int port = DeviceCenterHost.FreePort();
            using DeviceCenterHost host = new DeviceCenterHost();
            // One-second repeats keep the repeated E, R, T and V records arriving well within each
            // WaitForRecord.
            MultiLoopTimingModuleWorker module = new MultiLoopTimingModuleWorker(host.Manager)
            {
                PortNumber = port,
                CurrentEntriesInformationRepeatSeconds = 1,
                CurrentRunInformationRepeatSeconds = 1,
                CurrentTrackInformationRepeatSeconds = 1,
                VersionInformationRepeatSeconds = 1
            };
            host.Start(module);

            IMultiLoopTimingModule multiLoop = host.Manager.MultiLoopTimingModule;
            multiLoop.UpdateEntryInformation(new List<IEntryInformation>
            {
                new EntryInformation { ResultID = 1, CompetitorNumber = "12", UniqueIdentifier = 301, DriverName = "Zoë Lee", StartPosition = 2, Fields = new List<string> { "", "Acme" } },
                new EntryInformation { ResultID = 2, CompetitorNumber = "7", UniqueIdentifier = 302, DriverName = "Bo Ray", StartPosition = 1, Fields = new List<string> { "", "" } }
            });
            multiLoop.UpdateRunInformation(41, "Spring Cup", "Heat 2 Stock", "A1");
            multiLoop.UpdateTrackInformation(5, "Oval Park", "Speedway Club", 15748f, new List<IMultiLoopTimingSection>
            {
                new MultiLoopTimingSection { Name = "S1", LengthInches = 7874, StartLabel = "SF", EndLabel = "P1" }
            });

            using ScoreboardClient client = new ScoreboardClient(port);
            // Waits until the module has registered the client before setting live values and
            // queueing events.
            Assert.True(DeviceCenterHost.WaitFor(() => module.DeviceConnections.Count == 1));
            multiLoop.TrackStatus = "Y";
            multiLoop.ElapsedTimeMilliseconds = 83456;
            multiLoop.LapsToGo = 5;
            multiLoop.TimeToGoMilliseconds = 0;
            multiLoop.QueueCompletedLapResults(1, 10, 1, "12", 301, 10, 83456, 8123, "T", 7950, 4, 0, 0, 0, 0, 1, 7950, "A", "Y", 0, 0, 1, 2);
            multiLoop.QueueNewLeaderInformation("12", 1, 10, 83456);
            multiLoop.QueueFlagInformation("Y", 10, 60000000, 10, 23456000, 10, 0, 1, "12", "0.0000");

            // ResultID 1 and UniqueIdentifier 301 appear as "1" and "12D" (0x12D = 301); the empty
            // first field and "Acme" follow in order.
            Assert.NotNull(client.WaitForRecord(r => r == Record("E", "R", "1", "", "12", "12D", "Zoë Lee", "2", "2", "", "Acme", "12")));
            Assert.NotNull(client.WaitForRecord(r => r == Record("E", "R", "2", "", "7", "12E", "Bo Ray", "1", "2", "", "", "7")));
            // Run id 41 is sent as "29" (0x29 = 41); StartsWith leaves the remaining fields
            // unchecked.
            Assert.NotNull(client.WaitForRecord(r => r.StartsWith(Record("R", "R", "29", "", "Spring Cup", "", "Heat 2 Stock", "A1", ""))));
            // Track length 15748 is written in decimal, while the section's 7874 inches become
            // "1EC2" (0x1EC2 = 7874).
            Assert.NotNull(client.WaitForRecord(r => r == Record("T", "R", "5", "", "Oval Park", "Speedway Club", "15748", "1", "S1", "1EC2", "SF", "P1")));
            Assert.NotNull(client.WaitForRecord(r => r == Record("V", "N", "1", "", "1", "7", "Feed by TorteRex ScoringEngine")));
            // The heartbeat is matched loosely: track status Y somewhere between separators, then
            // a tail of elapsed 83456 ms as "14600", laps to go 5 and time to go 0.
            Assert.NotNull(client.WaitForRecord(r => r.StartsWith(Record("H", "N")) && r.Contains(SEP + "Y" + SEP) && r.EndsWith(SEP + "14600" + SEP + "5" + SEP + "0")));
            // Lap 10 becomes "A", 83456 becomes "14600", 8123 becomes "1FBB" and 7950 becomes
            // "1F0E"; text arguments such as "T", "A" and "Y" pass through unchanged.
            Assert.NotNull(client.WaitForRecord(r => r == Record("C", "U", "1A", "", "1", "12", "12D", "A", "14600", "1FBB", "T", "1F0E", "4", "0", "0", "0", "0", "1", "1F0E", "A", "Y", "0", "0", "1", "2")));
            Assert.NotNull(client.WaitForRecord(r => r == Record("N", "N", "0", "", "12", "1", "A", "14600", "0")));
            // 60000000 and 23456000 become "3938700" and "165E900", each lap count of 10 becomes
            // "A", and "0.0000" is kept as given.
            Assert.NotNull(client.WaitForRecord(r => r == Record("F", "N", "0", "", "Y", "A", "3938700", "A", "165E900", "A", "0", "1", "12", "1", "0.0000")));
        }
    }
}
