/*
 * Drives each text-protocol decoder against a local device object from
 * TorteRex.Stubs.DecodersText. Each test makes the device, wraps the decoder in a TextDecoderRun
 * that loads it into a DecoderManager, and waits for the decoder's opening requests or readiness.
 * It then has the device send passings, laps or faults, and checks what reaches the run's queues.
 * Passing tests compare transponder numbers, decoder times, channels and frequencies. Error-path
 * tests look for an error title or status and for passings that were dropped. Helpers map theory
 * parameters to decoder and device instances.
 */
using Xunit;
using TorteRex.Decoder.ChorusRFLaptimer;
using TorteRex.Decoder.ILap;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.RaceResult;
using TorteRex.Decoder.TBSEventTracker;
using TorteRex.Decoder.Trackmate;
using TorteRex.Decoder.Vostok;
using TorteRex.Stubs.DecodersText;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Tests.Decoders
{
    /// <summary>
    /// Each decoder against its stand-in device on 127.0.0.1 at the device's fixed port, so the
    /// tests run one at a time.
    /// </summary>
    [Collection("TextDecoderDevices")]
    public class TextDecoderTests
    {
        #region Passings
        /// <summary>
        /// One device class serves all three families, set by the enum. After "33", the Vostok
        /// decoder is expected to send "10" and the others "11".
        /// </summary>
        [Theory]
        [InlineData(TrackmateFamily.Trackmate)]
        [InlineData(TrackmateFamily.ILap)]
        [InlineData(TrackmateFamily.Vostok)]
        public void TrackmateFamilyPassingsReachTheManager(TrackmateFamily family)
        {
            // The device is made before the run, so it is in place when the decoder is loaded. The
            // using declarations dispose in reverse order, so the decoder shuts down before the
            // device.
            using var device = new TrackmateFamilyDevice(family);
            using var run = new TextDecoderRun(CreateTrackmateFamilyDecoder(family));
            Assert.True(device.WaitForRequest("33", TextDecoderRun.Timeout));
            Assert.True(device.WaitForRequest(family == TrackmateFamily.Vostok ? "10" : "11", TextDecoderRun.Timeout));

            // Device times of 1.234 s and 2.5 s are expected back as DecoderMicroseconds 1,234,000
            // and 2,500,000.
            device.SendPassing(1001, 1.234m);
            device.SendPassing(1002, 2.5m);

            var passings = run.WaitForPassings(2);
            Assert.Equal(new long?[] { 1001, 1002 }, passings.Select(x => x.TransponderNumber));
            Assert.Equal(new long?[] { 1234000, 2500000 }, passings.Select(x => x.DecoderMicroseconds));
        }

        [Fact]
        public void RaceResultPushedPassingsReachTheManager()
        {
            using var device = new RaceResultDevice();
            using var run = new TextDecoderRun(new RaceResultDecoder(null));
            Assert.True(device.WaitForRequest("GETTIME", TextDecoderRun.Timeout));

            device.SendPassing(7001, 10.5m);
            device.SendPassing(7002, 12.25m);

            var passings = run.WaitForPassings(2);
            Assert.Equal(new long?[] { 7001, 7002 }, passings.Select(x => x.TransponderNumber));
            // RaceResult times are an offset from the device's ClockOrigin, converted as local
            // time to microseconds UTC. Here, 10.5 s past ClockOrigin becomes an absolute UTC
            // stamp, not seconds since start.
            Assert.Equal(new long?[] { TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(device.ClockOrigin.AddSeconds(10.5)), TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(device.ClockOrigin.AddSeconds(12.25)) },
                passings.Select(x => x.DecoderMicroseconds));
        }

        /// <summary>
        /// The decoder takes no record carrying a State for 2 s after it is made and after a
        /// channel change, until the device's status State says it is ready again; the changed
        /// receiver's passings then carry the new channel.
        /// </summary>
        [Fact]
        public void TBSEventTrackerPassingsReachTheManagerWithTheReceiversFrequency()
        {
            using var device = new TbsEventTrackerDevice();
            var decoder = new TBSEventTrackerDecoder(null);
            using var run = new TextDecoderRun(decoder);
            // Passings are sent only once the decoder reports firmware "1.0".
            Assert.True(TextDecoderRun.WaitUntil(() => decoder.FirmwareVersion == "1.0", TextDecoderRun.Timeout));

            device.SendPassing(1, 3.1m);
            device.SendPassing(2, 4.2m);

            var passings = run.WaitForPassings(2);
            // Receivers 1 and 2 are expected at 5658 and 5695.
            Assert.Equal(new long?[] { 5658, 5695 }, passings.Select(x => x.VideoFrequency));
            Assert.Equal(new long?[] { 1, 2 }, passings.Select(x => x.Channel));
            Assert.Equal(new long?[] { 3100000, 4200000 }, passings.Select(x => x.DecoderMicroseconds));

            // Setting Frq1 makes the decoder send an RXCh1 setting of "F1" to the device. The test
            // then waits for IsSettingChangeAvailable before sending the next passing.
            decoder.Frq1 = "F1";
            Assert.True(device.WaitForRequest("\"RXCh1\":\"F1\"", TextDecoderRun.Timeout));
            Assert.True(TextDecoderRun.WaitUntil(() => decoder.IsSettingChangeAvailable, TextDecoderRun.Timeout));
            device.SendPassing(1, 5.3m);

            // The third passing, from receiver 1 again, is expected at 5740 instead of 5658.
            Assert.Equal(5740, run.WaitForPassings(3)[2].VideoFrequency);
        }

        /// <summary>
        /// A passing carries no State, so one that arrives while a channel change is applied is
        /// still taken.
        /// </summary>
        [Fact]
        public void TBSEventTrackerPassingDuringAChannelChangeIsKept()
        {
            using var device = new TbsEventTrackerDevice();
            var decoder = new TBSEventTrackerDecoder(null);
            using var run = new TextDecoderRun(decoder);
            // Waits out the 2 s after the decoder is made, so IsSettingChangeAvailable can be true
            // before the change is requested.
            Thread.Sleep(2000);
            Assert.True(TextDecoderRun.WaitUntil(() => decoder.FirmwareVersion == "1.0" && decoder.IsSettingChangeAvailable, TextDecoderRun.Timeout));

            decoder.Frq1 = "F1";
            Assert.True(device.WaitForRequest("\"RXCh1\":\"F1\"", TextDecoderRun.Timeout));
            // Sent as soon as the change request reaches the device, without waiting for
            // readiness. The single passing must still come through.
            device.SendPassing(2, 4.2m);

            Assert.Equal(new long?[] { 4200000 }, run.WaitForPassings(1).Select(x => x.DecoderMicroseconds));
        }

        [Fact]
        public void ChorusRFLaptimerLapsReachTheManagerOnceTheRaceStarts()
        {
            using var device = new ChorusRFLaptimerDevice(5658, 5695);
            var decoder = new ChorusRFLaptimerDecoder(null);
            using var run = new TextDecoderRun(decoder);
            // The device was made with two frequencies, so two nodes with non-zero frequencies
            // must be known before the race starts.
            Assert.True(TextDecoderRun.WaitUntil(() => decoder.Nodes.Count == 2 && decoder.Nodes.All(x => x.Frequency != 0), TextDecoderRun.Timeout));

            // StartRace comes before the laps. Lap times of 15000 and 16500 are expected as
            // 15,000,000 and 16,500,000 µs.
            run.Manager.StartRace();
            device.SendLap(0, 15000);
            device.SendLap(1, 16500);

            var passings = run.WaitForPassings(2);
            Assert.Equal(new long?[] { 5658, 5695 }, passings.Select(x => x.VideoFrequency));
            Assert.Equal(new long?[] { 15000000, 16500000 }, passings.Select(x => x.DecoderMicroseconds));
        }
        #endregion

        #region Error paths
        /// <summary>
        /// A first record whose check field is wrong marks the device as speaking another
        /// protocol: it is reported, and no passing is taken from it.
        /// </summary>
        [Fact]
        public void TrackmateFirstRecordWithWrongCheckIsReportedAndPassingsAreDropped()
        {
            using var device = new TrackmateFamilyDevice(TrackmateFamily.Trackmate);
            // Corrupted before the run is created, so the first version reply the decoder reads is
            // the bad one.
            device.CorruptNextVersionReply();
            using var run = new TextDecoderRun(new TrackmateDecoder(null));

            Assert.True(TextDecoderRun.WaitUntil(() => run.Errors.Contains("Trackmate Protocol Error"), TextDecoderRun.Timeout));
            device.SendPassing(1001, 1.0m);
            // Gives a wrongly taken passing 300 ms to arrive before the queue is checked for
            // emptiness.
            Thread.Sleep(300);

            Assert.Empty(run.Passings);
        }

        /// <summary>
        /// The UTC adjustment comes from the device's time reply, not from a zero time when the
        /// request is sent.
        /// </summary>
        [Fact]
        public void VostokUTCAdjustmentComesFromTheTimeReply()
        {
            using var device = new TrackmateFamilyDevice(TrackmateFamily.Vostok);
            // The 1 s wait before the decoder is created is what the range check below depends on.
            // It expects the current UTC time minus the adjustment to lie between 1 s and 10 s.
            Thread.Sleep(1000);
            using var run = new TextDecoderRun(new VostokDecoder(null));
            Assert.True(device.WaitForRequest("10", TextDecoderRun.Timeout));

            Assert.True(TextDecoderRun.WaitUntil(() => run.Decoder.IsUTCAdjustmentCompleted, TextDecoderRun.Timeout));
            Assert.InRange(TimeHelper.MicrosecondsUTCNow - run.Decoder.DecoderMicrosecondsUTCAdjustment, 1_000_000, 10_000_000);
        }

        [Fact]
        public void VostokPassingWithBadCRCIsDroppedAndReported()
        {
            using var device = new TrackmateFamilyDevice(TrackmateFamily.Vostok);
            using var run = new TextDecoderRun(new VostokDecoder(null));
            Assert.True(device.WaitForRequest("10", TextDecoderRun.Timeout));

            device.SendPassing(1001, 1.0m);
            // Only the middle passing has a corrupt check. The first and third must still arrive,
            // and the error title is recorded.
            device.SendPassing(1002, 2.0m, corruptCheck: true);
            device.SendPassing(1003, 3.0m);

            var passings = run.WaitForPassings(2);
            Assert.Equal(new long?[] { 1001, 1003 }, passings.Select(x => x.TransponderNumber));
            Assert.Contains("Vostok CRC Check Failure", run.Errors);
        }

        /// <summary>
        /// The status expected after the link drops differs per decoder: Disconnected for iLap and
        /// Chorus, Stopped for RaceResult, Connecting for TBS.
        /// </summary>
        [Theory]
        [InlineData(DecoderType.ILap, DecoderStatus.Disconnected)]
        [InlineData(DecoderType.RaceResult, DecoderStatus.Stopped)]
        [InlineData(DecoderType.TBSEventTracker, DecoderStatus.Connecting)]
        [InlineData(DecoderType.ChorusRFLaptimer, DecoderStatus.Disconnected)]
        public void BrokenConnectionIsReportedInDecoderStatus(DecoderType decoderType, DecoderStatus expectedStatus)
        {
            using TextDeviceStandIn device = CreateDevice(decoderType);
            using var run = new TextDecoderRun(CreateDecoder(decoderType));
            Assert.True(device.WaitForConnection(TextDecoderRun.Timeout));
            // CreateDevice gives the Chorus device one frequency, so the test waits for one node
            // and starts the race before checking for Connected.
            if (decoderType == DecoderType.ChorusRFLaptimer)
            {
                Assert.True(TextDecoderRun.WaitUntil(() => ((IChorusRFLaptimerDecoder)run.Decoder).Nodes.Count == 1, TextDecoderRun.Timeout));
                run.Manager.StartRace();
            }

            // RaceResult is not waited on for Connected. Its GETTIME request is taken as the sign
            // of a live link instead.
            if (decoderType != DecoderType.RaceResult)
            {
                Assert.True(TextDecoderRun.WaitUntil(() => run.Decoder.DecoderStatus == DecoderStatus.Connected, TextDecoderRun.Timeout));
            }
            else
            {
                Assert.True(device.WaitForRequest("GETTIME", TextDecoderRun.Timeout));
            }

            // Clearing here means only status changes after the drop can satisfy the final wait.
            run.Statuses.Clear();
            device.DropConnection();

            Assert.True(TextDecoderRun.WaitUntil(() => run.Statuses.Contains(expectedStatus), TextDecoderRun.Timeout));
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Any family other than Trackmate or ILap gets a Vostok decoder.
        /// </summary>
        private static IDecoder CreateTrackmateFamilyDecoder(TrackmateFamily family)
        {
            switch (family)
            {
                case TrackmateFamily.Trackmate:
                    return new TrackmateDecoder(null);
                case TrackmateFamily.ILap:
                    return new ILapDecoder(null);
                default:
                    return new VostokDecoder(null);
            }
        }

        /// <summary>
        /// Any type not listed gets a Chorus decoder. This matches the default branch in
        /// CreateDevice, so the theory's four values stay paired.
        /// </summary>
        private static IDecoder CreateDecoder(DecoderType decoderType)
        {
            switch (decoderType)
            {
                case DecoderType.ILap:
                    return new ILapDecoder(null);
                case DecoderType.RaceResult:
                    return new RaceResultDecoder(null);
                case DecoderType.TBSEventTracker:
                    return new TBSEventTrackerDecoder(null);
                default:
                    return new ChorusRFLaptimerDecoder(null);
            }
        }

        private static TextDeviceStandIn CreateDevice(DecoderType decoderType)
        {
            switch (decoderType)
            {
                case DecoderType.ILap:
                    return new TrackmateFamilyDevice(TrackmateFamily.ILap);
                case DecoderType.RaceResult:
                    return new RaceResultDevice();
                case DecoderType.TBSEventTracker:
                    return new TbsEventTrackerDevice();
                default:
                    return new ChorusRFLaptimerDevice(5658);
            }
        }
        #endregion
    }
}
