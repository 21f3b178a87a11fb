/*
 * Decides whether a round's bracket-style main for one race class has produced a final result, so
 * callers can tell if the class is finished. Lookups of the round, event and class setting come
 * first, then the winners-bracket races with the highest bracket round number are treated as the
 * last main. The event's tie-breaker rule then sets the test: one heat, best of two, or rules that
 * use top-seed or double-heat winners. Race and entry data come from the global data manager, and
 * the FirstHeatSeeding rule also asks the seeding helper for the class's seeding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class BracketHelper
{

    public static bool IsRoundRaceClassBracketLastMainComplete(long roundLID, long raceClassLID)
    {
        // A missing round, event or class setting yields false, so an unresolvable class is never
        // reported as complete.
        var round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
        if (round == null)
        {
            return false;
        };
        
        var eventCore = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);
        if (eventCore == null)
        {
            return false;
        }

        var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(eventCore.LID, raceClassLID);
        if (eventRaceClassSetting == null)
        {
            return false;
        };

        // Classes whose main is not a bracket have no last main to wait on, so they count as
        // complete.
        if (eventRaceClassSetting.MainType != MainType.Bracket)
        {
            return true;
        };

        // Races keep the order the data manager returns them in; the index picks [0] and [1] below
        // rely on that order.
        var mainRacesInRoundForRaceClass = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID)
            .Where(x => x.RaceClassLID == raceClassLID)
            .ToList();

        if (!mainRacesInRoundForRaceClass.Any())
        {
            return false;
        }

        var lastWinnersBracketMainRacesInRoundForRaceClass = new List<Race>();

        // The highest winners-bracket round number marks the final winners round, which is treated
        // as the last main.
        var lastWinnersBracketRoundOrderNumber = mainRacesInRoundForRaceClass.Where(x => x.BracketRoundType == BracketRoundType.Winners).Max(x => x.BracketRoundOrderNumber);
        if (lastWinnersBracketRoundOrderNumber == null)
        {
            //// This should not happen because a bracket round MUST have at least one race.
            return false;
        }

        //// This can be 1 or 2 db races 
        lastWinnersBracketMainRacesInRoundForRaceClass = mainRacesInRoundForRaceClass.Where(x => x.BracketRoundType == BracketRoundType.Winners && x.BracketRoundOrderNumber == lastWinnersBracketRoundOrderNumber).ToList();
        if (lastWinnersBracketMainRacesInRoundForRaceClass.Count() == 0)
        {
            return false;
        };

        var eventBracketLastMainResultTieBreakerRule = eventCore.BracketLastMainResultTieBreakerRule;

        // Each rule defines when the last main is decided; a rule not listed here reaches the
        // final return and yields false.
        switch (eventBracketLastMainResultTieBreakerRule)
        {
            case BracketLastMainResultTieBreakerRule.OneHeat:
            
                // Under OneHeat only the first last-main race matters.
                if (lastWinnersBracketMainRacesInRoundForRaceClass[0].IsComplete)
                {
                    return true;
                }

                return false;

            case BracketLastMainResultTieBreakerRule.BestOfTwoHeats:

                // With two last-main races, the second one in list order decides completion.
                if (lastWinnersBracketMainRacesInRoundForRaceClass.Count() == 2)
                {
                    if (lastWinnersBracketMainRacesInRoundForRaceClass[1].IsComplete)
                    {
                        return true;
                    };
                    return false;
                }

                //// We only have one race.. but it is not complete
                if (lastWinnersBracketMainRacesInRoundForRaceClass[0].IsComplete == false)
                {
                    return false;
                }

                //// We only have one main race, we need to check if this race has a unique winner..

                var raceEntriesInLastWinnersBracketMainRace = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(
                        mainRacesInRoundForRaceClass.Select(x => x.LID).ToList()).ToList();
                       
                // The entries loaded above cover every class race in the round, so this narrows
                // them to the first last-main race.
                var raceEntriesWithFirstInLastWinnersBracketMainRace = raceEntriesInLastWinnersBracketMainRace
                                                                        .Where(x => x.RaceLID == lastWinnersBracketMainRacesInRoundForRaceClass[0].LID)
                                                                        .ToList();               

                // No entry finishing first means the result is not yet set, so the check returns
                // false.
                var winnerOfLastMainFirstRace = raceEntriesWithFirstInLastWinnersBracketMainRace                                                 
                                                .Where(x => x.FinalPositionOverall == 1).FirstOrDefault();

                if (winnerOfLastMainFirstRace == null)
                {
                    return false;
                }

                // These are the first-heat winner's entries across all class races in the round,
                // not just the last main.
                var raceEntriesForWinnerOfLastMainFirstRace = raceEntriesInLastWinnersBracketMainRace
                                                                .Where(x => x.EventRegistrationLID == winnerOfLastMainFirstRace.EventRegistrationLID)
                                                                .ToList();


                var mainUpperRoundFinalsRaces = mainRacesInRoundForRaceClass
                                                .Where(x => raceEntriesForWinnerOfLastMainFirstRace.Any(r => r.RaceLID == x.LID)).ToList();

                // If the winner also ran a losers-bracket race, the main is not decided: for
                // example, a winner whose entries sit in a winners race and a losers race yields
                // false, while one who ran only winners races yields true.
                if (mainUpperRoundFinalsRaces.Any(x => x.BracketRoundType == BracketRoundType.Losers))
                {
                    return false;
                }

                return true;

            case BracketLastMainResultTieBreakerRule.FirstHeatSeeding:                
                
                var raceEntriesInLastWinnersBracketMainRaceFirstHeat = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(
                         mainRacesInRoundForRaceClass.Select(x => x.LID).ToList()).ToList();

                // Seeding is built for this event and class only; rows with SortPosition 1 are
                // taken as the top seed.
                var resultSeedView = SeedingHelper.GenerateEventMainSeedingViewModels(
                    eventCore.LID,
                    ClassRaceCreationType.RacesPerClass,
                    ClassRaceCreationGroupingType.GroupByEventClassOrder,
                    new List<long>() {raceClassLID},
                    null, false, null, null, null, null, null, null,
                    null, null, null, null, null, null,
                    null, null, null, null,
                    true);

                var seedingWithSeedOne = resultSeedView.Where(x => x.SortPosition == 1).ToList();

                var raceEntriesWithSeedingOne = raceEntriesInLastWinnersBracketMainRaceFirstHeat.Where(x => x.RaceLID == lastWinnersBracketMainRacesInRoundForRaceClass[0].LID).ToList();

                // No first-place entry in the first last-main race means it has no result yet, so
                // false.
                var lastMainFirstRaceRaceEntryWinner = raceEntriesWithSeedingOne.Where(x => x.FinalPositionOverall == 1).FirstOrDefault();

                if (lastMainFirstRaceRaceEntryWinner == null)
                {
                    return false;
                }                

                // The top seed ends the main early only when they won the first last-main race and
                // have no finish other than first in any class race of the round, earlier bracket
                // rounds included.
                if (seedingWithSeedOne.Count > 0)
                {
                    if (seedingWithSeedOne.Select(x => x.EventRegistration.LID).Contains(lastMainFirstRaceRaceEntryWinner.EventRegistrationLID))
                    {
                        //// The first seed won and has no heat without a first place
                        if (raceEntriesInLastWinnersBracketMainRaceFirstHeat
                                .Where(x => x.EventRegistrationLID == lastMainFirstRaceRaceEntryWinner.EventRegistrationLID).ToList()
                                .Where(x => x.FinalPositionOverall != 1).Any() == false)
                        {
                            return true;
                        }
                    }
                }            
               
                // Without that shortcut, each registration that ran a last-main race is checked
                // for a second win.
                var seedEventRegistrationLIDsInLastMainRace = raceEntriesInLastWinnersBracketMainRaceFirstHeat
                    .Where(x => lastWinnersBracketMainRacesInRoundForRaceClass.Any(r => r.LID == x.RaceLID)).ToList()
                    .Select(x => x.EventRegistrationLID).Distinct().ToList();                

                foreach(var lastMainEventRegistrationLID in seedEventRegistrationLIDsInLastMainRace)
                {
                    // More than one first place in the last-main races means one racer won two
                    // heats: for example, registration 5 first in both heats gives a count of 2,
                    // so true.
                    if (raceEntriesInLastWinnersBracketMainRaceFirstHeat
                            .Where(x => x.EventRegistrationLID == lastMainEventRegistrationLID
                                && lastWinnersBracketMainRacesInRoundForRaceClass.Any(r => r.LID == x.RaceLID)).ToList()
                            .Where(x => x.FinalPositionOverall == 1).Count() > 1)
                    {
                        return true;
                    }
                }
                // No double winner yet: the break leads to the final false.
                break;

            case BracketLastMainResultTieBreakerRule.LastHeatSeeding:

                // LastHeatSeeding has no top-seed shortcut; it is decided only when one racer wins
                // two last-main heats.
                var managerRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(
                                       mainRacesInRoundForRaceClass.Select(x => x.LID).ToList()).ToList();

                var seedEventRegistrationLIDsInLastMainRace2 = managerRaceEntries
                    .Where(x => lastWinnersBracketMainRacesInRoundForRaceClass.Any(r => r.LID == x.RaceLID)).ToList()
                    .Select(x => x.EventRegistrationLID).Distinct().ToList();
                
                // Same double-win count as above, limited to entries in the last-main races.
                foreach (var lastMainEventRegistrationLID in seedEventRegistrationLIDsInLastMainRace2)
                {
                    if (managerRaceEntries
                            .Where(x => x.EventRegistrationLID == lastMainEventRegistrationLID
                                && lastWinnersBracketMainRacesInRoundForRaceClass.Any(r => r.LID == x.RaceLID)).ToList()
                            .Where(x => x.FinalPositionOverall == 1).Count() > 1)
                    {
                        return true;
                    }
                }
                break;
        };

        // Reached after a break or an unlisted rule, so the main is reported as not complete.
        return false;
    }    
}
