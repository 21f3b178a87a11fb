/*
 * Builds one event with three drivers, Ada, Ben and Cal, in one race class and three race-type
 * rounds, writes heat results straight into the database through ScoringEngineDbContext, and asks
 * SeedingHelper for the main seeding. Each test checks the order, sort values or tie-breaker
 * output that a seeding type gives. The finish positions RunRound stores simply follow
 * registration order, so each expected order comes from the laps, times, fastest laps and
 * disqualification flags passed in. The last test goes on to score a double A main with RaceHelper
 * and checks its tie-break.
 */
using System.Reflection;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;
using Xunit;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;

namespace TorteRex.Tests.ScoringEngineRules
{
    /// <summary>
    /// Seeding a main from the qualifying rounds' results, as the schedule screen asks the seeding
    /// helper for it (prior results, one combined field).
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class MainSeedingTests : ScoringEngineDatabaseFixture
    {
        private readonly RaceClass _raceClass;
        private readonly Event _event;
        private readonly List<EventRegistration> _registrations;
        private readonly List<Round> _rounds = new List<Round>();

        public MainSeedingTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own class, event,
            // registrations and rounds.
            this._raceClass = this.CreateRaceClass("2WD Buggy");
            (this._event, this._registrations) = this.CreateEventWithDrivers(this._raceClass, "Ada", "Ben", "Cal");
            // Rounds 1 to 3 are kept in _rounds in order, so RunRound's roundIndex 0 is round 1.
            for (long number = 1; number <= 3; number++)
            {
                this._rounds.Add(this.DataManager.CreateRound(true, this._event.LID, RoundType.Race, number, number, true));
            }
        }

        /// <summary>One qualifying heat a round, every driver in it: (laps, seconds, fastest lap, disqualified) per driver, in registration order.</summary>
        private void RunRound(int roundIndex, params (long Laps, decimal Time, decimal FastestLap, bool IsDisqualified)[] results)
        {
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                // The race is saved on its own first so EF assigns race.LID before the entries
                // below use it.
                Race race = new Race { IsActive = true, RoundLID = this._rounds[roundIndex].LID, RaceClassLID = this._raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                context.Races.Add(race);
                context.SaveChanges();
                for (int i = 0; i < results.Length; i++)
                {
                    // Entry i belongs to registration i: index 0 is Ada, 1 Ben, 2 Cal.
                    context.RaceEntries.Add(new RaceEntry
                    {
                        RaceLID = race.LID, EventRegistrationLID = this._registrations[i].LID, OrderNumber = i + 1, CarNumber = i + 1,
                        CompletedLaps = results[i].Laps, CompletedTime = results[i].Time, FastestLap = results[i].FastestLap, IsDisqualified = results[i].IsDisqualified,
                        FinalPositionOverall = i + 1, FinalPositionInClass = i + 1
                    });
                }
                context.SaveChanges();
            }
        }

        /// <summary>The seeded order as the drivers' first names (registration order is Ada, Ben, Cal).</summary>
        private IEnumerable<string> Names(List<EventSeedingViewModel> seeded)
        {
            string[] firstNames = { "Ada", "Ben", "Cal" };
            // Maps each seeded row back to its registration's index and through that to a first
            // name.
            return seeded.Select(x => firstNames[this._registrations.FindIndex(r => r.LID == x.EventRegistration.LID)]);
        }

        /// <summary>
        /// Defaults to the constructor's event and the faster-then-more tie-breaker; eventLID lets
        /// a test seed another event that uses the same class.
        /// </summary>
        private List<EventSeedingViewModel> Seed(MainSeedingType mainSeedingType, long bestRoundsCount, MainSeedingTieBreakerRule mainSeedingTieBreakerRule = MainSeedingTieBreakerRule.TimeOrLaps_FasterThenMoreThenLess, long? eventLID = null)
        {
            return SeedingHelper.GenerateEventMainSeedingViewModels(eventLID ?? this._event.LID, ClassRaceCreationType.SingleRaceWithCombinedClasses, ClassRaceCreationGroupingType.MixingTogether,
                new List<long> { this._raceClass.LID }, mainSeedingType, false, bestRoundsCount, null, RoundType.Race, mainSeedingTieBreakerRule);
        }

