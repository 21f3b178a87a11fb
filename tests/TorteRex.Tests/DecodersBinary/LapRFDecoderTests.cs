/*
 * Runs the ImmersionRC LapRF decoder over Ethernet against a local LapRFDevice made with a clock
 * start and per-slot band and frequency tables. Each test waits for the decoder's time request and
 * its UTC adjustment before sending detections stamped on the device's RTC. One test checks that
 * each detection's fields and times reach the manager. The other test sends a detection with a
 * broken CRC and checks that only the following one survives.
 */
using Xunit;
using TorteRex.Decoder.ImmersionLapRF;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Stubs.DecodersBinary;
using TorteRex.TimingEngine.Helpers;

namespace TorteRex.Tests.DecodersBinary
{
    [Collection("Binary decoder devices")]
    public class LapRFDecoderTests
    {
        /// <summary>
        /// Both tables have eight slots, and only the first two are used. A detection's band,
        /// channel and frequency are expected to come from its slot's entries.
        /// </summary>
        private static readonly short[] BANDS = { 2, 1, 0, 0, 0, 0, 0, 0 };
        private static readonly short[] FREQUENCIES = { 5658, 5760, 0, 0, 0, 0, 0, 0 };

        private static ImmersionRCLapRFDecoder CreateDecoder()
        {
            ImmersionRCLapRFDecoder decoder = new ImmersionRCLapRFDecoder(null);
            decoder.OrderNumber = 1;
            decoder.IsLapCounter = true;
            decoder.ConnectionType = DecoderConnectionType.Ethernet;
            decoder.IPAddress = "127.0.0.1";
            return decoder;
        }

        [Fact]
        public void Detections_reach_the_manager_with_the_pilots_band_channel_frequency_and_gate_time()
        {
            using LapRFDevice device = new LapRFDevice(5_000_000_000, BANDS, FREQUENCIES);
            ImmersionRCLapRFDecoder decoder = CreateDecoder();
            using ManagerProbe probe = new ManagerProbe(decoder);

            // The decoder must ask for the gate's time and finish its UTC adjustment before any
            // detection is sent.
            Assert.True(device.WaitForTimeRequest(ManagerProbe.Timeout));
            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the gate's time");
            Assert.Equal("1.0.0.9", decoder.FirmwareVersion);

            // Detections are stamped on the device's RTC, read here so the offsets below are
            // relative to it.
            long first = device.RTCMicroseconds;
            // Sends slot 1 at the RTC time with passing number 41 and strength 120. Slot 2 follows
            // 1,234,567 µs later with passing number 42 and strength 98.
            device.SendDetection(1, first, 41, 120);
            device.SendDetection(2, first + 1_234_567, 42, 98);

            var passings = probe.WaitForPassings(2);
            Assert.Equal(new long?[] { 41, 42 }, passings.Select(x => x.PassingNumber));
            Assert.Equal(new[] { "R", "F" }, passings.Select(x => x.Band));
            Assert.Equal(new long?[] { 1, 2 }, passings.Select(x => x.Channel));
            Assert.Equal(new long?[] { 5658, 5760 }, passings.Select(x => x.VideoFrequency));
            Assert.Equal(new long?[] { 120, 98 }, passings.Select(x => x.SignalStrength));
            Assert.Equal(first, passings[0].DecoderMicroseconds);
            // The 1,234,567 µs gap between detections is kept exactly after conversion to UTC.
            Assert.Equal(1_234_567, passings[1].MicrosecondsUTC - passings[0].MicrosecondsUTC);
            // The first passing must land within ±5 s of the host's current UTC time, so RTC time
            // is mapped onto the host clock.
            Assert.InRange(passings[0].MicrosecondsUTC, TimeHelper.MicrosecondsUTCNow - 5_000_000, TimeHelper.MicrosecondsUTCNow + 5_000_000);
        }

        [Fact]
        public void A_detection_with_a_bad_CRC_is_dropped_and_the_next_one_still_counts()
        {
            using LapRFDevice device = new LapRFDevice(7_000_000_000, BANDS, FREQUENCIES);
            ImmersionRCLapRFDecoder decoder = CreateDecoder();
            using ManagerProbe probe = new ManagerProbe(decoder);

            Assert.True(device.WaitForTimeRequest(ManagerProbe.Timeout));
            ManagerProbe.WaitFor(() => decoder.IsUTCAdjustmentCompleted, "the gate's time");

            long time = device.RTCMicroseconds;
            // The broken detection and a good one 0.5 s later come from the same slot. Only
            // passing number 52 should be kept.
            device.SendDetection(1, time, 51, 100, isCRCBroken: true);
            device.SendDetection(1, time + 500_000, 52, 100);

            var passings = probe.WaitForPassings(1);
            Assert.Equal(52, passings[0].PassingNumber);
            // The decoder's own list is locked while it is searched. The dropped detection must be
            // absent there too, not only from the manager.
            lock (decoder.PassingRecordViewModels)
            {
                Assert.DoesNotContain(decoder.PassingRecordViewModels, x => x.PassingNumber == 51);
            }
        }
    }
}
