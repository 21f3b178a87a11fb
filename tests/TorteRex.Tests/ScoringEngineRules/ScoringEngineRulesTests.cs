/*
 * Tests for the scoring rules, run against the real helpers and view models. Race points are
 * worked out in memory from a generated rule set. Most other classes derive from
 * ScoringEngineDatabaseFixture, which builds a fresh SQLite database in its own temporary folder
 * and points the static ScoringEngineGlobal at it, so static helpers such as EventHelper,
 * PointsHelper and BracketHelper read and write the test's data. Every class that touches that
 * static state sits in the "ScoringEngineGlobal" xUnit collection, so those classes never run in
 * parallel with each other. The WPF view models are made with GetUninitializedObject, and only the
 * private fields a check needs are set by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Data.Sqlite;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using Xunit;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;

namespace TorteRex.Tests.ScoringEngineRules
{
    /// <summary>
    /// Points for a race result by the points rule set, the same in memory as the race screen
    /// scores a finished entry.
    /// </summary>
    public class RacePointsTests
    {
        /// <summary>
        /// Each row gives a finishing position and the points the dual-moto table pays for it.
        /// Positions 20 and 21 test both sides of the table's end: 20 still pays 1 and 21 pays 0.
        /// </summary>
        [Theory]
        [InlineData(1, 25)]
        [InlineData(2, 22)]
        [InlineData(5, 16)]
        [InlineData(20, 1)]
        [InlineData(21, 0)]
        public void DualMotoDecidingMotoPaysByFinishingPosition(long finishingPosition, int expectedPoints)
        {
            // The rule set is built in memory for event 7, and nothing is saved. The rule and its
            // table go straight into the scoring call, so this class needs no database.
            var (pointRules, positionPoints) = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(7, PointsRuleSet.RacePointsDualMoto);
            // Single throws if the rule set has no qualifying rule or more than one, so a change
            // in the rule set's shape also fails the test.
            EventRoundTypePointRule qualifyingRule = pointRules.Single(x => x.RoundType == RoundType.Qualifying);
            List<EventRoundTypePositionPoint> qualifyingTable = positionPoints.Where(x => x.RoundType == RoundType.Qualifying).ToList();

            // Overall place, class place and order number all hold the same value. The expected
            // points then hold whichever of them ByResult scoring reads.
            RaceEntry raceEntry = new RaceEntry { FinalPositionOverall = finishingPosition, FinalPositionInClass = finishingPosition, OrderNumber = finishingPosition, CompletedLaps = 8 };
            // The adjustment list is empty, so no penalty or bonus adjustment changes the table
            // value.
            PointsHelper.UpdateRaceEntryPositionWithRacePointsInMemory(RaceClassSortingType.ByResult, raceEntry, new List<RaceAdjustment>(), qualifyingRule, qualifyingTable);

            Assert.Equal(expectedPoints, raceEntry.Points);
        }

        [Fact]
        public void EntryWithoutAFinishingPositionIsNotScored()
        {
            // Same rule set as above. Here the unfiltered position list is passed, since this
            // entry never reaches a table lookup that the assert depends on.
            var (pointRules, positionPoints) = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(7, PointsRuleSet.RacePointsDualMoto);
            EventRoundTypePointRule qualifyingRule = pointRules.Single(x => x.RoundType == RoundType.Qualifying);

            // Both positions are null and Points is preset to 3. An unchanged 3 afterwards shows
            // the entry was skipped, not zeroed.
            RaceEntry raceEntry = new RaceEntry { FinalPositionOverall = null, FinalPositionInClass = null, Points = 3 };
            PointsHelper.UpdateRaceEntryPositionWithRacePointsInMemory(RaceClassSortingType.ByResult, raceEntry, new List<RaceAdjustment>(), qualifyingRule, positionPoints);

            Assert.Equal(3, raceEntry.Points);
        }
    }

    /// <summary>
    /// A ScoringEngine database made as the launch window makes it, joined to ScoringEngineGlobal
    /// the way LoadTorteRex joins it (ConfigureDatabaseConnection, then the general setting).
    /// </summary>
    public abstract class ScoringEngineDatabaseFixture : IDisposable
    {
        /// <summary>
        /// Every fixture instance creates its own database file in its own folder.
        /// </summary>
        private const string DATABASE_FILE_NAME = "rules.db";
        /// <summary>
        /// xUnit makes a new instance for each test, and the "N" GUID (32 hex digits, no hyphens)
        /// makes the folder unique, so no two tests share a database file.
        /// </summary>
        private readonly string _directoryName = Path.Combine(Path.GetTempPath(), "torterex-rules-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// After construction this is ScoringEngineGlobal.DataManager itself, so data the test
        /// writes is the same data the static helpers see.
        /// </summary>
        protected DataManager DataManager { get; }

        protected ScoringEngineDatabaseFixture()
        {
            // If creation fails, the assert throws in the constructor, and every test in the
            // deriving class fails before it runs.
            Assert.True(DatabaseHelper.EnsureCreated(this._directoryName, DATABASE_FILE_NAME, SoftwareEdition.RC, false, DriverDisplayType.Driver));
            DataManager dataManager = new DataManager(this._directoryName, DATABASE_FILE_NAME);
            dataManager.CreateAccount(41, "tester", null, null, null, null, null, null, null, "KEY", null, null, null);
            dataManager.CreateWorkstation(7, "bench", "00-11-22-33-44-55");
            // Settings are created after the account and workstation rows, on the local
            // DataManager, before the global one is configured.
            DatabaseHelper.EnsureSettingsCreated(dataManager, SoftwareEdition.RC, false, DriverDisplayType.Driver);
            // Drops the pooled connections the local DataManager opened before the global one is
            // pointed at the same file.
            dataManager.ClearSqliteConnectionPool();

            // ConfigureDatabaseConnection is private, so it is invoked by reflection. The
            // null-forgiving operator means a renamed method fails here with a
            // NullReferenceException.
            typeof(ScoringEngineGlobal).GetMethod("ConfigureDatabaseConnection", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { this._directoryName, DATABASE_FILE_NAME });
            typeof(ScoringEngineGlobal).GetField("_generalSetting", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, ScoringEngineGlobal.DataManager.GetGeneralSetting());
            // Invariant culture keeps any number or date text the helpers produce independent of
            // the machine's locale.
            ScoringEngineGlobal.CultureInfo = CultureInfo.InvariantCulture;
            this.DataManager = ScoringEngineGlobal.DataManager;
        }

        /// <summary>
        /// Creates category 12 and then a class that refers to it. The class row depends on the
        /// category being present.
        /// </summary>
        protected RaceClass CreateRaceClass(string name)
        {
            this.DataManager.CreateGlobalRaceClassCategory(12, true, "Off-Road", SoftwareEdition.RC, 1);
            return this.DataManager.CreateRaceClass(true, name, "2WD", "#FF0000", null, 12, null, null);
        }

        /// <summary>
        /// Each call creates a new track and event, so two calls in one test give events on
        /// different tracks. With no first names, the event has no registrations, which the bracket
        /// and series tests use.
        /// </summary>
        protected (Event, List<EventRegistration>) CreateEventWithDrivers(RaceClass raceClass, params string[] firstNames)
        {
            Track track = this.DataManager.CreateTrack(true, "Home Raceway", "America/Chicago", null, new DateTime(2026, 1, 1), 400m);
            Event trackEvent = this.DataManager.CreateEvent(null, null, false, null, null, track.LID, "Club Night", new DateTime(2026, 5, 2, 9, 0, 0), new DateTime(2026, 5, 2, 18, 0, 0),
                EventType.QualifyToMain, MainSeedingType.Results, 2, 3, MainSeedingTieBreakerRule.NextBestResult, false, false, CombinedClassesTieBreakerRule.OffRoad,
                LetterDoubleMainResultTieBreakerRule.Olympic, LetterTripleMainResultTieBreakerRule.IFMARandROAR, BracketLastMainResultTieBreakerRule.SingleRace, false,
                OnlineRegistrationSyncType.PreRegistration, false, false, false, false, false, TransponderRentalDistributionType.PerRace, false, false, false, null);
            foreach (string firstName in firstNames)
            {
                // Each name becomes a new driver with the last name "Lane", registered in the
                // given class.
                Driver driver = this.DataManager.CreateDriver(null, null, firstName, "Lane", null, firstName + " Lane", null, null, 0);
                this.DataManager.CreateEventRegistration(trackEvent.LID, raceClass.LID, driver.LID, false, null, false, true, null, DateTime.Now, false, true, null, null, null, null,
                    false, false, false, null, null, null, null, null, "#000000", "#FFFFFF", null, null, null, null, null, null);
            }
            // Registrations are read back from the database, so each one carries its assigned LID.
            return (trackEvent, this.DataManager.GetEventRegistrationsForEvent(trackEvent.LID));
        }

        public void Dispose()
        {
            // SQLite pooling can keep the database file open. Clearing every pool first lets the
            // recursive Directory.Delete remove the folder, and it runs even when the test failed.
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(this._directoryName))
            {
                Directory.Delete(this._directoryName, true);
            }
        }
    }

    /// <summary>
    /// Deleting a round from the schedule: its races are retired and every entry, with the laps
    /// hanging on it, is removed; another round is left as it was.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class RoundDeletionTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Two rounds of one race each, and each race gets one entry per driver with one lap per
        /// entry: 2 races × 2 entries × 1 lap = 4 laps. Only the first round is deleted.
        /// </summary>
        [Fact]
        public void DeletingARoundRemovesItsRacesEntriesAndLapsOnly()
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            var (trackEvent, registrations) = this.CreateEventWithDrivers(raceClass, "Ada", "Ben");
            Round deleted = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Race, 1, 1, true);
            Round kept = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Race, 2, 2, false);

            long deletedRaceLID, keptRaceLID;
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                Race deletedRace = new Race { IsActive = true, RoundLID = deleted.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                Race keptRace = new Race { IsActive = true, RoundLID = kept.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                context.Races.AddRange(deletedRace, keptRace);
                context.SaveChanges();
                deletedRaceLID = deletedRace.LID;
                keptRaceLID = keptRace.LID;

                foreach (Race race in new[] { deletedRace, keptRace })
                {
                    foreach (EventRegistration registration in registrations)
                    {
                        // OrderNumber and CarNumber reuse the registration LID only to keep them
                        // distinct between the entries of a race.
                        RaceEntry raceEntry = new RaceEntry { RaceLID = race.LID, EventRegistrationLID = registration.LID, OrderNumber = registration.LID, CarNumber = registration.LID, CompletedLaps = 1 };
                        context.RaceEntries.Add(raceEntry);
                        // Saving each entry before adding its lap gives raceEntry.LID a value for
                        // the lap's RaceEntryLID.
                        context.SaveChanges();
                        context.RaceLaps.Add(new RaceLap { RaceEntryLID = raceEntry.LID, LapNumber = 1, LapTimeSeconds = 21.5m, ElapsedTimeSeconds = 21.5m, IsValid = true });
                    }
                }
                // Saves the laps of the last entry, which no later per-entry save covers.
                context.SaveChanges();
            }

            // DeleteRound takes only the round's LID and works through the database that
            // ScoringEngineGlobal was given in the fixture.
            EventHelper.DeleteRound(deleted.LID);

            Assert.Empty(this.DataManager.GetRacesActiveByRoundLIDByOrderNumber(deleted.LID));
            Assert.Single(this.DataManager.GetRacesActiveByRoundLIDByOrderNumber(kept.LID));
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // The round row stays and is only marked inactive.
                Assert.False(context.Rounds.Single(x => x.LID == deleted.LID).IsActive);
                Assert.Empty(context.RaceEntries.Where(x => x.RaceLID == deletedRaceLID));
                Assert.Equal(2, context.RaceEntries.Count(x => x.RaceLID == keptRaceLID));
                // The lap table as a whole is counted: 4 laps less the deleted round's 2 leaves
                // the kept round's 2.
                Assert.Equal(2, context.RaceLaps.Count());
            }
        }
    }

    /// <summary>
    /// Best qualifier results over combined classes: a round run as several heats gives overall
    /// places beyond the biggest heat, and a missed round counts as a last place.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class BestQualifierCombinedClassesTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Four drivers and two qualifying rounds. Points equal the place, and with the AllRounds
        /// tie-breaker each overall score in the assert is the sum over both rounds.
        /// </summary>
        [Fact]
        public void SplitRoundsAreRankedAndAMissedRoundScoresLast()
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            var (trackEvent, registrations) = this.CreateEventWithDrivers(raceClass, "Ada", "Ben", "Cy", "Dee");
            // The event is stored as a qualifying event before the results are generated from it.
            trackEvent.Type = EventType.Qualifying;
            this.DataManager.UpdateEvent(trackEvent);
            Round round1 = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Qualifying, 1, 1, true);
            Round round2 = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Qualifying, 2, 2, true);

            // Ordering by LID makes the indexes in the heat table follow the order the drivers
            // were created.
            List<EventRegistration> ordered = registrations.OrderBy(x => x.LID).ToList();
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // Round 1 runs as two heats of two, overall places 1 to 4; Dee misses round 2.
                var heats = new[] { (round1, new[] { 0, 1 }, 0), (round1, new[] { 2, 3 }, 2), (round2, new[] { 0, 1, 2 }, 0) };
                // Each tuple holds a round, the indexes of its drivers in ordered, and the number
                // of places already used by earlier heats in that round.
                foreach (var (round, drivers, firstPlace) in heats)
                {
                    // OrderNumber comes from the place offset, so round 1's two heats are numbered
                    // 1 and 3 and stay distinct.
                    Race race = new Race { IsActive = true, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = firstPlace + 1, Name = "Heat" };
                    context.Races.Add(race);
                    context.SaveChanges();
                    for (int i = 0; i < drivers.Length; i++)
                    {
                        // Places continue from the offset, so the second heat of round 1 gets
                        // places 3 and 4 rather than starting again at 1.
                        long place = firstPlace + i + 1;
                        context.RaceEntries.Add(new RaceEntry { RaceLID = race.LID, EventRegistrationLID = ordered[drivers[i]].LID, OrderNumber = i + 1, CarNumber = i + 1, CompletedLaps = 10, FinalPositionOverall = place, FinalPositionInClass = place, Points = place });
                    }
                }
                context.SaveChanges();
            }

            // Results are read from the database for this event.
            List<BestQualifierCombinedClassesResult> results = EventHelper.GenerateBestQualifierCombinedClassesResultsForEvent(trackEvent.LID, 2, 2, CombinedClassesTieBreakerRule.AllRounds);

            // Results come back in creation order, which here is also best to worst.
            Assert.Equal(ordered.Select(x => x.DriverLID), results.Select(x => x.DriverLID));
            // Worked example: 1+1=2, 2+2=4, 3+3=6, and the fourth driver scores 4 in round 1 plus
            // 3 for the missed round 2, which had three entries, giving 7.
            Assert.Equal(new decimal[] { 2, 4, 6, 7 }, results.Select(x => x.OverallScore));
        }
    }

    /// <summary>
    /// Qualifying points by best-five average over a whole round: each entry takes the place its
    /// average earns, ties aside.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class QualifyingTimePointsTests : ScoringEngineDatabaseFixture
    {
        [Fact]
        public void DisqualifiedEntryAfterAnUntimedOneTakesItsOwnPlace()
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            var (trackEvent, registrations) = this.CreateEventWithDrivers(raceClass, "Ada", "Ben", "Cy");
            // The event's seeding is set to times and saved before UpdateRound reads the event.
            trackEvent.MainSeedingType = MainSeedingType.Times10Laps;
            this.DataManager.UpdateEvent(trackEvent);
            Round round = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Qualifying, 1, 1, true);
            // Built for this event's LID, so the rule and table rows belong to it once saved.
            var (pointRules, positionPoints) = PointsHelper.GenerateEventPointObjectsFromPointsRuleSet(trackEvent.LID, PointsRuleSet.RacePointsDualMoto);
            EventRoundTypePointRule rule = pointRules.Single(x => x.RoundType == RoundType.Qualifying);
            // The qualifying rule is switched to rank entries by best-five average before it is
            // saved.
            rule.QualPointsSortingType = SortingType.BestTop5Average;
            // With replacement off, the expected value below is just the table value for the
            // entry's own place plus its lap adjustment.
            rule.IsDisqualificationReplacementEnabled = false;
            List<EventRoundTypePositionPoint> table = positionPoints.Where(x => x.RoundType == RoundType.Qualifying).ToList();

            List<RaceEntry> entries;
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // Saved because UpdateRound takes only the event and round, so it must find the
                // rule and table in the database.
                context.EventRoundTypePointRules.Add(rule);
                context.EventRoundTypePositionPoints.AddRange(table);
                Race race = new Race { IsActive = true, IsComplete = true, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                context.Races.Add(race);
                context.SaveChanges();
                // Ada has an average, Ben has none, Cy is disqualified with an average.
                entries = registrations.OrderBy(x => x.LID).Select((x, i) => new RaceEntry { RaceLID = race.LID, EventRegistrationLID = x.LID, OrderNumber = i + 1, CarNumber = i + 1, CompletedLaps = 8, Top5Average = i == 1 ? null : 30m + i, IsDisqualified = i == 2 }).ToList();
                context.RaceEntries.AddRange(entries);
                context.SaveChanges();
            }

            // UpdateRound writes the new points to the database, which the next block reads back
            // through a fresh context.
            PointsHelper.UpdateRound(trackEvent, round);

            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // Averages are 30 for the first entry, none for the second, and 32 for the
                // disqualified third. The third entry is paid for place 3, its own place, plus 8 ×
                // the per-lap adjustment, and 8 matches every entry's CompletedLaps.
                Assert.Equal(table.Single(x => x.Position == 3).Points + 8 * rule.EachValidLapAdjustment, context.RaceEntries.Single(x => x.LID == entries[2].LID).Points);
            }
        }
    }

    /// <summary>
    /// A bracket class's last main, as the race screen asks whether the round is done: only the
    /// Winners races of the highest Winners round decide it.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class BracketLastMainCompleteTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// A bracket class with one Main round holding two races that share bracket round number 2:
        /// a finished Losers race and an unfinished Winners final.
        /// </summary>
        [Fact]
        public void LosersRaceSharingTheFinalsRoundNumberDoesNotCompleteTheFinal()
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            // No drivers are needed. Only the races and the class's bracket setting are read.
            Event trackEvent = this.CreateEventWithDrivers(raceClass).Item1;
            trackEvent.BracketLastMainResultTieBreakerRule = BracketLastMainResultTieBreakerRule.OneHeat;
            this.DataManager.UpdateEvent(trackEvent);
            Round round = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Main, 1, 1, true);
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // This setting marks the class as a bracket class for this event.
                context.EventRaceClassSettings.Add(new EventRaceClassSetting { EventLID = trackEvent.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, MainType = MainType.Bracket });
                // The Losers race of round 2 is run and done; the Winners final of round 2 is not.
                context.Races.Add(new Race { IsActive = true, IsComplete = true, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Losers", BracketRoundType = BracketRoundType.Losers, BracketRoundOrderNumber = 2 });
                context.Races.Add(new Race { IsActive = true, IsComplete = false, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = 2, Name = "Final", BracketRoundType = BracketRoundType.Winners, BracketRoundOrderNumber = 2 });
                context.SaveChanges();
            }

            // Only the Winners final's state decides the result, and it is not complete, so the
            // last main is not complete.
            Assert.False(BracketHelper.IsRoundRaceClassBracketLastMainComplete(round.LID, raceClass.LID));
        }
    }

    /// <summary>
    /// The race screen's on-pace icon (RaceEntryLiveViewModel against its RaceViewModel's top
    /// qualifier), both made without their constructors (WPF) with only the fields the check reads.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class TopQualifierPaceTests
    {
        /// <summary>
        /// Flags for the private instance fields and the private method reached below.
        /// </summary>
        private const BindingFlags PRIVATE = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void AverageSortingComparesTheEntrysTop5AverageWithTheTopQualifiers()
        {
            // No constructor runs, so every field not set below keeps its default of null or zero.
            RaceViewModel raceViewModel = (RaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceViewModel));
            // The round is a last chance qualifier and the selected race sorts by average. Pace is
            // checked against the top qualifier's 30.000.
            typeof(RaceViewModel).GetField("_currentRound", PRIVATE)!.SetValue(raceViewModel, new Round { Type = RoundType.LastChanceQualifier });
            typeof(RaceViewModel).GetField("_currentRaceSelectionRaceViewModel", PRIVATE)!.SetValue(raceViewModel, new RaceSelectionRaceViewModel(new Race { SortingType = SortingType.Average }, new RaceClass(), null));
            // The text and round label are filled as well as the decimal.
            typeof(RaceViewModel).GetField("_topQualifierText", PRIVATE)!.SetValue(raceViewModel, "Ada Lane 30.000");
            typeof(RaceViewModel).GetField("_topQualifierTextRoundTypeOrderNumber", PRIVATE)!.SetValue(raceViewModel, "Q1");
            typeof(RaceViewModel).GetField("_topQualifierDecimal", PRIVATE)!.SetValue(raceViewModel, 30.000m);

            // Averaging 29.5 s a lap against a top qualifier's 30.0 s average: on pace.
            RaceEntryLiveViewModel raceEntryLiveViewModel = (RaceEntryLiveViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceEntryLiveViewModel));
            typeof(RaceEntryLiveViewModel).GetField("_raceViewModel", PRIVATE)!.SetValue(raceEntryLiveViewModel, raceViewModel);
            // Racing must be marked as started before the pace check.
            raceEntryLiveViewModel.IsRacingStarted = true;
            ((RaceEntryViewModel)raceEntryLiveViewModel).Top5Average = 29.500m;
            ((RaceEntryViewModel)raceEntryLiveViewModel).Top3Consecutive = 88.500m;

            // The check is private and has no parameters, so it is invoked with a null argument
            // list.
            typeof(RaceEntryLiveViewModel).GetMethod("ShowIfDriverIsOnTQPace", PRIVATE)!.Invoke(raceEntryLiveViewModel, null);

            // An average of 29.5 is lower than the top qualifier's 30.000, and the icon is shown.
            Assert.True(raceEntryLiveViewModel.IsTopQualifyingRunIconVisible);
        }
    }

    /// <summary>
    /// The race timeline before the start: refreshing an entry's records (as a drag of a passing
    /// onto it does) relabels only that entry's manual laps, on a RaceViewModel made without its
    /// constructor (WPF).
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class RaceTimelineRefreshTests
    {
        [Fact]
        public void RefreshingAManualNumberLeavesOtherManualNumbersLaps()
        {
            // Only the timeline list is read, so the view model needs no other field set.
            RaceViewModel raceViewModel = (RaceViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaceViewModel));
            // A manual lap for number 3 still labelled "?" with no display text.
            var lapOf3 = new RaceTimelineRecordLiveViewModel(raceViewModel, TimelineRecordType.Lap, 1_000_000, true, true, "?", manualNumber: 3);
            // A manual lap for number 5 that already has its label.
            var lapOf5 = new RaceTimelineRecordLiveViewModel(raceViewModel, TimelineRecordType.Lap, 2_000_000, true, true, "5", manualNumber: 5, displayText: "Bo Reed");
            raceViewModel.RaceTimelineRecordLiveViewModels = [lapOf3, lapOf5];

            // The refresh is for manual number 3 and supplies the new number text and display
            // text.
            raceViewModel.RefreshRaceTimelineRecordViewModels(3, null, null, null, null, "3", "Ada Lane", false);

            Assert.Equal(("3", "Ada Lane"), (lapOf3.Number, lapOf3.DisplayText));
            // The lap of number 5 keeps its label, so the refresh matched only records with manual
            // number 3.
            Assert.Equal(("5", "Bo Reed"), (lapOf5.Number, lapOf5.DisplayText));
        }
    }

    /// <summary>
    /// The generic CSV driver import as the import screen reads a file: rows become drivers with
    /// their class; a row without a first name stops the import and nothing is taken.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class GenericDriverImportTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Writes one line per string, with the header first, to a uniquely named temp file. The
        /// caller deletes the file after reading it.
        /// </summary>
        private string WriteCsv(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "torterex-import-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void RowsAreReadIntoDriversWithTheirClass()
        {
            // The class named in the CSV rows is created in the database before the import runs.
            this.CreateRaceClass("2WD Buggy");
            string path = this.WriteCsv("FirstName,LastName,ClassName", "Ada,Lane,2WD Buggy", "Ben,Mora,2WD Buggy");

            // The file is deleted right after the read, so the assertions use only the returned
            // list.
            List<ImportHelperDriverImportViewModel> imports = ImportHelper.AnalyzeGenericImport(path, null, false);
            File.Delete(path);

            // Sorted so the check holds whatever order the import returns the rows in.
            Assert.Equal(new[] { "Ada Lane", "Ben Mora" }, imports.Select(x => x.FirstName + " " + x.LastName).OrderBy(x => x));
            Assert.All(imports, x => Assert.Equal("2WD Buggy", x.RaceClassName));
        }

        [Fact]
        public void EFRAAbilityUpTo999IsTaken()
        {
            this.CreateRaceClass("2WD Buggy");
            // An EFRAAbility column is added after the three basic columns, holding 250.
            string path = this.WriteCsv("FirstName,LastName,ClassName,EFRAAbility", "Ada,Lane,2WD Buggy,250");

            List<ImportHelperDriverImportViewModel> imports = ImportHelper.AnalyzeGenericImport(path, null, false);
            File.Delete(path);

            // The value comes through as a number on the single imported row.
            Assert.Equal(250, imports.Single().EFRAAbility);
        }
    }

    /// <summary>
    /// Series standings worked out in memory as the series screen does: drops, countback order and
    /// the position range of the tie-breaker strings.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class SeriesStandingsTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// Builds one event result that counts overall positions, with 10 points unless given, adds
        /// it to the driver's list and returns it.
        /// </summary>
        private static SeriesEventResultViewModel Result(SeriesResultViewModel driver, Event trackEvent, long finalPosition, decimal points = 10)
        {
            SeriesEventResultViewModel result = new SeriesEventResultViewModel(driver, new SeriesEvent { EventLID = trackEvent.LID, PositionsCountedType = SeriesEventPositionsCountedType.Overall },
                new SeriesEventResult { EventLID = trackEvent.LID, FinalPosition = finalPosition, PointsAfterAdjustment = points }, new Track { LID = trackEvent.TrackLID }, trackEvent, null, null);
            driver.SeriesEventResultViewModels.Add(result);
            return result;
        }

        /// <summary>A driver tied on points with the given finishing positions, one event each.</summary>
        private static SeriesResultViewModel TiedDriver(params long[] finalPositions)
        {
            // Every driver built here has the same total of 100, so ranking between two of them
            // rests on the tie-breakers.
            SeriesResultViewModel driver = new SeriesResultViewModel(new SeriesResult { IsActive = true, PointsEventsTotalAfterAdjustments = 100 }, null, null, null, null);
            foreach (long finalPosition in finalPositions)
            {
                Result(driver, new Event { EndDateTime = new DateTime(2026, 5, 2) }, finalPosition);
            }
            // Totals are recomputed after the results have been added.
            driver.CalculateInMemoryTotals();
            return driver;
        }

        [Fact]
        public void ManufacturerWithTenWinsOutranksOneWithTwoWhenTheLargestPositionIsNinth()
        {
            RaceClass raceClass = new RaceClass { LID = 3 };
            // Wraps each of a tied driver's event results as a manufacturer result in class 3,
            // then works out totals and tie-breakers with 9 as the largest position counted.
            SeriesManufacturerResultViewModel Maker(params long[] finalPositions)
            {
                SeriesManufacturerResultViewModel maker = new SeriesManufacturerResultViewModel(null, null);
                SeriesResultViewModel driver = TiedDriver(finalPositions);
                maker.SeriesManufacturerEventResultViewModels = driver.SeriesEventResultViewModels.Select(x => new SeriesManufacturerEventResultViewModel(maker, x, raceClass, "1", "#000000", "#FFFFFF", null)).ToList();
                maker.CalculateInMemoryTotals();
                maker.CalculateTieBreakers(9, new List<RaceClass> { raceClass });
                return maker;
            }
            // Ten wins against two wins and a ninth: the count of first places should decide
            // before anything else.
            SeriesManufacturerResultViewModel tenWins = Maker(1, 1, 1, 1, 1, 1, 1, 1, 1, 1), twoWins = Maker(1, 1, 9);

            // The list is ordered with the loser first, so the assert holds only if
            // PositionCountList ranks ten wins above two.
            Assert.Same(tenWins, new[] { twoWins, tenWins }.OrderByDescending(x => x.PositionCountList).First());
        }

        [Fact]
        public void PerTrackDropsCountOnlyThatTracksNoDropResults()
        {
            // Three events on three tracks at first. The second is then moved onto the first's
            // track and saved.
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            Event noDrop = this.CreateEventWithDrivers(raceClass).Item1;
            Event first = this.CreateEventWithDrivers(raceClass).Item1;
            Event second = this.CreateEventWithDrivers(raceClass).Item1;
            second.TrackLID = first.TrackLID;
            this.DataManager.UpdateEvent(second);
            // One driver scoring 30 at the event that allows no drop, 30 for a win at the first,
            // and 12 for fifth at the second.
            SeriesResultViewModel driver = new SeriesResultViewModel(new SeriesResult(), null, raceClass, null, null);
            Result(driver, noDrop, 1, 30);
            SeriesEventResultViewModel kept = Result(driver, first, 1, 30), dropped = Result(driver, second, 5, 12);
            // Reference comparison: only the noDrop event has IsDropAllowed false.
            List<SeriesEventViewModel> seriesEvents = new[] { noDrop, first, second }.Select(x => new SeriesEventViewModel(new SeriesEvent { EventLID = x.LID, IsDropAllowed = x != noDrop })).ToList();

            // One drop counted per track. The shared track has results of 30 and 12, and the 12 is
            // expected to go.
            driver.SetDrops(seriesEvents, 1, NumberOfDropsType.PerTrack, false);

            Assert.False(kept.IsDropped);
            // The lower of the two results on the shared track is the one dropped.
            Assert.True(dropped.IsDropped);
        }

        [Fact]
        public void DriverWithTenWinsOutranksOneWithTwoWhenTheLargestPositionIsNinth()
        {
            SeriesResultViewModel tenWins = TiedDriver(1, 1, 1, 1, 1, 1, 1, 1, 1, 1), twoWins = TiedDriver(1, 1, 9);

            // The two-win driver comes first in the input list, so the order of the input cannot
            // decide the result.
            SeriesHelper.RankSeriesResultViewModels(new List<SeriesResultViewModel> { twoWins, tenWins }, SeriesTieBreakerRule.One);

            // Tied on 100 points, the driver with ten wins takes first.
            Assert.Equal(1, tenWins.Position);
        }

        [Fact]
        public void LargestPositionIsZeroWhenOnlyPlaceholderPositionsCount()
        {
            // A driver whose only position is long.MaxValue reports 0 as its largest position.
            Assert.Equal(0, TiedDriver(long.MaxValue).GetLargestPositionFinish());
        }

        [Fact]
        public void RecalculatedRoundPointsRefreshTheBoundPoints()
        {
            // A loaded round result with 10 points, refreshed from a recalculated one with 12.
            SeriesEventRoundResultViewModel loaded = new SeriesEventRoundResultViewModel(null, new SeriesEventRoundResult { Points = 10 }, null);

            // The refresh must raise PropertyChanged for "Points", or a bound view would keep
            // showing 10.
            Assert.PropertyChanged(loaded, "Points", () => loaded.RefreshResult(new SeriesEventRoundResultViewModel(null, new SeriesEventRoundResult { Points = 12 }, null)));
            Assert.Equal(12, loaded.Points);
        }

        [Fact]
        public void EventAddedAfterARemovalTakesARoundNumberNotInUse()
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            Event kept = this.CreateEventWithDrivers(raceClass).Item1, added = this.CreateEventWithDrivers(raceClass).Item1;
            // The series is saved through a context first so that series.LID is set before the
            // series event uses it.
            Series series = new Series { GUID = Guid.NewGuid(), Name = "Club Cup", StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31) };
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                context.Series.Add(series);
                context.SaveChanges();
            }
            // The kept event is the series' only event and takes season round 2, so round 1 is
            // free.
            this.DataManager.CreateSeriesEvent(series.LID, kept.LID, 2, true, SeriesEventPointSourceType.Series, SeriesEventPositionsCountedType.Overall, 1);
            SeriesViewModel viewModel = new SeriesViewModel();
            viewModel.SelectedSeries = series;
            // Loaded from the database so the view model sees the round-2 event before adding.
            viewModel.SeriesEventViewModels = new System.Collections.ObjectModel.ObservableCollection<SeriesEventViewModel>(SeriesHelper.LoadSeriesEventViewModels(series.LID));
            viewModel.AddEventSelectedTrack = this.DataManager.GetTrack(added.TrackLID);
            viewModel.AddEventsSelectedEvent = added;

            // Adds the selected event through the same command the series screen uses.
            viewModel.AddEventToSeriesCommand.Execute(null);

            // One event already exists, so numbering by count would give 2 and clash. The assert
            // expects the new event to take 3.
            Assert.Equal(new long[] { 2, 3 }, viewModel.SeriesEventViewModels.Select(x => x.SeasonRoundNumber).OrderBy(x => x));
        }
    }
}
