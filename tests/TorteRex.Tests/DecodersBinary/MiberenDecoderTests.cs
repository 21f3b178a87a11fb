using Xunit;
using TorteRex.Decoder.Miberen;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Stubs.DecodersBinary;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Tests.DecodersBinary
{
    /// <summary>
    /// The Portatree tests share this collection name, and xUnit runs the tests of one collection
    /// one after another.
    /// </summary>
    [Collection("Binary decoder devices")]
    public class MiberenDecoderTests
    {
        /// <summary>
        /// Milliseconds from the Unix epoch to the origin the constant is named for; the crossing
        /// test multiplies it by 1000 to turn seconds counted from that origin into
        /// DecoderMicroseconds.
        /// </summary>
        private const long EPOCH_MILLSECONDS_TO_JAN1ST_2000 = 946684800000;

        private static MiberenDecoder CreateDecoder()
        {
            MiberenDecoder decoder = new MiberenDecoder(null);
            decoder.OrderNumber = 1;
            decoder.IsLapCounter = true;
            decoder.ConnectionType = DecoderConnectionType.Ethernet;
            decoder.IPAddress = "127.0.0.1";
            return decoder;
        }

        private static DateTime WholeSecond(DateTime dateTime)
        {
            // Drops the sub-second ticks, e.g. 12:00:03.750 becomes 12:00:03.000; the new DateTime
            // has Kind Unspecified whatever the input had.
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond);
        }

        [Fact]
        public void Crossing_reports_reach_the_manager_with_transponder_and_device_time()
        {
            using MiberenDevice device = new MiberenDevice(TimeSpan.FromDays(-30));
            MiberenDecoder decoder = CreateDecoder();
            using ManagerProbe probe = new ManagerProbe(decoder);

            // This proves the decoder asked for status before the test waits on what the answer
            // sets.
            Assert.True(device.WaitForStatusRequest(ManagerProbe.Timeout));
            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the status report");
            Assert.Equal("IDEC FW 2.1.4     ", decoder.FirmwareVersion);

            // The first crossing sits half a second into a device second, and the second crossing
            // 1.25 s later lands at .750 of the next second.
            DateTime first = WholeSecond(device.DeviceClock).AddMilliseconds(500);
            device.SendCrossing(1001, first, 11, 500, 20);
            device.SendCrossing(1002, first.AddMilliseconds(1250), 12, 600, 21);

            var passings = probe.WaitForPassings(2);
            Assert.Equal(new long?[] { 1001, 1002 }, passings.Select(x => x.TransponderNumber));
            Assert.All(passings, x => Assert.Equal(TransponderType.IDEC, x.TransponderType));
            Assert.Equal(new long?[] { 11, 12 }, passings.Select(x => x.PassingNumber));
            Assert.Equal(new decimal?[] { 10, 10 }, passings.Select(x => x.Voltage));
            // Worked example: a crossing ten seconds after the origin gives 10 * 1_000_000 +
            // 500_000 µs, plus the epoch offset converted to microseconds.
            long secondsSince2000 = (long)(WholeSecond(first) - new DateTime(2000, 1, 1)).TotalSeconds;
            Assert.Equal(secondsSince2000 * 1_000_000 + 500_000 + EPOCH_MILLSECONDS_TO_JAN1ST_2000 * 1000, passings[0].DecoderMicroseconds);
            // The 1.25 s device spacing survives in UTC, so the UTC adjustment is a single
            // constant shift.
            Assert.Equal(1_250_000, passings[1].MicrosecondsUTC - passings[0].MicrosecondsUTC);
            // The device clock runs 30 days behind, yet the UTC time must fall within 5 s of now,
            // which holds only if the adjustment from the status report is applied.
            Assert.InRange(passings[0].MicrosecondsUTC, TimeHelper.MicrosecondsUTCNow - 5_000_000, TimeHelper.MicrosecondsUTCNow + 5_000_000);
        }

        [Fact]
        public void A_stray_start_byte_before_a_crossing_report_does_not_lose_it()
        {
            using StrayByteDevice device = new StrayByteDevice();
            MiberenDecoder decoder = CreateDecoder();
            using ManagerProbe probe = new ManagerProbe(decoder);
            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the status report");

            // The lone start byte goes out as its own send ahead of a full report, and the
            // crossing after it must still be decoded.
            device.SendStrayStartByte();
            device.SendCrossing(3001, WholeSecond(device.DeviceClock), 1, 0, 0);
            Assert.Equal(3001, probe.WaitForPassings(1)[0].TransponderNumber);
        }

        /// <summary>
        /// The subclass exists only to push one raw byte through the stub's Send.
        /// </summary>
        private sealed class StrayByteDevice : MiberenDevice
        {
            public StrayByteDevice() : base(TimeSpan.Zero)
            {
            }

            public void SendStrayStartByte()
            {
                this.Send(new byte[] { 0xB6 });
            }
        }

        [Fact]
        public void A_lost_connection_shows_connecting_and_the_decoder_dials_again()
        {
            using MiberenDevice device = new MiberenDevice(TimeSpan.Zero);
            MiberenDecoder decoder = CreateDecoder();
            using ManagerProbe probe = new ManagerProbe(decoder);

            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the status report");

            // After the stub drops the link, the decoder must pass through Connecting and back to
            // Active, and the test waits for the status exchange again before sending a crossing.
            device.Unplug();
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connecting, "status Connecting");
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Active, "the decoder to dial again");
            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the status report after reconnecting");

            device.SendCrossing(2001, WholeSecond(device.DeviceClock), 1, 0, 0);
            var passings = probe.WaitForPassings(1);
            Assert.Equal(2001, passings[0].TransponderNumber);
        }
    }
}