        [Fact]
        public void CombinedResultOfTheBestRoundsSeedsTheMain()
        {
            // Ada 11/305 + 10/300; Ben 11/299 + 11/301 (his 12 laps were disqualified); Cal 11/298 + 11/300.
            this.RunRound(0, (10, 300m, 28m, false), (11, 301m, 26m, false), (11, 300m, 26m, false));
            this.RunRound(1, (11, 305m, 27m, false), (11, 299m, 26m, false), (10, 290m, 27m, false));
            this.RunRound(2, (9, 290m, 30m, false), (12, 280m, 22m, true), (11, 298m, 26m, false));

            // Best two per driver: Ada 11/305 + 10/300 = 21 laps in 605; Ben, without his
            // disqualified round, 11/299 + 11/301 = 22 in 600; Cal 11/298 + 11/300 = 22 in 598.
            // More laps and then less time gives Cal, Ben, Ada.
            List<EventSeedingViewModel> seeded = this.Seed(MainSeedingType.CombinedTimeOrLaps, 2);

            Assert.Equal(new[] { "Cal", "Ben", "Ada" }, this.Names(seeded));
            Assert.Equal((22L, 600m), (seeded[1].SortCombinedResultsCompletedLaps, seeded[1].SortCombinedResultsCompletedTime));
            Assert.False(seeded[1].SortCombinedTimeIsDisqualified);
            // Ben's counted rounds come best first: round 2 (11 in 299) before round 1 (11 in
            // 301).
            Assert.Equal(new long[] { 2, 1 }, seeded[1].EventMainSeedingRoundResultViewModels.Where(x => x.IsBestRound).Select(x => x.Round!.TypeOrderNumber));
        }

        [Theory]
        [InlineData(1, new[] { "Ben", "Cal", "Ada" })]
        [InlineData(2, new[] { "Cal", "Ben", "Ada" })]
        public void FastestLapsOfTheCountedRoundsSeedTheMainAndADisqualifiedLapDoesNotCount(long bestRoundsCount, string[] expectedOrder)
        {
            // Ada's 20.9 came in a disqualified round; Ben 21.0 and 23.0; Cal 21.2 and 21.3.
            this.RunRound(0, (10, 300m, 20.9m, true), (10, 300m, 21.0m, false), (10, 300m, 21.2m, false));
            this.RunRound(1, (10, 300m, 22.0m, false), (10, 300m, 23.0m, false), (10, 300m, 21.3m, false));
            this.RunRound(2, (10, 300m, 22.5m, false), (10, 300m, 24.0m, false), (10, 300m, 25.0m, false));

            // With one round counted: Ben 21.0, Cal 21.2, Ada 22.0 once her 20.9 is left out. With
            // two: Cal 21.2 + 21.3 = 42.5, Ben 21.0 + 23.0 = 44.0, Ada 22.0 + 22.5 = 44.5, lowest
            // first.
            List<EventSeedingViewModel> seeded = this.Seed(MainSeedingType.FastestSingleLapTime, bestRoundsCount);

            Assert.Equal(expectedOrder, this.Names(seeded));
            // No seeded row may carry a disqualified fastest lap, Ada's included.
            Assert.All(seeded, x => Assert.False(x.SortFastestLapIsDisqualified));
        }

