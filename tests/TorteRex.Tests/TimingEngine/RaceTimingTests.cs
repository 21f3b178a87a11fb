/*
 * Tests TimingEngineManager's race and practice timing with passings made in code. The nested Race
 * class holds the race settings, the timeline and the entries, and its Pass method runs the full
 * cycle for one passing. Because each pass re-sorts all entries and refreshes gaps, the assertions
 * after a series of passes read the state left by the last one. Times are microseconds after the
 * fixed Start value, so a pass at 10.5 s is Start + 10,500,000. Practice sessions are driven
 * directly through their own overloads.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using Xunit;

namespace TorteRex.Tests.TimingEngine
{
    /// <summary>
    /// Drives TimingEngineManager the way the race screen (028 RaceEntryLiveViewModel) does: match
    /// the passing to an entry, process it, add the new lap, refresh the statistics, then sort and
    /// assign positions and gaps.
    /// </summary>
    public class RaceTimingTests
    {
        /// <summary>
        /// Start time in UTC microseconds. Every passing and flag time in these tests is an offset
        /// from it.
        /// </summary>
        private const long Start = 1_000_000_000_000;

        /// <summary>
        /// Default race: timed, 300 s long, 5 s minimum lap, and the final lap allowed after the
        /// leader finishes. Tests change these through object initializers before any pass.
        /// </summary>
        private sealed class Race
        {
            public LengthType LengthType = LengthType.Timed;
            public long LengthSeconds = 300;
            public long LengthLaps;
            public decimal MinimumLapTimeSeconds = 5;
            public bool IsFinalLapAfterLeaderFinishes = true;
            public List<RaceTimelineRecordViewModel> Timeline = new List<RaceTimelineRecordViewModel>();
            public List<RaceEntryViewModel> Entries = new List<RaceEntryViewModel>();

            public RaceEntryViewModel AddEntry(long transponderNumber)
            {
                // OrderNumber follows the order entries are added, and every entry is in class 1,
                // so overall and in-class sorting cover the same entries.
                var raceEntryViewModel = new RaceEntryViewModel { OrderNumber = Entries.Count + 1, RaceClassLID = 1 };
                raceEntryViewModel.RaceTransponderViewModels.Add(new RaceTransponderViewModel { Type = TransponderType.ECode, TransponderNumber = transponderNumber });
                Entries.Add(raceEntryViewModel);
                return raceEntryViewModel;
            }

            /// <summary>
            /// Returns the new lap. It returns null when the entry is already complete, and can
            /// also return null when the engine creates no lap.
            /// </summary>
            public RaceLapViewModel Pass(long transponderNumber, decimal secondsAfterStart)
            {
                var passingRecordViewModel = new PassingRecordViewModel { TransponderType = TransponderType.ECode, TransponderNumber = transponderNumber, MicrosecondsUTC = Start + (long)(secondsAfterStart * 1_000_000), IsLapCounter = true, IsFinishLine = true };
                // Single requires exactly one entry to match the transponder, so a duplicate or
                // unknown number throws here.
                var raceEntryViewModel = Entries.Single(x => TimingEngineManager.IsPassingRecordMatch(x, passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber));

                // A completed entry is skipped before processing, so later passings add no laps
                // and change no positions.
                if (raceEntryViewModel.IsComplete)
                {
                    return null;
                }

                var result = TimingEngineManager.ProcessPassingRecord(raceEntryViewModel, passingRecordViewModel, false, 0m, LapMode.LapCounterTime, MinimumLapTimeSeconds, 0m, HeadsUpFirstLapType.InvalidLap, 0m, SplitEnforcementType.GreaterUnlessLap, false, new List<RaceSplitSettingViewModel>(), false, 0, 0m, false, 0, 0m, 0, false, 0m, LengthType, LengthSeconds, LengthLaps, false, 0, false, 0, StartType.HeadsUp, Start, Timeline, false, false, 0);

                // The engine only returns the lap, so the caller must add it to the entry before
                // the statistics below can count it.
                if (result.raceLapViewModel != null)
                {
                    raceEntryViewModel.RaceLapViewModels.Add(result.raceLapViewModel);
                }

                // Statistics are refreshed after the lap is added, so completed laps, time and
                // fastest lap include this passing.
                TimingEngineManager.UpdateRaceEntryStatistics(raceEntryViewModel, Timeline, StartType.HeadsUp, 0, LengthType, LengthSeconds, LengthLaps, false, 0, false, 0, Start, true, true, true);

                // The leader is found after the statistics update, so the completion check below
                // sees this passing's laps.
                var leader = TimingEngineManager.GetLeaderRaceEntryViewModel(Entries, LengthType, LengthLaps);
                raceEntryViewModel.IsComplete = TimingEngineManager.IsComplete(raceEntryViewModel, Timeline, true, leader, 0, false, false, 0, false, 0, IsFinalLapAfterLeaderFinishes, StartType.HeadsUp, LengthType, LengthSeconds, LengthLaps, null);

                // Positions are assigned first. The gap step then walks the entries in the new
                // FinalPositionOverall order.
                TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(Entries, SortingType.CompletedLapsAndTime);
                TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(Entries.OrderBy(x => x.FinalPositionOverall).ToList(), RaceClassSortingType.Overall, SortingType.CompletedLapsAndTime, true, false, StartType.HeadsUp);

                return result.raceLapViewModel;
            }
        }

        [Fact]
        public void TimedRace_ThreeTransponders_LapsLapTimesPositionsAndGaps()
        {
            var race = new Race();
            var a = race.AddEntry(101);
            var b = race.AddEntry(102);
            var c = race.AddEntry(103);

            race.Pass(101, 10.0m);
            race.Pass(102, 10.3m);
            race.Pass(103, 11.0m);
            race.Pass(101, 20.5m);
            race.Pass(102, 20.7m);
            race.Pass(103, 22.5m);
            race.Pass(101, 30.7m);
            race.Pass(102, 30.8m);

            // Ada's passings at 10.0, 20.5 and 30.7 give laps of 10.0, 10.5 and 10.2. The first
            // lap runs from Start.
            Assert.Equal(new[] { 10.0m, 10.5m, 10.2m }, a.RaceLapViewModels.Select(x => x.LapTimeSeconds));
            Assert.Equal(new long[] { 3, 3, 2 }, new[] { a.CompletedLaps, b.CompletedLaps, c.CompletedLaps });
            Assert.Equal(30.7m, a.CompletedTime);
            Assert.Equal(10.0m, a.FastestLap);
            // Ben's laps are 10.3, 10.4 and 10.1.
            Assert.Equal(10.1m, b.FastestLap);
            Assert.Equal(new long?[] { 1, 2, 3 }, new[] { a.FinalPositionOverall, b.FinalPositionOverall, c.FinalPositionOverall });

            // Ben finished lap 3 at 30.8 and Ada at 30.7, so the gap is 0.1 s on the same lap.
            Assert.Equal(0.1m, TimingEngineManager.GetTimeBehindLeader(b, RaceClassSortingType.Overall));
            Assert.Equal(0, TimingEngineManager.GetLapsBehindLeader(b, RaceClassSortingType.Overall));
            // One lap down: the gap is taken where the leader completed the same lap (20.5 s).
            Assert.Equal(1, TimingEngineManager.GetLapsBehindLeader(c, RaceClassSortingType.Overall));
            // Cal finished lap 2 at 22.5, and Ada finished lap 2 at 20.5, which gives 2.0.
            Assert.Equal(2.0m, TimingEngineManager.GetTimeBehindLeader(c, RaceClassSortingType.Overall));
            // Taken against Ben, who precedes Cal: Ben finished lap 2 at 20.7, so 22.5 - 20.7 =
            // 1.8.
            Assert.Equal(1.8m, TimingEngineManager.GetTimeBehindPreceding(c, RaceClassSortingType.Overall));
            Assert.Equal(1, c.FinalPositionInClass - b.FinalPositionInClass);
        }

        [Fact]
        public void PassingInsideMinimumLapTime_IsNotALap()
        {
            var race = new Race { MinimumLapTimeSeconds = 5 };
            var a = race.AddEntry(101);

            var first = race.Pass(101, 10.0m);
            // Only 2 s after the last lap, which is under the 5 s minimum.
            var doubleRead = race.Pass(101, 12.0m);
            var second = race.Pass(101, 20.0m);

            Assert.True(first.IsValid);
            Assert.False(doubleRead.IsValid);
            // The next lap still runs from the last valid lap, not from the double read.
            Assert.True(second.IsValid);
            // 20.0 - 10.0, so the invalid double read at 12.0 is not counted as a start.
            Assert.Equal(10.0m, second.LapTimeSeconds);
            Assert.Equal(2, a.CompletedLaps);
        }

        [Fact]
        public void RedFlag_StopsCountingUntilGreen()
        {
            var race = new Race();
            var a = race.AddEntry(101);
            // Red flag at 15 s and green at 25 s, so the pass at 20 s falls under red.
            race.Timeline.Add(new RaceTimelineRecordViewModel { TimelineRecordType = TimelineRecordType.Flag, FlagType = FlagType.Red, MicrosecondsUTC = Start + 15_000_000 });
            race.Timeline.Add(new RaceTimelineRecordViewModel { TimelineRecordType = TimelineRecordType.Flag, FlagType = FlagType.Green, MicrosecondsUTC = Start + 25_000_000 });

            race.Pass(101, 10.0m);
            var underRed = race.Pass(101, 20.0m);
            var afterGreen = race.Pass(101, 30.0m);

            Assert.False(underRed.IsValid);
            Assert.True(afterGreen.IsValid);
            // Timed from the valid pass at 10 s. The 10 s spent under red is not taken off the lap
            // time.
            Assert.Equal(20.0m, afterGreen.LapTimeSeconds);
            Assert.Equal(2, a.CompletedLaps);
            // From Start to 40 s, the time under red is 25 - 15 = 10 s, which is 10,000,000 µs.
            Assert.Equal(10_000_000, TimingEngineManager.CalculateMicrosecondsByFlagType(Start, race.Timeline, Start + 40_000_000, FlagType.Red));
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void LapsRace_CompleteWhenLeaderFinishes(bool isFinalLapAfterLeaderFinishes, bool isTrailerCompleteOnNextLap)
        {
            // Three-lap race. The row value sets whether a trailer still finishes on its next
            // passing after the leader is done.
            var race = new Race { LengthType = LengthType.Laps, LengthLaps = 3, IsFinalLapAfterLeaderFinishes = isFinalLapAfterLeaderFinishes };
            var leader = race.AddEntry(101);
            var trailer = race.AddEntry(102);

            race.Pass(101, 10.0m);
            race.Pass(102, 12.0m);
            race.Pass(101, 20.0m);
            Assert.False(leader.IsComplete);

            // The leader's third passing completes 3 laps, which is the race length.
            race.Pass(101, 30.0m);
            Assert.True(leader.IsComplete);
            Assert.False(trailer.IsComplete);

            // The trailer has only 2 laps. It is complete only when the final lap after the leader
            // finishes is enabled.
            race.Pass(102, 31.0m);
            Assert.Equal(2, trailer.CompletedLaps);
            Assert.Equal(isTrailerCompleteOnNextLap, trailer.IsComplete);

            // A passing after the leader finished is no longer counted for the leader.
            Assert.Null(race.Pass(101, 40.0m));
            Assert.Equal(3, leader.CompletedLaps);
        }

        [Fact]
        public void EditedLapReplayedOntoPassings_VoidsTheLap()
        {
            var race = new Race();
            var a = race.AddEntry(101);
            race.Pass(101, 10.0m);
            var lap = race.Pass(101, 20.0m);

            // The edit is matched to the second lap by its passing time, and marks it as not a
            // valid lap.
            var edit = new PassingRecordEditViewModel { Type = PassingRecordType.Passing, IsValidLap = false, MicrosecondsUTC = lap.MicrosecondsUTC };
            var passings = new List<PassingRecordViewModel>
            {
                new PassingRecordViewModel { TransponderType = TransponderType.ECode, TransponderNumber = 101, MicrosecondsUTC = Start + 10_000_000, IsLapCounter = true },
                new PassingRecordViewModel { TransponderType = TransponderType.ECode, TransponderNumber = 101, MicrosecondsUTC = lap.MicrosecondsUTC, IsLapCounter = true }
            };

            // The edit is applied to the list of passings built above, which flags the matching
            // passing as edited.
            TimingEngineManager.UpdatePassingRecordsWithEdits(passings, new List<PassingRecordEditViewModel> { edit }, true);

            // The replay uses a new race and entry, so the original entry's laps stay untouched.
            // CompletedLaps is still 2.
            var replay = new Race();
            var replayed = replay.AddEntry(101);
            replay.Pass(101, 10.0m);
            // The edited passing is processed straight onto the replayed entry after its first lap
            // at 10 s. The settings match Race's defaults, and the lap is not added to the entry.
            var replayedLap = TimingEngineManager.ProcessPassingRecord(replayed, passings[1], false, 0m, LapMode.LapCounterTime, 5m, 0m, HeadsUpFirstLapType.InvalidLap, 0m, SplitEnforcementType.GreaterUnlessLap, false, null, false, 0, 0m, false, 0, 0m, 0, false, 0m, LengthType.Timed, 300, 0, false, 0, false, 0, StartType.HeadsUp, Start, replay.Timeline, false, false, 0).raceLapViewModel;

            Assert.True(passings[1].IsEdited);
            Assert.False(replayedLap.IsValid);
            Assert.True(replayedLap.IsEdited);
            Assert.Equal(2, a.CompletedLaps);
        }

        [Theory]
        [InlineData(SortingType.CompletedLapsAndTime, 101)]
        [InlineData(SortingType.FastestLap, 102)]
        public void Positions_FollowTheSortingType(SortingType sortingType, long expectedLeaderTransponder)
        {
            var race = new Race();
            race.AddEntry(101);
            race.AddEntry(102);
            // Transponder 101 runs three 10 s laps. Transponder 102 runs 11.0 s and then 9.5 s, so
            // it has fewer laps but the fastest single lap.
            race.Pass(101, 10.0m);
            race.Pass(102, 11.0m);
            race.Pass(101, 20.0m);
            race.Pass(102, 20.5m);
            race.Pass(101, 30.0m);

            // Sorting again with the row's type replaces the positions Pass assigned by laps and
            // time.
            TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(race.Entries, sortingType);

            Assert.Equal(expectedLeaderTransponder, race.Entries.Single(x => x.FinalPositionOverall == 1).RaceTransponderViewModels[0].TransponderNumber);
        }

        [Fact]
        public void Practice_LapOverMaximumIsABreakoutThatRestartsTheRun()
        {
            var session = new PracticeSessionViewModel { TransponderType = TransponderType.ECode, TransponderNumber = 101, StartMicrosecondsUTC = Start };
            var laps = new List<PracticeLapViewModel>();

            foreach (decimal seconds in new[] { 10.0m, 70.0m, 79.5m })
            {
                var passingRecordViewModel = new PassingRecordViewModel { TransponderType = TransponderType.ECode, TransponderNumber = 101, MicrosecondsUTC = Start + (long)(seconds * 1_000_000), IsLapCounter = true };
                Assert.True(TimingEngineManager.IsPassingRecordMatch(session, passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber));
                // Practice overload, with a 5 s minimum and 30 s as the limit this test expects a
                // breakout to exceed.
                var result = TimingEngineManager.ProcessPassingRecord(session, passingRecordViewModel, 0m, StartType.Unknown, LapMode.LapCounterTime, 5m, 30m, false, 0m, 0, false, 0, new List<PracticeSessionTimelineRecordViewModel>());
                // As with races, the caller adds the returned lap before refreshing statistics.
                session.PracticeLapViewModels.Add(result.newPracticeLapViewModel);
                laps.Add(result.newPracticeLapViewModel);
                TimingEngineManager.UpdatePracticeSessionStatistics(session);
            }

            // The 60 s from 10 s to 70 s is over 30 s, so that passing is a breakout and not a
            // lap.
            Assert.True(laps[1].IsBreakout);
            Assert.False(laps[1].IsValid);
            // Timed from the breakout passing at 70 s, which restarts the run.
            Assert.Equal(9.5m, laps[2].LapTimeSeconds);
            // Only the 10.0 s and 9.5 s laps count.
            Assert.Equal(2, session.CompletedLaps);
            Assert.Equal(9.5m, session.FastestLap);
        }

        [Fact]
        public void Practice_ClearResetsTheFastestLaps()
        {
            // Only the three fastest-lap values are set, so the test checks just what Clear does
            // to them.
            var session = new PracticeSessionViewModel { FastestLap = 9.5m, SecondFastestLap = 10.0m, ThirdFastestLap = 10.5m };

            session.Clear();

            Assert.Equal(new decimal?[] { null, null, null }, new[] { session.FastestLap, session.SecondFastestLap, session.ThirdFastestLap });
        }
    }
}
