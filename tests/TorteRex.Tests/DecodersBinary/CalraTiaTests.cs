/*
 * Runs the CalraTia decoder on a serial port against a CalraTiaDevice made with a given number,
 * through a ManagerProbe that loads it into the manager and records passings, lights and drag-race
 * events. One test plays a two-lane drag run from sensor readings with millisecond times, and
 * checks how each reading is tagged and timed. The other test makes the device refuse the race
 * start and expects one start failure at the manager.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Stubs.DecodersBinary;
using TorteRex.TimingEngine.Enums;
using Xunit;

namespace TorteRex.Tests.DecodersBinary
{
    [Collection("Binary decoder devices")]
    public class CalraTiaTests
    {
        /// <summary>
        /// Makes a primary decoder, order number 1, using serial USB on the port name the device
        /// exposes.
        /// </summary>
        private static Decoder.CalraTia.CalraTia CreateDecoder(string portName)
        {
            Decoder.CalraTia.CalraTia decoder = new Decoder.CalraTia.CalraTia(null);
            decoder.OrderNumber = 1;
            decoder.IsPrimary = true;
            decoder.ConnectionType = DecoderConnectionType.SerialUSB;
            decoder.PortName = portName;
            return decoder;
        }

        [Fact]
        public void A_drag_run_gives_lane_lights_start_sixty_foot_speed_trap_finish_and_race_finished()
        {
            using CalraTiaDevice device = new CalraTiaDevice(2);
            Decoder.CalraTia.CalraTia decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);
            // StartMode is expected to match the number the device was made with, both here and in
            // the second test.
            ManagerProbe.WaitFor(() => decoder.StartMode == 2 && decoder.HardwareVersionNumber == "1.2", "the settings read back");

            probe.Manager.StartRace();
            Assert.True(device.WaitForCommand("RACESTART", ManagerProbe.Timeout));
            ManagerProbe.WaitFor(() => probe.Lights.Count(x => x.LightType == LightType.LaneLED) == 2, "the lane lights");
            // The first recorded lane light's time stands in as the host-side race start for the
            // loose range check below.
            long raceStart = probe.Lights.First().MicrosecondsUTC;

            // Lane 1 sends readings at 480, 1710, 7600 and 8100 ms, and lane 2 at 512 and 8350 ms:
            // six passings in all. Sensor 2 is expected as the start trigger, 3 as the sixty-foot
            // line, 6 as the finish, and 5 as the reading after speed trap 1.
            device.SendSensor(1, 2, 480);
            device.SendSensor(2, 2, 512);
            device.SendSensor(1, 3, 1710);
            device.SendSensor(1, 5, 7600);
            device.SendSensor(1, 6, 8100);
            device.SendSensor(2, 6, 8350);
            device.SendLine("RACEFINISHED");

            var passings = probe.WaitForPassings(6);
            ManagerProbe.WaitFor(() => probe.DragRacesFinished == 1, "race finished");
            Assert.Equal(0, probe.DragRaceStartFailures);

            var left = passings.Where(x => x.LaneNumber == 1).ToList();
            Assert.Equal(480_000, left.Single(x => x.IsStartTrigger).DecoderMicroseconds);
            Assert.Equal(1_710_000, left.Single(x => x.IsSixtyFootLine).DecoderMicroseconds);
            Assert.Equal(1, left.Single(x => x.DecoderMicroseconds == 7_600_000).SpeedTrapOrderNumberAfter);
            var finish = left.Single(x => x.IsFinishLine);
            Assert.Equal(1, finish.SpeedTrapOrderNumberBefore);
            // Finish minus start in UTC must equal the device difference, 8,100,000 − 480,000 =
            // 7,620,000 µs, so both readings share one clock offset.
            Assert.Equal(8_100_000 - 480_000, finish.MicrosecondsUTC - left.Single(x => x.IsStartTrigger).MicrosecondsUTC);
            // Measured against the host-taken light time, the finish can only be checked to within
            // ±2 s of 8.1 s.
            Assert.InRange(finish.MicrosecondsUTC - raceStart, 8_100_000 - 2_000_000, 8_100_000 + 2_000_000);

            var right = passings.Where(x => x.LaneNumber == 2).ToList();
            // Lane 2's elapsed time is 8,350,000 − 512,000 = 7,838,000 µs.
            Assert.Equal(8_350_000 - 512_000, right.Single(x => x.IsFinishLine).MicrosecondsUTC - right.Single(x => x.IsStartTrigger).MicrosecondsUTC);
        }

        [Fact]
        public void A_refused_race_start_reaches_the_manager_as_a_start_failure()
        {
            using CalraTiaDevice device = new CalraTiaDevice(1);
            Decoder.CalraTia.CalraTia decoder = CreateDecoder(device.DecoderPortName);
            using ManagerProbe probe = new ManagerProbe(decoder);
            ManagerProbe.WaitFor(() => decoder.StartMode == 1, "the start mode read back");

            // Set before StartRace, so the device's reply to RACESTART is a refusal.
            device.IsStartRefused = true;
            probe.Manager.StartRace();

            ManagerProbe.WaitFor(() => probe.DragRaceStartFailures == 1, "the start failure");
        }
    }
}
