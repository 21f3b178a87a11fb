/*
 * Tests how the scoring engine's display and seeding helpers turn stored data into screen text and
 * order. DriverNameOrderTests and HeatSeedingTests share the "ScoringEngineGlobal" collection, so
 * they do not run alongside other tests in it that change the static ScoringEngineGlobal settings.
 * Each heat seeding test builds its rows in order: class, event and registrations, then one round,
 * race and entries per qualifying round. It saves the race before adding its entries so that
 * race.LID is set. SeedingHelper.GenerateEventSeedingViewModels then reads these rows back, and
 * the assertions check the seeded order and each entry's Results text.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using Xunit;
using RoundType = TorteRex.ScoringEngine.Model.Enums.RoundType;

namespace TorteRex.Tests.ScoringEngineRules
{
    /// <summary>
    /// A driver's name as the screens and reports write it, under each name order the settings
    /// store (values 1-9; a new database holds NicknameOtherwiseFirstLast).
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class DriverNameOrderTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// One row for each of the nine stored orders. The nickname-otherwise orders give only
        /// "Ace", because the driver has a nickname.
        /// </summary>
        [Theory]
        [InlineData(NameDisplayOrder.NicknameOtherwiseFirstLast, "Ace")]
        [InlineData(NameDisplayOrder.NicknameOtherwiseLastFirst, "Ace")]
        [InlineData(NameDisplayOrder.FirstLast, "Ada Lane")]
        [InlineData(NameDisplayOrder.LastFirst, "Lane, Ada")]
        [InlineData(NameDisplayOrder.NicknameFirstLast, "Ace Ada Lane")]
        [InlineData(NameDisplayOrder.NicknameLastFirst, "Ace Lane, Ada")]
        [InlineData(NameDisplayOrder.FirstLastNickname, "Ada Lane Ace")]
        [InlineData(NameDisplayOrder.LastFirstNickname, "Lane, Ada Ace")]
        [InlineData(NameDisplayOrder.TeamNameOtherwiseNicknameOtherwiseFirstLast, "Blue Team")]
        public void TheDriversNameShowsUnderEachStoredNameOrder(NameDisplayOrder nameDisplayOrder, string expected)
        {
            // One driver carries every name part (first "Ada", last "Lane", nickname "Ace", team
            // "Blue Team"), so each order can only differ by how it combines them.
            Driver driver = this.DataManager.CreateDriver(null, null, "Ada", "Lane", "Ace", "Ada Lane", "Blue Team");
            // The name order is a static global, so the value left here carries into later tests
            // in the same collection.
            ScoringEngineGlobal.NameDisplayOrder = nameDisplayOrder;

            Assert.Equal(expected, DisplayHelper.DriverNameDisplay(driver));
            // Setting the global is expected to be stored as well: the general setting read back
            // from the database must hold the same order.
            Assert.Equal(nameDisplayOrder, this.DataManager.GetGeneralSetting().NameDisplayOrder);
        }
    }

    /// <summary>A lap time as the screens and reports write it, rounded up at the shown places.</summary>
    public sealed class TimeDisplayTests
    {
        [Fact]
        public void AnExactTimeIsShownAsItIs()
        {
            // 16.01 has only two decimal places, so showing it at three adds a zero and no
            // rounding up takes place.
            Assert.Equal("16.010", DisplayHelper.ToSecondsString(16.01m));
        }
    }

    /// <summary>
    /// A heat round seeded as the schedule screen previews it (prior results, one combined
    /// field), by the heat seeding types it offers.
    /// </summary>
    [Collection("ScoringEngineGlobal")]
    public sealed class HeatSeedingTests : ScoringEngineDatabaseFixture
    {
        /// <summary>
        /// The index in this array matches the index in the registrations list, which maps a seeded
        /// entry back to a readable name.
        /// </summary>
        private static readonly string[] FirstNames = { "Ada", "Ben", "Cal" };

        /// <summary>
        /// Traced from the rounds below. By fastest lap: Ada 25.9 in round 2, Cal 26.0 in round 2,
        /// Ben 27.0 in round 1. By laps and time: Cal 12 laps in 310 s, then Ada 11 in 298 s, which
        /// beats Ben's 11 in 305 s. By registration date: Ben on the 1st, Cal the 2nd, Ada the 3rd.
        /// A null expectedResults means the results are dates.
        /// </summary>
        [Theory]
        [InlineData(HeatSeedingType.SeedByFastestLap, new[] { "Ada", "Cal", "Ben" }, new[] { "25.900 (2)", "26.000 (2)", "27.000 (1)" })]
        [InlineData(HeatSeedingType.SeedByFastestLapsTime, new[] { "Cal", "Ada", "Ben" }, new[] { "12/5:10.000 (2)", "11/4:58.000 (2)", "11/5:05.000 (1)" })]
        [InlineData(HeatSeedingType.LocalRegistrationDate, new[] { "Ben", "Cal", "Ada" }, null)]
        public void HeatRoundIsSeededSortedAndShowsWhatItSeedsBy(HeatSeedingType heatSeedingType, string[] expectedOrder, string[] expectedResults)
        {
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            // Registrations come back in FirstNames order, which the rows in rounds and
            // registeredDays rely on.
            var (trackEvent, registrations) = this.CreateEventWithDrivers(raceClass, FirstNames);

            // Two qualifying rounds: (laps, seconds, fastest lap) for Ada, Ben, Cal; registered Ada on the 3rd, Ben the 1st, Cal the 2nd.
            (long, decimal, decimal)[][] rounds =
            {
                new[] { (10L, 300m, 28.0m), (11L, 305m, 27.0m), (11L, 299m, 26.5m) },
                new[] { (11L, 298m, 25.9m), (10L, 290m, 27.2m), (12L, 310m, 26.0m) },
            };
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                for (int r = 0; r < rounds.Length; r++)
                {
                    // The round and its order are both r + 1, so the "(1)" and "(2)" in the result
                    // text name these rounds.
                    Round round = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Qualifying, r + 1, r + 1, true);
                    Race race = new Race { IsActive = true, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                    context.Races.Add(race);
                    // The race is saved before its entries so that its generated LID exists for
                    // RaceLID.
                    context.SaveChanges();
                    for (int i = 0; i < registrations.Count; i++)
                    {
                        context.RaceEntries.Add(new RaceEntry
                        {
                            RaceLID = race.LID, EventRegistrationLID = registrations[i].LID, OrderNumber = i + 1, CarNumber = i + 1,
                            CompletedLaps = rounds[r][i].Item1, CompletedTime = rounds[r][i].Item2, FastestLap = rounds[r][i].Item3, FinalPositionOverall = i + 1, FinalPositionInClass = i + 1
                        });
                    }
                }
                // The days are deliberately not in name order, so seeding by registration date
                // gives a different order from either lap measure.
                int[] registeredDays = { 3, 1, 2 };
                for (int i = 0; i < registrations.Count; i++)
                {
                    // The registration is reloaded in this context before its date is set, so the
                    // change is tracked and saved by the SaveChanges below.
                    EventRegistration registration = context.EventRegistrations.Single(x => x.LID == registrations[i].LID);
                    registration.LocalRegisteredDateTime = new DateTime(2026, 4, registeredDays[i], 9, 0, 0);
                }
                context.SaveChanges();
            }

            // Arguments as this test sets them: one class, all classes combined into a single race
            // mixed together, seeding from the Qualifying rounds with 2 and 2 as the counts this
            // preview uses.
            List<EventSeedingViewModel> seeded = SeedingHelper.GenerateEventSeedingViewModels(trackEvent.LID, null, ClassRaceCreationType.SingleRaceWithCombinedClasses,
                ClassRaceCreationGroupingType.MixingTogether, new List<long> { raceClass.LID }, heatSeedingType, false, RoundType.Qualifying, 2, 2, null, null, false, null, null, null, null);

            // Each seeded entry is mapped back to its first name through its registration LID, so
            // the order is checked by name.
            Assert.Equal(expectedOrder, seeded.Select(x => FirstNames[registrations.FindIndex(r => r.LID == x.EventRegistration.LID)]));
            // Each entry's result text is the measure it was seeded by, with the round it comes from.
            expectedResults ??= seeded.Select(x => x.EventRegistration.LocalRegisteredDateTime!.Value.ToString(ScoringEngineGlobal.DateTimeFormatString)).ToArray();
            // For date seeding the expected text is built with the same format string the engine
            // uses, so only the value and order are tested.
            Assert.Equal(expectedResults, seeded.Select(x => x.Results));
        }

        [Fact]
        public void ARoundWithoutALapTimeDoesNotHideTheFastestLapOfAnother()
        {
            // Two drivers are enough: the check is whether a null lap in one round is skipped
            // instead of counted as a best.
            RaceClass raceClass = this.CreateRaceClass("2WD Buggy");
            var (trackEvent, registrations) = this.CreateEventWithDrivers(raceClass, "Ada", "Ben");

            // Fastest laps per round for Ada and Ben; Ada has no lap time in the second round.
            decimal?[][] fastestLaps = { new decimal?[] { 26.0m, 27.0m }, new decimal?[] { null, 27.5m } };
            using (ScoringEngineDbContext context = this.DataManager.CreateScoringEngineDBContext())
            {
                for (int r = 0; r < fastestLaps.Length; r++)
                {
                    Round round = this.DataManager.CreateRound(true, trackEvent.LID, RoundType.Qualifying, r + 1, r + 1, true);
                    Race race = new Race { IsActive = true, RoundLID = round.LID, RaceClassLID = raceClass.LID, OrderNumber = 1, Name = "Heat 1" };
                    context.Races.Add(race);
                    context.SaveChanges();
                    for (int i = 0; i < registrations.Count; i++)
                    {
                        // Laps and time are the same for every entry, so only FastestLap can
                        // decide the order.
                        context.RaceEntries.Add(new RaceEntry { RaceLID = race.LID, EventRegistrationLID = registrations[i].LID, OrderNumber = i + 1, CarNumber = i + 1, CompletedLaps = 10, CompletedTime = 300m, FastestLap = fastestLaps[r][i], FinalPositionOverall = i + 1, FinalPositionInClass = i + 1 });
                    }
                }
                context.SaveChanges();
            }

            List<EventSeedingViewModel> seeded = SeedingHelper.GenerateEventSeedingViewModels(trackEvent.LID, null, ClassRaceCreationType.SingleRaceWithCombinedClasses,
                ClassRaceCreationGroupingType.MixingTogether, new List<long> { raceClass.LID }, HeatSeedingType.SeedByFastestLap, false, RoundType.Qualifying, 2, 2, null, null, false, null, null, null, null);

            // Ada's 26.0 from round 1 still beats Ben's best of 27.0, even though her round 2 lap
            // is null.
            Assert.Equal(new[] { registrations[0].LID, registrations[1].LID }, seeded.Select(x => x.EventRegistration.LID));
            // The round marker "(1)" shows the best lap was taken from the round that has a time,
            // not from the round with the null.
            Assert.Equal("26.000 (1)", seeded[0].Results);
        }
    }
}
