/*
 * Builds and checks the main-bracket race layout of one race class inside the seeding schedule.
 * GenerateSeedingRaceViewModelsRacesForRaceClassBracketMain lays out the winners-bracket races and
 * passes them to AddBracketSeedNumbers. For double elimination it then appends losers-bracket
 * races, and in the FPV edition it lets OrderFPVSeedingRaceViewModelForFPVBracket reorder the
 * list. The GARRITIX variant takes that list and rebuilds each race with the next positions that
 * GetBracketBumpUpInfoForBracketPath works out for it. The tie-breaker check reads the event's
 * stored rounds and races through ScoringEngineGlobal.DataManager to decide whether a last-main
 * rule fits the races already built.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class BracketHelper
{
    /// <summary>
    /// Decides whether the event may switch to the given last-main tie-breaker rule, judged against
    /// the races stored for its first active main-bracket round. It returns false as soon as one
    /// race class breaks the rule's limit, and true otherwise.
    /// </summary>
    public static bool CheckIfEventBracketLastMainResultTieBreakerRuleCanBeChangedToSelectedBracketLastMainResultTieBreakerRule(long eventLID, TorteRex.ScoringEngine.Model.Enums.BracketLastMainResultTieBreakerRule bracketLastMainResultTieBreakerRule)
    {
        var races = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);

        // With no active rounds, no stored bracket can conflict, so any rule is allowed.
        if (races.Count == 0)
        {
            return true;
        }

        // Only the first active BracketMainRound in the returned order is examined.
        var mainBracketRound = races.Where(x => x.IsActive && x.Type == TorteRex.ScoringEngine.Model.Enums.RoundType.BracketMainRound).FirstOrDefault();

        if (mainBracketRound == null)
        {
            return true;
        }

        switch (bracketLastMainResultTieBreakerRule)
        {
            case TorteRex.ScoringEngine.Model.Enums.BracketLastMainResultTieBreakerRule.Race:
                {
                    var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

                    var mainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(mainBracketRound.LID);

                    // Race classes are checked in the order the data manager returns them, and the
                    // first class that fails ends the whole check.
                    foreach (var eventRaceClassSetting in eventRaceClassSettings)
                    {
                        var mainRacesRaceClass = mainRaces.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();

                        if (mainRacesRaceClass == null)
                        {
                            continue;
                        }

                        // The maximum runs over all of the class's main races, losers-bracket ones
                        // included, and a null result skips the class.
                        long? highestRoundOrderNumberInWinnersBracket = mainRacesRaceClass.Max(x => x.BracketRoundOrderNumber);

                        if (highestRoundOrderNumberInWinnersBracket == null)
                        {
                            continue;
                        }

                        // Counts the winners-bracket races in that top round whose race order
                        // number is 1; a bracket with a single final gives a count of 1.
                        var handicapWinnersBracketLastRoundRacesCount = mainRacesRaceClass.Where(x => x.BracketRoundType == TorteRex.ScoringEngine.Model.Enums.BracketRoundType.WinnersBracket && x.BracketRoundOrderNumber == highestRoundOrderNumberInWinnersBracket && x.BracketRaceOrderNumber == 1).ToList().Count;
                        // Race allows one such race per class, so two of them in the same top
                        // round refuse the switch.
                        if (handicapWinnersBracketLastRoundRacesCount > 1)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            // DrawQualification and RandomPick need no look at the stored races.
            case TorteRex.ScoringEngine.Model.Enums.BracketLastMainResultTieBreakerRule.DrawQualification:
                return true;
            case TorteRex.ScoringEngine.Model.Enums.BracketLastMainResultTieBreakerRule.RandomPick:
                return true;
            // This is the same scan as Race, but with a limit of two.
            case TorteRex.ScoringEngine.Model.Enums.BracketLastMainResultTieBreakerRule.Manual:
                {
                    var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

                    var mainRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(mainBracketRound.LID);

                    foreach (var eventRaceClassSetting in eventRaceClassSettings)
                    {
                        var mainRacesRaceClass = mainRaces.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();

                        if (mainRacesRaceClass == null)
                        {
                            continue;
                        }

                        long? highestRoundOrderNumberInWinnersBracket = mainRacesRaceClass.Max(x => x.BracketRoundOrderNumber);

                        if (highestRoundOrderNumberInWinnersBracket == null)
                        {
                            continue;
                        }

                        var handicapWinnersBracketLastRoundRacesCount = mainRacesRaceClass.Where(x => x.BracketRoundType == TorteRex.ScoringEngine.Model.Enums.BracketRoundType.WinnersBracket && x.BracketRoundOrderNumber == highestRoundOrderNumberInWinnersBracket && x.BracketRaceOrderNumber == 1).ToList().Count;
                        // Two races with race order number 1 in the top winners round still pass
                        // here; a third one refuses the switch.
                        if (handicapWinnersBracketLastRoundRacesCount > 2)
                        {
                            return false;
                        }
                    }

                    return true;
                }
        }

        // This is reached only for a rule value that has no case above.
        return false;
    }

    /// <summary>
    /// Lays out every main-bracket race of one race class as seeding view models: winners rounds
    /// first, then losers rounds for double elimination. Each race gets the running counter as its
    /// race-class order number and the setting's number of drivers per race. A null view model or a
    /// null setting gives an empty list.
    /// </summary>
    public static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesForRaceClassBracketMain(ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID, EventRaceClassSetting eventRaceClassSetting, int eventRegistrationsCount)
    {
        var r = new List<SeedingRaceViewModel>();

        if (scheduleSeedingViewModel == null)
        {
            return r;
        }

        if (eventRaceClassSetting == null)
        {
            return r;
        }

        // Winners-bracket rounds are log2 of the initial race count plus one, rounded up to the
        // next whole number. With 8 initial races that gives 3 + 1 = 4 rounds (8, 4, 2, 1
        // races).
        long numberOfWinnersBracketRounds = (long)Math.Ceiling(Math.Log2(eventRaceClassSetting.BracketNumberOfInitialRaces)) + 1;
        // Double elimination adds one more winners round after the single final, so 8 initial
        // races give 5 rounds, the fifth holding one race.
        if (eventRaceClassSetting.BracketType == TorteRex.ScoringEngine.Model.Enums.BracketType.DoubleElimination)
        {
            numberOfWinnersBracketRounds = numberOfWinnersBracketRounds + 1;
        }

        // The losers bracket has twice the rounded-up log2 in rounds, so 8 initial races give 3 ×
        // 2 = 6 rounds.
        long numberOfLosersBracketRounds = (long)Math.Ceiling(Math.Log2(eventRaceClassSetting.BracketNumberOfInitialRaces)) * 2;

        // One counter numbers all races of the class from 1, winners first and losers after, and
        // it never restarts per round.
        long id = 1;

        for (long winnersBracketRoundOrderNumber = 1; winnersBracketRoundOrderNumber <= numberOfWinnersBracketRounds; winnersBracketRoundOrderNumber++)
        {
            // Each winners round halves the previous count and rounds up, so 6 initial races give
            // 6, 3, 2 and 1 races over ceil(log2 6) + 1 = 4 rounds.
            long winnersBracketRaceCount = (long)Math.Ceiling(eventRaceClassSetting.BracketNumberOfInitialRaces / Math.Pow(2, winnersBracketRoundOrderNumber - 1));

            if (winnersBracketRaceCount < 1)
            {
                winnersBracketRaceCount = 1;
            }

            for (long winnersBracketRaceOrderNumber = 1; winnersBracketRaceOrderNumber <= winnersBracketRaceCount; winnersBracketRaceOrderNumber++)
            {
                r.Add(new SeedingRaceViewModel(
                    scheduleSeedingViewModel,
                    null,
                    null,
                    null,
                    raceClassLID,
                    RaceType.Elimination,
                    null,
                    null,
                    null,
                    TorteRex.ScoringEngine.Model.Enums.BracketRoundType.WinnersBracket,
                    winnersBracketRoundOrderNumber,
                    winnersBracketRaceOrderNumber,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    id,
                    eventRaceClassSetting.BracketNumberOfDriversPerRace)
                    );

                id++;
            }
        }

        // Seed numbers are added while the list holds only winners-bracket races, so the
        // losers-bracket races appended below get none from this call.
        AddBracketSeedNumbers(r, eventRaceClassSetting);

        if (eventRaceClassSetting.BracketType == TorteRex.ScoringEngine.Model.Enums.BracketType.DoubleElimination)
        {
            for (long losersBracketRoundOrderNumber = 1; losersBracketRoundOrderNumber <= numberOfLosersBracketRounds; losersBracketRoundOrderNumber++)
            {
                // Each pair of losers rounds shares one halving step: rounds 1 and 2 give 1,
                // rounds 3 and 4 give 2, and rounds 5 and 6 give 3.
                long losersBracketRoundDrawFocusOrderNumber = (long)Math.Ceiling((double)losersBracketRoundOrderNumber / 2);

                // With 8 initial races the losers rounds hold 4, 4, 2, 2, 1 and 1 races.
                long losersBracketRaceCount = (long)Math.Ceiling(eventRaceClassSetting.BracketNumberOfInitialRaces / Math.Pow(2, losersBracketRoundDrawFocusOrderNumber));

                for (long losersBracketRaceOrderNumber = 1; losersBracketRaceOrderNumber <= losersBracketRaceCount; losersBracketRaceOrderNumber++)
                {
                    r.Add(new SeedingRaceViewModel(
                        scheduleSeedingViewModel,
                        null,
                        null,
                        null,
                        raceClassLID,
                        RaceType.Elimination,
                        null,
                        null,
                        null,
                        TorteRex.ScoringEngine.Model.Enums.BracketRoundType.LosersBracket,
                        losersBracketRoundOrderNumber,
                        losersBracketRaceOrderNumber,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        id,
                        eventRaceClassSetting.BracketNumberOfDriversPerRace)
                        );
                    id++;
                }
            }
        }

        // Order main bracket of order of subsequent races for FPV===================================================================================================
        if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.FPV)
        {
            // The FPV edition replaces the list with the reordered one that comes back; other
            // editions keep the order of generation.
            r = OrderFPVSeedingRaceViewModelForFPVBracket(r, eventRaceClassSetting);
        }

        return r;
    }

    /// <summary>
    /// GARRITIX brackets carry each race's next winners and losers positions on the race itself
    /// (GetBracketBumpUpInfoForCurrentRaceForGARRITIX reads them back). The races are the same as
    /// the normal bracket main's; each is given the positions the bracket path works out for it. Bracket races
    /// are eliminations without name, colour or main letter, as the normal bracket main makes them.
    /// </summary>
    public static List<SeedingRaceViewModel> GenerateSeedingRaceViewModelsRacesForRaceClassBracketMainForGARRITIX(ScheduleSeedingViewModel scheduleSeedingViewModel, long raceClassLID, EventRaceClassSetting eventRaceClassSetting, int eventRegistrationsCount)
    {
        var r = new List<SeedingRaceViewModel>();

        // The main layout, including the FPV reordering, is built first, so the result keeps its
        // order and seed numbers. A null view model or setting yields an empty list, and the loop
        // never runs.
        foreach (SeedingRaceViewModel seedingRaceViewModel in GenerateSeedingRaceViewModelsRacesForRaceClassBracketMain(scheduleSeedingViewModel, raceClassLID, eventRaceClassSetting, eventRegistrationsCount))
        {
            // The path rule names the two sides Winners and Losers; the races are made as
            // WinnersBracket and LosersBracket, so the stored positions are named as the races are.
            BracketRoundType pathRoundType = seedingRaceViewModel.BracketRoundType == BracketRoundType.LosersBracket ? BracketRoundType.Losers : BracketRoundType.Winners;
            // The tuple's first three items give the winners-side next round type, round order and
            // race order, and the last three give the losers-side ones.
            var next = GetBracketBumpUpInfoForBracketPath(eventRaceClassSetting.BracketType, eventRaceClassSetting.BracketNumberOfInitialRaces, pathRoundType, seedingRaceViewModel.BracketRoundOrderNumber, seedingRaceViewModel.BracketRaceOrderNumber);

            // A round or race order number of 0 means the entry does not move on that side.
            bool hasWinnersNext = next.Item1 != null && next.Item2 > 0 && next.Item3 > 0;
            // A side is stored only when its round type and both order numbers are set and
            // positive; otherwise its three fields stay null.
            bool hasLosersNext = next.Item4 != null && next.Item5 > 0 && next.Item6 > 0;

            // The winners-side target becomes LosersBracket when the path sends winners into the
            // losers side, and WinnersBracket otherwise. The losers-side target is always
            // LosersBracket. Seeds, order number and driver count are copied unchanged.
            r.Add(new SeedingRaceViewModel(
                scheduleSeedingViewModel,
                null,
                null,
                null,
                raceClassLID,
                RaceType.Elimination,
                null,
                null,
                null,
                seedingRaceViewModel.BracketRoundType,
                seedingRaceViewModel.BracketRoundOrderNumber,
                seedingRaceViewModel.BracketRaceOrderNumber,
                hasWinnersNext ? (next.Item1 == BracketRoundType.Losers ? BracketRoundType.LosersBracket : BracketRoundType.WinnersBracket) : null,
                hasWinnersNext ? next.Item2 : null,
                hasWinnersNext ? next.Item3 : null,
                hasLosersNext ? BracketRoundType.LosersBracket : null,
                hasLosersNext ? next.Item5 : null,
                hasLosersNext ? next.Item6 : null,
                seedingRaceViewModel.SeedNumbers,
                seedingRaceViewModel.RaceClassOrderNumber,
                seedingRaceViewModel.DriversInRace));
        }

        return r;
    }
}
