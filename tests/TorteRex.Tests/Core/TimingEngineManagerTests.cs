/*
 * Tests TimingEngineManager's drag-race, hole-shot, staggered-start and flag rules by calling its
 * static methods directly on hand-built view models. Every time is given as a microsecond offset
 * from the fixed RaceStart. Public steps are called by name. Private steps go through Call, which
 * finds them by reflection. In the drag-race tests, the start passing is fed in first, because the
 * reaction, sixty-foot and finish times asserted afterwards are all measured from that start
 * passing's time.
 */
using System.Collections.Generic;
using System.Reflection;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using Xunit;

namespace TorteRex.Tests.Core
{
    public class TimingEngineManagerTests
    {
        /// <summary>
        /// 100,000,000 µs is 100 s. Offsets below are also in µs, so RaceStart + 2500000 is 2.5 s
        /// after it.
        /// </summary>
        private const long RaceStart = 100000000;

        // The per-line drag-race steps are private; the engine's own passing loop calls them.
        private static void Call(string methodName, params object[] arguments)
        {
            // The lookup matches on name and on NonPublic | Static. If such a method is renamed,
            // or made public or an instance method, GetMethod returns null and Invoke throws
            // NullReferenceException. The arguments are untyped, so their count and order must
            // match the private signature. An exception thrown inside the method arrives wrapped
            // in TargetInvocationException.
            typeof(TimingEngineManager).GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        /// <summary>
        /// Builds a one-record timeline holding a green Light for the given lane, used as the light
        /// timeline for CalculateReactionTime.
        /// </summary>
        private static List<RaceTimelineRecordViewModel> GreenLight(long microsecondsUTC, long laneNumber)
        {
            return new List<RaceTimelineRecordViewModel> { new RaceTimelineRecordViewModel { TimelineRecordType = TimelineRecordType.Light, LightType = LightType.GreenLight, LaneNumber = laneNumber, MicrosecondsUTC = microsecondsUTC } };
        }

        /// <summary>
        /// Builds one Flag timeline record. The staggered-start and passing-allowed tests combine
        /// several of these in time order.
        /// </summary>
        private static RaceTimelineRecordViewModel Flag(FlagType flagType, long microsecondsUTC)
        {
            return new RaceTimelineRecordViewModel { TimelineRecordType = TimelineRecordType.Flag, FlagType = flagType, MicrosecondsUTC = microsecondsUTC };
        }

        [Fact]
        public void DragRace_ReactionSixtyFootAndFinishElapsedTimes()
        {
            var raceEntry = new RaceEntryViewModel { ManualNumber = 1 };
            var start = new PassingRecordViewModel { IsStartTrigger = true, MicrosecondsUTC = RaceStart + 2500000 };

            // The first start trigger is taken (returns true).
            Assert.True(TimingEngineManager.ProcessDragRaceStart(raceEntry, start, StartType.DragRace));
            // A second start trigger at +3 s returns false. As asserted below, the stored start
            // stays at +2.5 s.
            Assert.False(TimingEngineManager.ProcessDragRaceStart(raceEntry, new PassingRecordViewModel { IsStartTrigger = true, MicrosecondsUTC = RaceStart + 3000000 }, StartType.DragRace));

            // Reaction time is the start passing minus the green light: 2.5 s − 2.0 s = 0.5 s,
            // which is not a false start.
            TimingEngineManager.CalculateReactionTime(raceEntry, StartType.DragRace, RaceStart, GreenLight(RaceStart + 2000000, 1));
            // Sixty-foot time is 3.75 s − 2.5 s = 1.25 s.
            Call("ProcessSixtyFootTime", raceEntry, new PassingRecordViewModel { IsSixtyFootLine = true, MicrosecondsUTC = RaceStart + 3750000 }, StartType.DragRace);
            // Elapsed time is 8.912345 s − 2.5 s = 6.412345 s, which keeps full microsecond
            // precision as a decimal.
            Call("ProcessFinalElapsedTime", raceEntry, new PassingRecordViewModel { IsFinishLine = true, MicrosecondsUTC = RaceStart + 8912345 }, StartType.DragRace);
            // A second finish passing does not overwrite the first.
            Call("ProcessFinalElapsedTime", raceEntry, new PassingRecordViewModel { IsFinishLine = true, MicrosecondsUTC = RaceStart + 9500000 }, StartType.DragRace);

            Assert.Equal(RaceStart + 2500000, raceEntry.DragRaceStartMicrosecondsUTC);
            Assert.Equal(0.5M, raceEntry.ReactionTime);
            Assert.False(raceEntry.IsFalseStart);
            Assert.Equal(1.25M, raceEntry.SixtyFootTime);
            Assert.Equal(6.412345M, raceEntry.FinalElapsedTime);
        }

        [Fact]
        public void DragRace_LeavingBeforeTheGreenLightIsAFalseStart()
        {
            var raceEntry = new RaceEntryViewModel { ManualNumber = 2 };
            // The start is at 1.9 s and green at 2.0 s, so the reaction time is 1.9 − 2.0 = −0.1
            // s. The asserts below expect that negative value and IsFalseStart set.
            TimingEngineManager.ProcessDragRaceStart(raceEntry, new PassingRecordViewModel { IsStartTrigger = true, MicrosecondsUTC = RaceStart + 1900000 }, StartType.DragRace);

            TimingEngineManager.CalculateReactionTime(raceEntry, StartType.DragRace, RaceStart, GreenLight(RaceStart + 2000000, 2));

            Assert.Equal(-0.1M, raceEntry.ReactionTime);
            Assert.True(raceEntry.IsFalseStart);
        }

        [Fact]
        public void HoleShot_PassingBeforeTheStartIsDiscarded()
        {
            var raceEntry = new RaceEntryViewModel();

            // A hole-shot passing 1 s before RaceStart leaves HoleShotTime null.
            Call("ProcessHoleShot", raceEntry, new PassingRecordViewModel { IsHoleShot = true, MicrosecondsUTC = RaceStart - 1000000 }, StartType.HeadsUp, RaceStart, true);
            Assert.Null(raceEntry.HoleShotTime);

            // 3,250,000 µs after RaceStart gives 3.25 s. It is measured from the race start passed
            // in, since no drag start exists in this test.
            Call("ProcessHoleShot", raceEntry, new PassingRecordViewModel { IsHoleShot = true, MicrosecondsUTC = RaceStart + 3250000 }, StartType.HeadsUp, RaceStart, true);
            Assert.Equal(3.25M, raceEntry.HoleShotTime);
        }

        [Fact]
        public void StaggeredStart_RefusedUnderRedFlagThenTakenUnderGreen()
        {
            // Green is shown at 0 s, red at 10 s and green again at 20 s, all after RaceStart.
            var timeline = new List<RaceTimelineRecordViewModel> { Flag(FlagType.Green, RaceStart), Flag(FlagType.Red, RaceStart + 10000000), Flag(FlagType.Green, RaceStart + 20000000) };
            var raceEntry = new RaceEntryViewModel { CompletedLapsBeforeAdjustments = 0 };
            // The trigger lies between order number 0 before and 1 after for sector, split and
            // segment. The asserts after it is taken expect segment and sector 1.
            PassingRecordViewModel StartTrigger(long microsecondsUTC) => new PassingRecordViewModel { IsStartTrigger = true, MicrosecondsUTC = microsecondsUTC, DecoderOrderNumber = 1, SectorOrderNumberBefore = 0, SectorOrderNumberAfter = 1, SplitOrderNumberBefore = 0, SplitOrderNumberAfter = 1, SegmentOrderNumberBefore = 0, SegmentOrderNumberAfter = 1 };

            // A trigger at 15 s falls under the red flag. It is refused, and no staggered start
            // time is stored.
            Assert.False(TimingEngineManager.CheckForStaggeredStart(SplitEnforcementType.GreaterUnlessLap, StartType.StaggeredStart, raceEntry, StartTrigger(RaceStart + 15000000), RaceStart, timeline, false, false));
            Assert.Null(raceEntry.StaggeredStartMicrosecondsUTC);

            // At 25 s green is back in force. The trigger is taken, and its time becomes both the
            // staggered start and the segment start.
            Assert.True(TimingEngineManager.CheckForStaggeredStart(SplitEnforcementType.GreaterUnlessLap, StartType.StaggeredStart, raceEntry, StartTrigger(RaceStart + 25000000), RaceStart, timeline, false, false));
            Assert.Equal(RaceStart + 25000000, raceEntry.StaggeredStartMicrosecondsUTC);
            Assert.Equal(1, raceEntry.CurrentSegmentNumber);
            Assert.Equal(RaceStart + 25000000, raceEntry.SegmentStartMicrosecondsUTC);
            Assert.Equal(1, raceEntry.CurrentSectorNumberBeforeAdjustments);
            Assert.Equal(1, raceEntry.SectorStartLapNumber);
        }

        /// <summary>
        /// The flag is shown at +1 s and checked at +2 s. Yellow is refused unless yellow is
        /// allowed, red lights are refused with both allowances off, red passes when red is
        /// allowed, and white passes with both off.
        /// </summary>
        [Theory]
        [InlineData(FlagType.Yellow, false, false, false)]
        [InlineData(FlagType.Yellow, true, false, true)]
        [InlineData(FlagType.RedLights, false, false, false)]
        [InlineData(FlagType.Red, false, true, true)]
        [InlineData(FlagType.White, false, false, true)]
        public void PassingAllowed_DependsOnTheFlagInForce(FlagType flagType, bool isAllowedDuringYellow, bool isAllowedDuringRed, bool expected)
        {
            var timeline = new List<RaceTimelineRecordViewModel> { Flag(FlagType.Green, RaceStart), Flag(flagType, RaceStart + 1000000) };

            Assert.Equal(expected, TimingEngineManager.IsPassingAllowedAtGivenMicrosecondsUTC(RaceStart + 2000000, timeline, isAllowedDuringYellow, isAllowedDuringRed));
            // Before that flag was shown, the green flag still rules.
            Assert.True(TimingEngineManager.IsPassingAllowedAtGivenMicrosecondsUTC(RaceStart + 500000, timeline, isAllowedDuringYellow, isAllowedDuringRed));
        }
    }
}
