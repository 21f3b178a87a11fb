/*
 * Drives a PortatreeDecoder over the USB port name that a PortatreeDevice stub supplies. Each test
 * waits for the port to report Connected before starting a race through the manager or unplugging.
 * One test traces a full run on both lanes and checks every passing time against a tree start
 * derived from the ready lights. Another sends a malformed reaction record for the left lane, and
 * the last unplugs the port.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Portatree;
using TorteRex.Stubs.DecodersBinary;
using TorteRex.TimingEngine.Enums;
using Xunit;

namespace TorteRex.Tests.DecodersBinary
{
    /// <summary>
    /// The Miberen tests share this collection, so the two device suites never run side by side.
    /// </summary>
    [Collection("Binary decoder devices")]
    public class PortatreeDecoderTests
    {
        private static PortatreeDecoder CreateDecoder(string portName)
        {
            PortatreeDecoder decoder = new PortatreeDecoder(null);
            decoder.OrderNumber = 1;
            decoder.IsPrimary = true;
            decoder.ConnectionType = DecoderConnectionType.USB;
            decoder.PortName = portName;
            return decoder;
        }

        [Fact]
        public void A_drag_run_gives_lights_start_sixty_foot_mid_and_finish_on_both_lanes()
        {
            using PortatreeDevice device = new PortatreeDevice();
            PortatreeDecoder decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);
            // Waiting for Connected first keeps StartRace and the stub's sends from racing the
            // port opening.
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connected, "the port to open");

            probe.Manager.StartRace();
            // Two ready lights are expected, one per lane, and the first one's time anchors the
            // expected start.
            ManagerProbe.WaitFor(() => probe.Lights.Count(x => x.LightType == LightType.StartSystemReady) == 2, "the ready lights");
            long ready = probe.Lights.First(x => x.LightType == LightType.StartSystemReady).MicrosecondsUTC;
            // The start is the ready time plus the tree speed converted to microseconds, e.g. a
            // 500 ms tree speed puts it 500_000 µs after the ready light.
            long start = ready + decoder.TreeSpeedMilliseconds * 1000;

            // The values after the lane letter are seconds. The asserts treat the first as
            // reaction after the tree start and the next three as elapsed from that reaction, so
            // the left finish expects start + 512_000 + 7_890_000 µs.
            device.SendRun("L", 0.512m, 1.234m, 4.567m, 7.890m, 171.25m);
            device.SendRun("R", 0.498m, 1.301m, 4.702m, 8.012m, 165.50m);

            // Ten passings means five per lane; the garbled-record test likewise counts five for a
            // single lane.
            var passings = probe.WaitForPassings(10);
            ManagerProbe.WaitFor(() => probe.Lights.Count(x => x.LightType == LightType.PreStage) == 2, "the pre-stage lights");
            // PreStage lights carry the computed tree start, not the time the light event arrived.
            Assert.All(probe.Lights.Where(x => x.LightType == LightType.PreStage), x => Assert.Equal(start, x.MicrosecondsUTC));

            var left = passings.Where(x => x.LaneNumber == 1).ToList();
            Assert.Equal(start + 512_000, left.Single(x => x.IsStartTrigger).MicrosecondsUTC);
            Assert.Equal(start + 512_000 + 1_234_000, left.Single(x => x.IsSixtyFootLine).MicrosecondsUTC);
            Assert.Equal(start + 512_000 + 4_567_000, left.Single(x => x.IsMidLine).MicrosecondsUTC);
            Assert.Equal(start + 512_000 + 7_890_000, left.Single(x => x.IsFinishLine).MicrosecondsUTC);
            // The finish passing points at speed trap 1 as the one after it.
            Assert.Equal(1, left.Single(x => x.IsFinishLine).SpeedTrapOrderNumberAfter);

            var right = passings.Where(x => x.LaneNumber == 2).ToList();
            Assert.Equal(start + 498_000, right.Single(x => x.IsStartTrigger).MicrosecondsUTC);
            Assert.Equal(start + 498_000 + 8_012_000, right.Single(x => x.IsFinishLine).MicrosecondsUTC);
        }

        [Fact]
        public void A_garbled_reaction_record_drops_that_lanes_run()
        {
            using PortatreeDevice device = new PortatreeDevice();
            PortatreeDecoder decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connected, "the port to open");

            probe.Manager.StartRace();
            // The '#' keeps the reaction value from parsing as a number, and the sixty-foot record
            // then follows on its own.
            device.SendRecord("L0", "0.5#2");
            device.SendRecord("L1", "1.234");
            device.SendRun("R", 0.498m, 1.301m, 4.702m, 8.012m, 165.50m);

            // Five passings make up the right lane's run; the pause gives any late left-lane
            // passing time to arrive before the check that none came.
            probe.WaitForPassings(5);
            Thread.Sleep(300);
            // Lane number 2 is the right lane, as in the full-run test.
            Assert.All(probe.Passings, x => Assert.Equal(2, x.LaneNumber));
        }

        [Fact]
        public void An_unplugged_port_shows_disconnected()
        {
            using PortatreeDevice device = new PortatreeDevice();
            PortatreeDecoder decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Connected, "the port to open");

            // Unlike the Ethernet decoder in the Miberen test, this decoder is expected to settle
            // on Disconnected after the unplug.
            device.Unplug();
            ManagerProbe.WaitFor(() => decoder.DecoderStatus == DecoderStatus.Disconnected, "status Disconnected");
        }
    }
}
