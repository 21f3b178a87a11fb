/*
 * Runs the EasyLAP decoder on a USB serial port against an EasyLAPDevice, through a ManagerProbe
 * that records what reaches the manager. One test waits for the decoder to connect and set its UTC
 * adjustment. It then sends two passings and checks their transponder, car, passing number, type
 * and times. The other test unplugs the device and expects the status to fall back to Initializing
 * and a reopen error to reach the manager.
 */
using TorteRex.Decoder.EasyLAP;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Stubs.DecodersBinary;
using TorteRex.TimingEngine.Enums;
using Xunit;

namespace TorteRex.Tests.DecodersBinary
{
    [Collection("Binary decoder devices")]
    public class EasyLAPDecoderTests
    {
        /// <summary>
        /// Makes a lap-counter decoder, order number 1, on the port name the device exposes.
        /// </summary>
        private static EasyLAPDecoder CreateDecoder(string portName)
        {
            EasyLAPDecoder decoder = new EasyLAPDecoder(null);
            decoder.OrderNumber = 1;
            decoder.IsLapCounter = true;
            decoder.ConnectionType = DecoderConnectionType.USBSerial;
            decoder.PortName = portName;
            return decoder;
        }

        [Fact]
        public void Passing_records_reach_the_manager_with_transponder_dial_and_device_seconds()
        {
            using EasyLAPDevice device = new EasyLAPDevice(100_000, 200);
            EasyLAPDecoder decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);

            // Passings are sent only once the decoder is both connected and has completed its UTC
            // adjustment.
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connected && decoder.IsUTCAdjustmentCompleted, "the first time record");

            uint seconds = device.ClockSeconds;
            // The values 7, 3 and 45 come back as PassingNumber, CarID and TransponderNumber. The
            // second passing is stamped 2 s later on the device's clock.
            device.SendPassing(7, seconds, 3, 45);
            device.SendPassing(8, seconds + 2, 5, 46);

            var passings = probe.WaitForPassings(2);
            Assert.Equal(new long?[] { 45, 46 }, passings.Select(x => x.TransponderNumber));
            Assert.Equal(new long?[] { 3, 5 }, passings.Select(x => x.CarID));
            Assert.Equal(new long?[] { 7, 8 }, passings.Select(x => x.PassingNumber));
            Assert.All(passings, x => Assert.Equal(TransponderType.EasyLAP, x.TransponderType));
            // DecoderMicroseconds is the device's whole seconds × 1,000,000.
            Assert.Equal(seconds * 1_000_000L, passings[0].DecoderMicroseconds);
            // The 2 s gap between passings on the device is kept as exactly 2,000,000 µs in UTC.
            Assert.Equal(2_000_000, passings[1].MicrosecondsUTC - passings[0].MicrosecondsUTC);
        }

        [Fact]
        public void A_lost_port_sets_the_decoder_back_to_initializing_and_the_reopen_error_reaches_the_manager()
        {
            using EasyLAPDevice device = new EasyLAPDevice(200_000, 200);
            EasyLAPDecoder decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);

            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connected, "the first time record");

            // After the unplug, the decoder is expected to drop back to Initializing and then
            // report the start-loop error through the manager.
            device.Unplug();
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Initializing, "status Initializing");
            ManagerProbe.WaitFor(() => probe.Errors.Contains("Decoder Connection Start Loop Error"), "the reopen error");
        }
    }
}
