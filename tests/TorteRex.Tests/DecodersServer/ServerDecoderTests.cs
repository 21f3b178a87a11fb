using Xunit;
using MylapsSDK.StandIn;
using TorteRex.Decoder.Delta5;
using TorteRex.Decoder.FlagtronicsTrackDirector;
using TorteRex.Decoder.GPS;
using TorteRex.Decoder.MYLAPSX2;
using TorteRex.Decoder.MYLAPSX2LinkServer;
using TorteRex.Decoder.MYLAPSX2Server;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Stubs.DecodersServer;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.Tests.DecodersServer
{
    /// <summary>
    /// Each decoder or server against its stand-in on 127.0.0.1. The device ports are fixed by the
    /// code (5000, 23456, 54322), so these tests run one at a time.
    /// </summary>
    [Collection("ServerDecoderDevices")]
    public class ServerDecoderTests
    {
        #region Passings
        [Fact]
        public void Delta5PassRecordsReachTheManagerWithTheNodesFrequency()
        {
            // By argument order, node 0 gets 5658 and node 1 gets 5695.
            using var timer = new Delta5Timer(5000, 5658, 5695);
            var decoder = new Delta5Decoder(null);
            using var run = new ServerDecoderRun();
            run.LoadDecoder(decoder);
            // The socket.io client (SocketIoClientDotNet 1.0.5) now and then stays "opening" on a
            // connect (about one in ten here); the decoder then gives up after the client's 20 s
            // connect timeout and dials again, so this wait is longer.
            Assert.True(ServerDecoderRun.WaitUntil(() => decoder.Nodes.Count == 2 && ((IDecoder)decoder).IsUTCAdjustmentCompleted && decoder.FirmwareVersion == "1.0", TimeSpan.FromSeconds(40)));

            // The passes go out in reverse node order; sorting by DecoderMicroseconds puts node
            // 1's earlier pass first, hence 5695 before 5658.
            timer.SendPass(1, 12345);
            timer.SendPass(0, 23456);

            var passings = ServerDecoderRun.WaitFor(run.Passings, 2).OrderBy(x => x.DecoderMicroseconds).ToList();
            Assert.Equal(new long?[] { 5695, 5658 }, passings.Select(x => x.VideoFrequency));
            Assert.Equal(new long?[] { 12345000, 23456000 }, passings.Select(x => x.DecoderMicroseconds));
            // MicrosecondsUTC must be DecoderMicroseconds plus the decoder's adjustment, the same
            // shift for both passings.
            Assert.All(passings, x => Assert.Equal(x.DecoderMicroseconds + ((IDecoder)decoder).DecoderMicrosecondsUTCAdjustment, x.MicrosecondsUTC));
        }

        /// <summary>
        /// The link server hands GPS and CAN records to the manager and a geo-line crossing to the
        /// GPS decoder of that timeline, which sends it on as a passing.
        /// </summary>
        [Fact]
        public void LinkServerGPSAndCANRecordsAndGeolinePassingsReachTheManager()
        {
            using var server = new LinkServerStandIn("scoring", "secret");
            var linkServer = new MYLAPSX2LinkServer() { IPAddress = "127.0.0.1", Username = "scoring", Password = "secret" };
            var gpsDecoder = new GPSDecoder(null) { GPSTimelineLID = 3 };
            using var run = new ServerDecoderRun();
            run.Manager.LoadMYLAPSX2LinkServer(linkServer);
            run.Manager.StartMYLAPSX2LinkServer();
            run.LoadDecoder(gpsDecoder);
            // The link server must be logged in and the GPS decoder connected before any record is
            // sent.
            Assert.True(ServerDecoderRun.WaitUntil(() => linkServer.IsAuthenticated && ((IDecoder)gpsDecoder).DecoderStatus == DecoderStatus.Connected));

            long time = ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow);
            server.SendGPS(2, 4711, time, 52.25, 4.5, 88);
            server.SendCAN(2, 4711, time + 1000, 0x123, new[] { 1, 2, 255 });
            // Timeline 9 is not the decoder's GPSTimelineLID of 3, so transponder 4712 must give
            // no passing, which the single-passing assert below proves.
            server.SendGeotrigger(9, 4712, time + 1500);
            server.SendGeotrigger(3, 4711, time + 2000);

            var gps = Assert.Single(ServerDecoderRun.WaitFor(run.GPSRecords, 1));
            // The GPS values come through unchanged, base link 2 included, with the speed as a
            // double.
            Assert.Equal((4711L, 2L, time, 52.25, 4.5, 88.0), (gps.TransponderNumber, gps.BaseLinkID, gps.MicrosecondsUTC, gps.Latitude, gps.Longitude, gps.SpeedKPH));
            var can = Assert.Single(ServerDecoderRun.WaitFor(run.CANRecords, 1));
            Assert.Equal((4711L, 0x123L, time + 1000), (can.TransponderNumber, can.CanID, can.MicrosecondsUTC));
            Assert.Equal(new[] { 1, 2, 255 }, can.Data);
            var passing = Assert.Single(ServerDecoderRun.WaitFor(run.Passings, 1));
            // For the geo-line passing, decoder time and UTC time are equal, so no adjustment is
            // applied.
            Assert.Equal((4711L, time + 2000, time + 2000), (passing.TransponderNumber.Value, passing.DecoderMicroseconds.Value, passing.MicrosecondsUTC));
            Assert.Equal(TransponderType.Legacy, passing.TransponderType);
        }

        [Fact]
        public void GPSDecoderTimeRequestIsAnsweredByTheRunningLinkServer()
        {
            using var server = new LinkServerStandIn("scoring", "secret");
            var linkServer = new MYLAPSX2LinkServer() { IPAddress = "127.0.0.1", Username = "scoring", Password = "secret" };
            var gpsDecoder = new GPSDecoder(null) { GPSTimelineLID = 3 };
            using var run = new ServerDecoderRun();
            long? time = null;
            // TimeReceived is wired before the server starts, so the answer cannot arrive before
            // anyone listens.
            run.Manager.TimeReceived += (sender, e) => time = ((TorteRex.Decoder.Objects.EventArguments.TimeArguments)e).MicrosecondsUTC;
            run.Manager.LoadMYLAPSX2LinkServer(linkServer);
            run.Manager.StartMYLAPSX2LinkServer();
            run.LoadDecoder(gpsDecoder);
            // The test waits for Running, not just authentication, before the GPS decoder sends
            // its request.
            Assert.True(ServerDecoderRun.WaitUntil(() => linkServer.ServerStatus == ServerStatus.Running));

            gpsDecoder.RequestTime();

            Assert.True(ServerDecoderRun.WaitUntil(() => time.HasValue));
            // The answered time must fall in the 5 s before the check.
            Assert.InRange(time.Value, ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow) - 5_000_000, ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow));
        }

        [Fact]
        public void TrackDirectorGPSPositionsReachTheManager()
        {
            using var device = new TrackDirectorStandIn(TrackDirectorStandIn.Port);
            var trackDirector = new FlagtronicsTrackDirector() { ConnectionType = TrackDirectorConnectionType.Ethernet, IPAddress = "127.0.0.1" };
            using var run = new ServerDecoderRun();
            run.Manager.LoadFlagtronicsTrackDirector(trackDirector);
            run.Manager.StartFlagtronicsTrackDirector();
            Assert.True(ServerDecoderRun.WaitUntil(() => trackDirector.ServerStatus == ServerStatus.ServerOnline));

            // The first value is milliseconds into the current UTC day, so 3_600_000 is one hour
            // and the expected time is today at 01:00 UTC.
            device.SendPositions(3_600_000, (1001, 52.25f, 4.5f, 40), (1002, -33.75f, 151.25f, 0));

            // Sorted by transponder because the two records may arrive in either order.
            var records = ServerDecoderRun.WaitFor(run.GPSRecords, 2).OrderBy(x => x.TransponderNumber).ToList();
            // Today at 01:00 UTC, in microseconds since the epoch.
            long time = ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow.Date.AddHours(1));
            Assert.Equal(new[] { 1001L, 1002L }, records.Select(x => x.TransponderNumber));
            Assert.Equal(new[] { 52.25, -33.75 }, records.Select(x => x.Latitude));
            Assert.Equal(new[] { 4.5, 151.25 }, records.Select(x => x.Longitude));
            // The speeds sent as 40 and 0 arrive as 16.09344 and 0 km/h, a linear factor of
            // 0.402336 per unit.
            Assert.Equal(new[] { 16.09344, 0 }, records.Select(x => x.SpeedKPH));
            Assert.All(records, x => Assert.Equal(time, x.MicrosecondsUTC));
        }

        /// <summary>
        /// The X2 server finds the decoder's device by MAC and gives it the device's loop; passings
        /// on that loop reach the manager live, and again as resends when asked for.
        /// </summary>
        [Fact]
        public void X2ServerPassingsReachTheManagerThroughTheX2DecoderLiveAndResent()
        {
            using var x2 = new X2ServerStandIn("127.0.0.1", "admin", "x2pass");
            // Only the first device's MAC matches the decoder's, which is written there without
            // separators; the second device's loop 8 must not be reported.
            x2.AddDevice(11, "00:0B:2C:11:22:33", "Finish", 7, "Finish loop");
            x2.AddDevice(12, "00:0B:2C:11:22:44", "Pit", 8, "Pit loop");
            var server = new MYLAPSX2Server() { IPAddress = "127.0.0.1", Username = "admin", Password = "x2pass" };
            var decoder = new MYLAPSX2Decoder(null) { MACAddress = "000B2C112233" };
            using var run = new ServerDecoderRun();
            run.Manager.LoadMYLAPSX2Server(server);
            run.Manager.StartMYLAPSX2Server();
            run.LoadDecoder(decoder);
            // LoopID 7 shows that the server matched the MAC to the Finish device.
            Assert.True(ServerDecoderRun.WaitUntil(() => decoder.LoopID == 7 && ((IDecoder)decoder).IsUTCAdjustmentCompleted));

            long time = ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow);
            x2.SendPassing(7, 5551234, time, 12, -80);
            // This passing is on the other device's loop, so only two of the three passings reach
            // the manager.
            x2.SendPassing(8, 5551299, time + 500_000, 3, -90);
            x2.SendPassing(7, 5551235, time + 1_500_000, 9, -75);
            x2.SendLoopStatus(7, -83.5);

            var passings = ServerDecoderRun.WaitFor(run.Passings, 2).OrderBy(x => x.DecoderMicroseconds).ToList();
            Assert.Equal(new long?[] { 5551234, 5551235 }, passings.Select(x => x.TransponderNumber));
            Assert.Equal(new long?[] { time, time + 1_500_000 }, passings.Select(x => x.DecoderMicroseconds));
            // The passing numbers 1 and 3 follow the order of sends across both loops, with the
            // loop-8 passing taking 2, rather than the 12 and 9 given as the fourth argument.
            Assert.Equal(new long?[] { 1, 3 }, passings.Select(x => x.PassingNumber));
            // Signal strength is the magnitude of the negative value sent.
            Assert.Equal(new long?[] { 80, 75 }, passings.Select(x => x.SignalStrength));
            Assert.All(passings, x => Assert.Equal(TransponderType.ECode, x.TransponderType));
            // The loop status sent with -83.5 must end up as Noise 50 on the decoder.
            Assert.True(ServerDecoderRun.WaitUntil(() => ((IDecoder)decoder).Noise == 50));

            // The window runs from 1.0 to 2.0 s after the first passing, converted back to
            // DateTime at 10 ticks per microsecond, so only the third passing falls inside it.
            run.Manager.RetrieveX2ServerPassingRecords(DateTime.UnixEpoch.AddTicks((time + 1_000_000) * 10), DateTime.UnixEpoch.AddTicks((time + 2_000_000) * 10));

            var resend = Assert.Single(ServerDecoderRun.WaitFor(run.Resends, 1));
            // The resend carries the same transponder, time and passing number as the live
            // passing, flagged with IsResend.
            Assert.Equal((5551235L, time + 1_500_000, 3L, true), (resend.TransponderNumber.Value, resend.DecoderMicroseconds.Value, resend.PassingNumber.Value, resend.IsResend));
        }
        #endregion

        #region Error paths
        /// <summary>
        /// The link server answers a login hashed from the wrong password with authenticated:false:
        /// the client stays unauthenticated, is never marked connected and gets no GPS data.
        /// </summary>
        [Fact]
        public void LinkServerRefusesAWrongPassword()
        {
            using var server = new LinkServerStandIn("scoring", "secret");
            var linkServer = new MYLAPSX2LinkServer() { IPAddress = "127.0.0.1", Username = "scoring", Password = "wrong" };
            using var run = new ServerDecoderRun();
            run.Manager.LoadMYLAPSX2LinkServer(linkServer);
            run.Manager.StartMYLAPSX2LinkServer();

            Assert.True(server.WaitUntil(x => x.RefusedLogins == 1, ServerDecoderRun.Timeout));
            server.SendGPS(2, 4711, ServerDecoderRun.MicrosecondsUTC(DateTime.UtcNow), 52.25, 4.5, 88);
            // The short pause lets any GPS record arrive; an empty queue afterwards is what passes
            // the test.
            Thread.Sleep(300);

            Assert.False(linkServer.IsAuthenticated);
            // The test only asserts that the status is not Connected and leaves the exact status
            // after a refusal open.
            Assert.NotEqual(ServerStatus.Connected, linkServer.ServerStatus);
            Assert.Empty(run.GPSRecords);
        }
        #endregion
    }
}