        [Theory]
        [InlineData(MainSeedingType.QualificationPracticePoints, MainSeedingTieBreakerRule.QualificationPracticePointsBestThrowoutLastThreeGroupsTotalTimeTop3Total)]
        [InlineData(MainSeedingType.QualificationRacePoints, MainSeedingTieBreakerRule.QualificationRacePointsBestThrowoutLastThreeGroupsTotalTimeTop3Total)]
        public void QualificationPointsWithTheLastThreeGroupsThrowoutRuleRankTheMain(MainSeedingType mainSeedingType, MainSeedingTieBreakerRule mainSeedingTieBreakerRule)
        {
            // No points are scored in these heats, so the three tie on every key of the rule and share first place.
            this.DataManager.CreateEventRoundTypePointRule(this._event.LID, RoundType.Race, SortType.Descending, SortingType.Asc, 0, false, 0, false, 0, false, 0, false, 0, 0, 0, 0, 0);
            this.RunRound(0, (10, 300m, 28m, false), (11, 305m, 27m, false), (11, 299m, 26m, false));
            List<EventSeedingViewModel> seeded = this.Seed(mainSeedingType, 1, mainSeedingTieBreakerRule);
            // SortPosition 1 for all three shows that tied drivers share a position rather than
            // being numbered 1 to 3 in list order.
            Assert.Equal(new long[] { 1, 1, 1 }, seeded.Select(x => x.SortPosition));
        }

        [Fact]
        public void MostWinsInHighestPositionTieBreakerCountsEachDriversFinishes()
        {
            // Ada wins both heats, Ben is second in both, Cal third.
            this.RunRound(0, (11, 300m, 26m, false), (11, 301m, 26m, false), (11, 302m, 26m, false));
            this.RunRound(1, (11, 300m, 26m, false), (11, 301m, 26m, false), (11, 302m, 26m, false));
            // Equal laps with times 300, 301 and 302 give the same finishing order in both heats.
            List<EventSeedingViewModel> seeded = this.Seed(MainSeedingType.Results, 2, MainSeedingTieBreakerRule.MostWinsInHighestPosition);
            // The strings are sorted before comparing because only each driver's counts are
            // checked, not the seeded order; each bracket holds that driver's first, second and
            // third places.
            Assert.Equal(new[] { "Ada [2,0,0]", "Ben [0,2,0]", "Cal [0,0,2]" }, this.Names(seeded).Zip(seeded, (name, x) => name + " " + x.TieBreakerDisplay).OrderBy(x => x));
        }

        [Fact]
        public void LastChanceQualifierWinnerWithoutAMainSeedingRowLeavesTheClassListedOnce()
        {
            this.RunRound(0, (10, 300m, 28m, false), (11, 305m, 27m, false), (11, 299m, 26m, false));
            // Seeding from this one round gives Cal, Ben, Ada, the order the last assertion
            // expects.
            List<EventSeedingViewModel> seeded = this.Seed(MainSeedingType.Results, 1);
            // The qualifier's winner is registered in the class at another event, so no main seeding row matches it.
            (Event otherEvent, _) = this.CreateEventWithDrivers(this._raceClass, "Dee");
            // Dee's row is seeded from the other event, so the qualifier list passed below holds a
            // driver who is not in seeded.
            List<EventSeedingViewModel> lastChanceQualifier = this.Seed(MainSeedingType.Results, 1, eventLID: otherEvent.LID);

            // The private static helper is reached by reflection with both lists and the two 1s as
            // they stand.
            List<EventSeedingViewModel> moved = (List<EventSeedingViewModel>)typeof(SeedingHelper).GetMethod("MoveSuperPoleWinnersToXPosition", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { seeded, lastChanceQualifier, 1, 1 })!;

            // The main keeps its three drivers in order, with none added or repeated.
            Assert.Equal(new[] { "Cal", "Ben", "Ada" }, this.Names(moved));
        }

