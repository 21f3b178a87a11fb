using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;


namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class EventHelper
{

    // 4.3.1 - New for this feature - MOVED
    public static List<QualifyingResult> ConvertEventMainSeedingRoundResultViewModelsToQualifyingResults(List<EventMainSeedingRoundResultViewModel>? eventMainSeedingRoundResultViewModels)
    {
        List<QualifyingResult> qualifyingResults = new List<QualifyingResult>();

        // Null and empty input both give a new empty list, never null, so callers can iterate the
        // result directly.
        if (eventMainSeedingRoundResultViewModels == null)
        {
            return qualifyingResults;
        }

        if (eventMainSeedingRoundResultViewModels.Count == 0)
        {
            return qualifyingResults;
        }

        foreach (EventMainSeedingRoundResultViewModel eventMainSeedingRoundResultViewModel in eventMainSeedingRoundResultViewModels)
        {
            if (eventMainSeedingRoundResultViewModel.Round != null)
            {
                // Only preliminary round results become qualifying results. Results with a null
                // Round, or from any other round type, are dropped without notice.
                if (eventMainSeedingRoundResultViewModel.Round.Type == RoundType.PreliminaryRoundType)
                {
                    // Round and Points are copied as they are. The output order follows the input
                    // order.
                    QualifyingResult qualifyingResult = new QualifyingResult()
                    {
                        Round = eventMainSeedingRoundResultViewModel.Round,
                        Points = eventMainSeedingRoundResultViewModel.Points
                    };
                    qualifyingResults.Add(qualifyingResult);
                }
            }
        }
        return qualifyingResults;
    }

    // 4.2.3 - New
    public static List<(long eventRegistration, long? seedPosition)> GenerateSeedPositionsForMainRound(long eventLID)
    {
        // Build the stock return of EventRegistrations and seed positions that will be added to at the end
        List<(long eventRegistration, long? seedPosition)> seedEntryToSeedPositions = new List<(long eventRegistration, long? seedPosition)>();

        // Get a list of race classes in the event settings
        List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
        // NOTE: This is used to determine the MainRaceStyle for each RaceClass - 2026-01-31-2
        if (eventRaceClassSettings.Count == 0)
        {
            return seedEntryToSeedPositions;
        }

        // Seeds are read from the active Main round only. Without one, the result is empty, not
        // defaulted.
        Round? roundMain = ScoringEngineGlobal.DataManager.GetRoundActiveMain(eventLID);
        // NOTE: Get the Round of Main type that is Active (thus also not Deleted) - 2026-01-31-2
        if (roundMain == null)
        {
            return seedEntryToSeedPositions;
        }

        // Get a list of Races in Main
        List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundMain.LID);
        // Each lookup that comes back empty returns an empty list, so callers get either no
        // entries or one entry per registration, never a partial set.
        if (races.Count == 0)
        {
            return seedEntryToSeedPositions;
        }

        // Get a list of RaceEntries that tie Races to EventRegistrations
        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLID(roundMain.LID);
        // NOTE: This is used to determine the SeedPosition for each EventRegistration - 2026-01-31-2
        if (raceEntries.Count == 0)
        {
            return seedEntryToSeedPositions;
        }

        // Get a list of EventRegistration for this event
        List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(eventLID);
        if (eventRegistrations.Count == 0)
        {
            return seedEntryToSeedPositions;
        }

        // Loop through all of the EventRegistrations and get the race class
        foreach (EventRegistration eventRegistration in eventRegistrations)
        {
            // Build the default
            // NOTE: Set it to the global max just to make sure it builds at the end - 2026-01-31 - 2
            (long eventRegistration, long? seedPosition) seedEntryToSeedPosition = (eventRegistration.LID, long.MaxValue);
            
            // Find the EventRaceClassSetting for the current race class
            EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
            // Without a class setting there is no main type, so the registration keeps the default
            // seed.
            if(eventRaceClassSetting == null)
            {
                // NOTE: This means the event does not have the RaceClassSetting this EventRegistration is associated to - 2026-01-31 - 2
                seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                continue;
            }

            // Get race entries in Main for this EventRegistration
            // NOTE: Only if the EventRegistration is used in Main - 2026-01-31 - 2
            List<RaceEntry> raceEntriesForEventRegistration = raceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();
    
            // Get Main Races that these EventRegistrations are in for Main
            // NOTE: Only if the EventRegistration is used in Main - 2026-01-31 - 2
            List<Race> racesMainForEventRegistration = races.Where(x => raceEntriesForEventRegistration.Select(y => y.RaceLID).Contains(x.LID)).ToList();
            
            // Only Bracket derives a seed from Main. AllRaces is placed by
            // MainPositionAllGenerator, and every other main type, including unknown values, keeps
            // the default.
            switch(eventRaceClassSetting.MainType)
            {
                // All Races metric
                case MainType.AllRacesMetric:
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;

                case MainType.AllRaces:
                    // 2026-02-08-1 - Do nothing ... this is handled by the MainPositionAllGenerator!!
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;

                case MainType.AllNWays:    
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;

                case MainType.Bracket:
                    // Get the first winner bracket race
                    List<Race> racesInFirstWinnerBracket = racesMainForEventRegistration.Where(x => x.Type == RaceType.BracketRaceType &&
                                                                                                    x.RaceClassLID == eventRegistration.RaceClassLID &&
                                                                                                    x.BracketRoundType == BracketRoundType.WinnerBracketType &&
                                                                                                    x.BracketRoundOrderNumber == 1).ToList();
                    // No matching race means this registration is not in round one of the winner
                    // bracket for its own class.
                    if(racesInFirstWinnerBracket.Count == 0)
                    {
                        // NOTE: This race is not on the bracket - 2026-01-31 - 2
                        seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                        continue;
                    }

                    // NOTE: Get the first race by order number in case there is more than one - 2026-01-31 - 2
                    Race raceInFirstWinnerBracket = racesInFirstWinnerBracket.OrderBy(x => x.OrderNumber).First();
     
                    // Get the race entry for this race
                    RaceEntry? raceEntry = raceEntriesForEventRegistration.Where(x => x.RaceLID == raceInFirstWinnerBracket.LID).FirstOrDefault();
                    // The race came from this registration's own entries, so a null here only
                    // happens if the lookups disagree. The registration then keeps the default
                    // seed.
                    if(raceEntry == null)
                    {
                        // NOTE: This race is not in the RaceEntries - 2026-01-31 - 2
                        seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                        continue;
                    }

                    // A first winner-bracket entry with no stored seed position keeps
                    // long.MaxValue, so it stays in the output at the same value as entrants that
                    // never reached the bracket.
                    seedEntryToSeedPosition.seedPosition = raceEntry.SeedPosition ?? long.MaxValue;
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;
                case MainType.TimeTrial:
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;
                default:
                    seedEntryToSeedPositions.Add(seedEntryToSeedPosition);
                    continue;
            }
        }
        
        // The output order follows the registration order returned by
        // GetEventRegistrationsForEvent, not the seed order. Callers must sort the results
        // themselves.
        return seedEntryToSeedPositions;
    }

    // 4.3.1 - Added this private method from the above method CreateEventTimeTableItems
    // to address a bug and simplify development of other features
    private static bool CheckRoundInsertForDuplicatesContinueOn(long eventTimeTableLID, RoundType roundType, long roundTypeOrderNumber)
    {
        // Get items that match for this round of this event ...
        List<EventTimeTableDetailedItem> existingEventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDRoundType(eventTimeTableLID, roundType);
        // NOTE: If there are not items for this round in the time table ... nothing to warn about - 2023-07-12
        if (existingEventTimeTableDetailedItems.Count > 0)
        {
            // This stays null when items exist for the round type but none match the order number.
            // In that case no question is asked.
            EventTimeTableDetailedItem? foundExistingEventTimeTableDetailedItem = null;
            // NOTE: Main player types are not matching by Round Type Order Number
            // in this case the round type order number is based on RaceTimingRule and not the Main type - 2023-06-30
            if (roundType == RoundType.MainType)
            {
                // Main rounds match on round type alone. Their round type order number follows
                // RaceTimingRule rather than the Main type, so comparing it would miss existing
                // Main items.
                foundExistingEventTimeTableDetailedItem = existingEventTimeTableDetailedItems.Where(x => x.RoundType == roundType).FirstOrDefault();
            }
            else
            {
                // Other round types need the same round type and round type order number, so an
                // earlier round of the same type does not trigger the warning.
                foundExistingEventTimeTableDetailedItem = existingEventTimeTableDetailedItems.Where(x => x.RoundType == roundType &&
                                                                                                          x.RoundTypeOrderNumber == roundTypeOrderNumber).FirstOrDefault();
            }
            // NOTE: If there are already items given this round type and round type order number
            // --- warn the user
            if (foundExistingEventTimeTableDetailedItem != null)
            {
                // NOTE: Warn the user that they are already in the time table ... ask if they would like to continue? - 2023-07-12
                if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Add Round Items", $"Items marked for round {DisplayHelper.RoundLetterTypeOrderNumberDisplay(roundType, roundTypeOrderNumber)} have already been added to a time table on {DisplayHelper.DateDisplay(foundExistingEventTimeTableDetailedItem.StartDateTime)}.  Only races for this round not already in the time table will be added.  Are you sure you would like to continue?"))
                {
                    // If the operator declines, false is returned, and the caller should treat
                    // that as a signal to add nothing.
                    return false;
                }
            }
        }
        // True means either no conflict was found or the operator agreed to continue, in which
        // case only races not already in the time table are to be added.
        return true;
    }
}
