/*
 * Tests BroadcastWorker against a CloudApiStandIn, which records status posts, and a
 * LiveDataStandIn, which records received events and connection query strings. A broadcast is
 * opened for track 42 in Racing mode, and one RaceData is sent and decoded from its pipe-separated
 * payload. BroadcastStop must then send leaveTrack and return the status to NotBroadcasting. The
 * second test points the worker at a live-data address with nothing listening and expects
 * BroadcastError, a message and no connection.
 */
using System.Text.Json.Nodes;
using TorteRex.Broadcasting;
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Cloud;
using TorteRex.Stubs.CloudServers;
using Xunit;

namespace TorteRex.Tests.Cloud
{
    public class BroadcastWorkerTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        [Fact]
        public void Broadcast_EmitsTheRaceData_ToTheLiveDataServer()
        {
            using CloudApiStandIn cloud = new CloudApiStandIn();
            cloud.Start();
            using LiveDataStandIn live = new LiveDataStandIn();
            live.Start();
            CloudWorker cloudWorker = new CloudWorker(TorteRex.Cloud.Objects.Enums.SoftwareEdition.TorteRexSE, "TorteRex SE", 300000, 300000) { CloudURI = cloud.BaseAddress };
            BroadcastWorker worker = new BroadcastWorker(cloudWorker) { LiveAPIURI = live.BaseAddress };
            // Start is called on the test thread and returns, unlike the Alvedor worker's loop,
            // which the other tests run on a separate task.
            worker.Start();

            worker.BroadcastStart(42, null, false, BroadcastMode.Racing);
            try
            {
                // Waits for both the status and the connection, so SendRaceData is not called
                // before the socket is up.
                Assert.True(SpinWait.SpinUntil(() => worker.BroadcastStatus == BroadcastStatus.Broadcasting && worker.IsConnected, Timeout));

                worker.SendRaceData(new RaceData { classNames = "Pro Buggy", raceNumber = "3", eventName = "Spring Open" });

                // TryTake blocks until an event arrives or the timeout runs out; the first event
                // taken must be sendRaceData, so nothing else may reach the live server before it.
                Assert.True(live.Received.TryTake(out var received, Timeout));
                Assert.Equal("sendRaceData", received.Event);
                // The payload is a JSON string: t is "t" followed by the track number given to
                // BroadcastStart, and d holds the fields joined by '|', with class names at index
                // 0, race number at 4 and event name at 12.
                JsonNode payload = JsonNode.Parse((string)received.Data);
                Assert.Equal("t42", (string)payload["t"]);
                string[] fields = ((string)payload["d"]).Split('|');
                Assert.Equal("Pro Buggy", fields[0]);
                Assert.Equal("3", fields[4]);
                Assert.Equal("Spring Open", fields[12]);
                // Each connection is recorded as its query string, and one of them must carry
                // userType=TorteRex as a parameter of its own.
                Assert.Contains(live.Connections, x => x.Split('&').Contains("userType=TorteRex"));
                // The opening status update tells the cloud the mode (Racing = 2).
                Assert.True(SpinWait.SpinUntil(() => cloud.Posts.Any(x => (string)x["endpoint"] == "account/statusUpdate" && (long)x["body"]["activity_status"] == 2), Timeout));
            }
            finally
            {
                worker.BroadcastStop();
            }

            // After the stop, the next event is leaveTrack, with the bare room name t42 as its
            // data.
            Assert.True(live.Received.TryTake(out var leave, Timeout));
            Assert.Equal(("leaveTrack", "t42"), (leave.Event, (string)leave.Data));
            Assert.Equal(BroadcastStatus.NotBroadcasting, worker.BroadcastStatus);
        }

        [Fact]
        public void LiveDataServerDown_IsReportedAsABroadcastError()
        {
            LiveDataStandIn live = new LiveDataStandIn();
            live.Start();
            string address = live.BaseAddress;
            live.Dispose();
            BroadcastWorker worker = new BroadcastWorker(new CloudWorker("TorteRex SE", 0, 0)) { LiveAPIURI = address };
            worker.Start();

            worker.BroadcastStart(42, null, false, BroadcastMode.Racing);
            try
            {
                Assert.True(SpinWait.SpinUntil(() => worker.BroadcastStatus == BroadcastStatus.BroadcastError, Timeout));
                Assert.False(string.IsNullOrEmpty(worker.ErrorMessage));
                // The failed connect leaves the worker disconnected as well as in error.
                Assert.False(worker.IsConnected);
            }
            finally
            {
                worker.BroadcastStop();
            }
        }
    }
}