        [Fact]
        public void LetterMainSeededFromQualifyingResultsIsOrderedByItsTieBreakerWhenPointsTie()
        {
            // Qualifying by results: Cal 11/299, Ben 11/305, Ada 10/300.
            this.RunRound(0, (10, 300m, 28m, false), (11, 305m, 27m, false), (11, 299m, 26m, false));
            List<EventSeedingViewModel> seeded = this.Seed(MainSeedingType.Results, 1);
            Assert.Equal(new[] { "Cal", "Ben", "Ada" }, this.Names(seeded));

            // A double A main gridded in seeded order; finishes (leg 1, leg 2): Ada 1/3, Ben 3/1, Cal 2/2, points 3-2-1, so all tie on 4.
            Round mainRound = this.DataManager.CreateRound(true, this._event.LID, RoundType.Main, 4, 1);
            Dictionary<string, long[]> finishes = new Dictionary<string, long[]> { ["Ada"] = new long[] { 1, 3 }, ["Ben"] = new long[] { 3, 1 }, ["Cal"] = new long[] { 2, 2 } };
            string[] seededNames = this.Names(seeded).ToArray();
            // Ends up holding the second leg, the last race made in the loop, whose LID the result
            // calculation below is given.
            Race secondLeg = null;
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                for (int leg = 0; leg < 2; leg++)
                {
                    secondLeg = new Race { IsActive = true, RoundLID = mainRound.LID, RaceClassLID = this._raceClass.LID, OrderNumber = leg + 1, Name = "A Main", Type = RaceType.Letter, MainLetter = "A", MainNumber = leg + 1, MultiMainCount = 2 };
                    context.Races.Add(secondLeg);
                    // Saving each leg before adding its entries assigns its LID; leg 1's entries
                    // are written by leg 2's save, and leg 2's by the save after the loop.
                    context.SaveChanges();
                    for (int seed = 0; seed < seeded.Count; seed++)
                    {
                        long finish = finishes[seededNames[seed]][leg];
                        context.RaceEntries.Add(new RaceEntry
                        {
                            RaceLID = secondLeg.LID, EventRegistrationLID = seeded[seed].EventRegistration.LID, OrderNumber = seed + 1, CarNumber = seed + 1, SeedPosition = seed + 1,
                            CompletedLaps = 13 - finish, CompletedTime = 300m + finish, FinalPositionOverall = finish, FinalPositionInClass = finish, Points = 4 - finish
                        });
                    }
                }
                context.SaveChanges();
            }

            // The point rule is built in memory and not saved, and the position-point lists passed
            // with it are empty.
            EventRoundTypePointRule pointRule = new EventRoundTypePointRule { EventLID = this._event.LID, RoundType = RoundType.Main, SortType = SortType.Descending };
            List<EventMultiMainSeedingViewModel> results = RaceHelper.CalculateMultiMainResultsForRace(pointRule, new List<EventRoundTypePositionPoint>(),
                LetterDoubleMainResultTieBreakerRule.BestFinish, LetterTripleMainResultTieBreakerRule.BestFinish, BracketLastMainResultTieBreakerRule.SingleRace, secondLeg.LID, false);
            // The count 2 matches MultiMainCount on both legs.
            List<EventMultiMainSeedingViewModel> sorted = RaceHelper.SortMultiMainResultsForRace(secondLeg.Type, results, pointRule, new List<EventRoundTypePositionPoint>(), 2,
                LetterDoubleMainResultTieBreakerRule.BestFinish, LetterTripleMainResultTieBreakerRule.BestFinish, BracketLastMainResultTieBreakerRule.SingleRace);

            // Points tie; the best finish in the second main decides: Ben 1, Cal 2, Ada 3.
            string[] firstNames = { "Ada", "Ben", "Cal" };
            // Ada 3 + 1, Ben 1 + 3 and Cal 2 + 2 each make 4, so the total points cannot order
            // them.
            Assert.All(sorted, x => Assert.Equal(4m, x.SortTotalPoints));
            Assert.Equal(new[] { "Ben", "Cal", "Ada" }, sorted.Select(x => firstNames[this._registrations.FindIndex(r => r.LID == x.EventRegistrationLID)]));
        }
    }
}
