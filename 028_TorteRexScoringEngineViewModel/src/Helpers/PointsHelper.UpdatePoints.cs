/*
 * Recalculates and stores points for the race entries of an event at event, round or single-race
 * scope, and also works out points on editor and live view models without saving them. The public
 * entry points load the event, the point rule and position-point table for the round's type, and
 * the races, then pass them to private UpdateRound or UpdateRace. Those choose, by round type and
 * the event's main seeding type, between qualifying points per class, race points per race, or
 * clearing points. Each write opens its own scoring context and calls SaveChanges before disposing
 * it. Afterwards a leaderboard refresh is queued.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PointsHelper
{
    /// <summary>
    /// Recalculates every active round of an event in round order. Rules, position points and races
    /// are fetched once for the whole event and then filtered per round in memory, instead of being
    /// queried inside the loop. A null event, or an event with no active rounds, returns without
    /// touching points or queuing a leaderboard.
    /// </summary>
    public static void UpdateEvent(Event? trackEvent)
    {
        if (trackEvent is null)
        {
            return;
        }

        var eventRoundTypePointRules = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(trackEvent.LID);
        var eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(trackEvent.LID);
        var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(trackEvent.LID);

        if (rounds.Count == 0)
        {
            return;
        }

        var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(rounds.Select(x => x.LID).ToList());

        foreach (var round in rounds)
        {
            // FirstOrDefault leaves the rule null when the event has no rule for this round type.
            // The scoring routines then return on their null guards, while the clearing paths
            // still run because they do not take the rule.
            var eventRoundTypePointRule = eventRoundTypePointRules.Where(x => x.RoundType == round.Type).FirstOrDefault();
            // An empty list is not null, so it passes the null guards further down.
            var eventRoundTypePositionPointsForRoundType = eventRoundTypePositionPoints.Where(x => x.RoundType == round.Type).ToList();
            // Every round reaches the private UpdateRound, which queues the event's leaderboard,
            // so an event with three active rounds queues it three times.
            var racesForRound = races.Where(x => x.RoundLID == round.LID).ToList();

            // Update Rounds
            UpdateRound(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPointsForRoundType, round, racesForRound);            
        }
    }

    /// <summary>
    /// Recalculates one round. It loads the rule and position points for the event and the round's
    /// type, and the round's active races, then shares the private dispatcher with UpdateEvent.
    /// </summary>
    public static void UpdateRound(Event? trackEvent, Round? round)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        var eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(trackEvent.LID, round.Type);
        var eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(trackEvent.LID, round.Type);
        var races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(round.LID);

        UpdateRound(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, races);
    }

    /// <summary>
    /// Resolves the race by its LID, then its round, and defers to the round-and-race overload,
    /// which finds the event from the round.
    /// </summary>
    public static void UpdateRace(long raceLID)
    {
        var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
        UpdateRace(ScoringEngineGlobal.DataManager.GetRound(race.RoundLID), race);
    }

    /// <summary>
    /// Single-race entry point. The event is looked up through round.EventLID, so callers only need
    /// the round and the race.
    /// </summary>
    public static void UpdateRace(Round? round, Race? race)
    {
        if (round is null)
        {
            return;
        }

        if (race is null)
        {
            return;
        }

        var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);
        // Rule and position points are chosen by the round's type, so a race is scored with the
        // same table as the rest of its round.
        var eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(trackEvent.LID, round.Type);
        var eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(trackEvent.LID, round.Type);

        UpdateRace(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, race);
    }

    /// <summary>
    /// Scores qualifying points for edited entries without saving them. The round's stored entries
    /// are loaded, and each one whose RaceEntryLID matches an edited view model is swapped for the
    /// edited instance. The ranking then sees unsaved edits alongside the other stored entries of
    /// the class. Edited entries with no stored match stay out of that list. Points are written
    /// onto the view model objects themselves.
    /// </summary>
    public static void UpdateEditorRaceEntryViewModelPositionWithQualPointsInMemory(long roundLID, List<EditorRaceEntryViewModel> editorRaceEntryViewModels, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
    {
        var round = ScoringEngineGlobal.DataManager.GetRound(roundLID);

        // Class LIDs are taken from the edited entries without Distinct, so a class with two
        // edited entries is scored twice, each pass over the same merged list.
        var raceClassLIDs = editorRaceEntryViewModels.Select(x => x.RaceClassLID).ToList();

        var allRaceEntriesForRound = LoadEditorRaceEntryViewModelsForRound(roundLID);

        foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
        {
            var foundEditorRaceEntryViewModel = allRaceEntriesForRound.Where(x => x.RaceEntryLID == editorRaceEntryViewModel.RaceEntryLID).FirstOrDefault();

            if (foundEditorRaceEntryViewModel is not null)
            {
                // Remove then Add moves the edited instance to the end of the merged list.
                allRaceEntriesForRound.Remove(foundEditorRaceEntryViewModel);
                allRaceEntriesForRound.Add(editorRaceEntryViewModel);
            }
        }

        foreach (var raceClassLID in raceClassLIDs)
        {
            var editorRaceEntriesByRaceClassLID = allRaceEntriesForRound.Where(x => x.RaceClassLID == raceClassLID).ToList();

            // Qualifying points are only given once every race of the class in this round is
            // complete. Until then only the edited view models of that class get Points set to
            // null; the other stored entries in the merged list are left as they are.
            if (!AreAllRacesForRaceClassComplete(roundLID, raceClassLID))
            {
                ClearPointsInMemory(editorRaceEntryViewModels.Where(x => x.RaceClassLID == raceClassLID).ToList());
                continue;
            }

            // The rule's qualifying sort type picks the ranking helper; a sort type not listed
            // here leaves the class's points unchanged.
            switch (eventRoundTypePointRule.QualPointsSortingType)
            {
                case SortingType.ByResult:
                    using (ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        ApplyPositionPointsByResultInMemory(editorRaceEntriesByRaceClassLID, eventRoundTypePointRule, eventRoundTypePositionPoints);
                    }
                    break;
                case SortingType.BestTop2Consecutive:
                    using (ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        ApplyPositionPointsByTop2ConsecutiveInMemory(editorRaceEntriesByRaceClassLID, eventRoundTypePointRule, eventRoundTypePositionPoints);
                    }
                    break;
                case SortingType.BestTop3Consecutive:
                    using (ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        ApplyPositionPointsByTop3ConsecutiveInMemory(editorRaceEntriesByRaceClassLID, eventRoundTypePointRule, eventRoundTypePositionPoints);
                    }
                    break;
                case SortingType.BestTop5Average:
                    using (ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        ApplyPositionPointsByTop5AverageInMemory(editorRaceEntriesByRaceClassLID, eventRoundTypePointRule, eventRoundTypePositionPoints);
                    }
                    break;
                case SortingType.BestConsecutiveLap:
                    using (ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                    {
                        ApplyPositionPointsByFastestLapInMemory(editorRaceEntriesByRaceClassLID, eventRoundTypePointRule, eventRoundTypePositionPoints);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sets Points to null on each given view model; a null or empty list returns at once.
    /// </summary>
    public static void ClearPointsInMemory(List<EditorRaceEntryViewModel> editorRaceEntryViewModels)
    {
        if (editorRaceEntryViewModels is null)
        {
            return;
        }
        
        if (editorRaceEntryViewModels.Count == 0)
        {
            return;
        }

        foreach (var editorRaceEntryViewModel in editorRaceEntryViewModels)
        {
            editorRaceEntryViewModel.Points = null;
        }
    }

    /// <summary>
    /// Applies race points to one stored race entry, ranking it by final overall position for
    /// ByResult or by final position within its class for ByPosition. Both positions must be
    /// present even though only one is used. For example, FinalPositionOverall 5 and
    /// FinalPositionInClass 2 score as position 5 under ByResult and as 2 under ByPosition, while a
    /// missing in-class position skips the entry under either type. Other sorting types change
    /// nothing.
    /// </summary>
    public static void UpdateRaceEntryPositionWithRacePointsInMemory(RaceClassSortingType raceClassSortingType, RaceEntry? raceEntry, List<RaceAdjustment> raceAdjustments, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
    {
        if (raceEntry is null)
        {
            return;
        }

        if (raceEntry.FinalPositionOverall is null)
        {
            return;
        }

        if (raceEntry.FinalPositionInClass is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        switch (raceClassSortingType)
        {
            case RaceClassSortingType.ByResult:
                UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntry.FinalPositionOverall ?? long.MaxValue, raceAdjustments, false);
                break;
            case RaceClassSortingType.ByPosition:
                UpdateRaceEntryPositionWithPoints(raceEntry, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntry.FinalPositionInClass ?? long.MaxValue, raceAdjustments, false);
                break;
        }
    }

    /// <summary>
    /// Same choice of position as the race-entry version, applied to an editor view model with its
    /// adjustment view models. A missing position, rule or position-point list leaves the view
    /// model unchanged.
    /// </summary>
    public static void UpdateEditorRaceEntryViewModelPositionWithRacePointsInMemory(RaceClassSortingType raceClassSortingType, EditorRaceEntryViewModel? editorRaceEntryViewModel, List<RaceAdjustmentViewModel> raceAdjustmentViewModels, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
    {
        if (editorRaceEntryViewModel is null)
        {
            return;
        }

        if (editorRaceEntryViewModel.FinalPositionOverall is null)
        {
            return;
        }

        if (editorRaceEntryViewModel.FinalPositionInClass is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        switch (raceClassSortingType)
        {
            case RaceClassSortingType.ByResult:
                UpdateEditorRaceEntryViewModelPositionWithPoints(editorRaceEntryViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, editorRaceEntryViewModel.FinalPositionOverall ?? long.MaxValue, raceAdjustmentViewModels);
                break;
            case RaceClassSortingType.ByPosition:
                UpdateEditorRaceEntryViewModelPositionWithPoints(editorRaceEntryViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, editorRaceEntryViewModel.FinalPositionInClass ?? long.MaxValue, raceAdjustmentViewModels);
                break;
        }
    }

    /// <summary>
    /// Returns the race points for a live view model instead of storing them. Null comes back when
    /// the entry, either final position, the rule or the position-point list is missing, so callers
    /// can tell "no result" apart from a real score. A sorting type other than ByResult or
    /// ByPosition yields 0.
    /// </summary>
    public static decimal? CalculateRaceEntryLiveViewModelPositionWithRacePointsInMemory(RaceClassSortingType raceClassSortingType, RaceEntryLiveViewModel? raceEntryLiveViewModel, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
    {
        if (raceEntryLiveViewModel is null)
        {
            return null;
        }

        if (raceEntryLiveViewModel.FinalPositionOverall is null)
        {
            return null;
        }

        if (raceEntryLiveViewModel.FinalPositionInClass is null)
        {
            return null;
        }

        if (eventRoundTypePointRule == null)
        {
            return null;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return null;
        }

        switch (raceClassSortingType)
        {
            case RaceClassSortingType.ByResult:
                return CalculateRaceEntryLiveViewModelPoints(raceEntryLiveViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntryLiveViewModel.FinalPositionOverall ?? long.MaxValue);               
            case RaceClassSortingType.ByPosition:
                return CalculateRaceEntryLiveViewModelPoints(raceEntryLiveViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints, raceEntryLiveViewModel.FinalPositionInClass ?? long.MaxValue);
        }

        return 0;
    }

    /// <summary>
    /// Central round dispatcher. Practice, qualifying, eighth, quarter and semi rounds follow the
    /// event's main seeding type: Times10Laps gives qualifying points per class, PrelimRace gives
    /// race points per race, and any other seeding clears the round's points. Race rounds always
    /// get race points, and other round types are cleared. For example, a Semi round under
    /// PrelimRace is scored race by race, while the same round under another seeding type has its
    /// points cleared.
    /// </summary>
    private static void UpdateRound(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints,  Round? round, List<Race> races)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        // A null race list stops the update before the leaderboard is queued; the race-point path
        // below queries the round's races again itself.
        if (races is null)
        {
            return;
        }

        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.Eighth:
            case RoundType.Quarter:
            case RoundType.Semi:
                switch (trackEvent.MainSeedingType)
                {
                    case MainSeedingType.Times10Laps:
                        UpdateRoundQualifyingPoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round);
                        break;
                    case MainSeedingType.PrelimRace:                        
                        UpdateRoundRacePoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round);
                        break;
                    default:
                        ClearRoundPoints(trackEvent, round);
                        break;
                }
                break;
            case RoundType.Race:
                UpdateRoundRacePoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round);
                break;
            default:
                ClearRoundPoints(trackEvent, round);
                break;
        }

        // Queued after every branch, clearing included, so the leaderboard follows each
        // recalculation that gets past the guards.
        CloudHelper.QueueLeaderboard(trackEvent.LID);
    }

    /// <summary>
    /// Single-race counterpart of UpdateRound with the same routing. Under Times10Laps, a change to
    /// one race in a qualifying-type round rescores the whole round, because qualifying points are
    /// ranked over all entries of a class in the round. Clearing here only touches this race's
    /// entries.
    /// </summary>
    private static void UpdateRace(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Round? round, Race? race)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        if (race is null)
        {
            return;
        }

        switch (round.Type)
        {
            case RoundType.Practice:
            case RoundType.Qualifying:
            case RoundType.Eighth:
            case RoundType.Quarter:
            case RoundType.Semi:
                switch (trackEvent.MainSeedingType)
                {
                    case MainSeedingType.Times10Laps:
                        UpdateRoundQualifyingPoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round);
                        break;
                    case MainSeedingType.PrelimRace:
                        UpdateRaceRacePoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, race);
                        break;
                    default:
                        ClearRacePoints(trackEvent, round, race);                        
                        break;
                }
                break;
            case RoundType.Race:
                UpdateRaceRacePoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, race);
                break;
            default:
                ClearRacePoints(trackEvent, round, race);
                break;
        }

        CloudHelper.QueueLeaderboard(trackEvent.LID);
    }

    /// <summary>
    /// Rescores qualifying points class by class for one round. The guards repeat the dispatcher's
    /// conditions, so a direct call for a Race round, or for an event not seeded by Times10Laps,
    /// does nothing. Classes come from the round's event registrations with duplicates removed, so
    /// registrations in classes 4, 4 and 7 lead to two calls.
    /// </summary>
    private static void UpdateRoundQualifyingPoints(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Round? round)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        if (round.Type == RoundType.Race)
        {
            return;
        }

        if (trackEvent.MainSeedingType != MainSeedingType.Times10Laps)
        {
            return;
        }

        foreach (var raceClassLID in ScoringEngineGlobal.DataManager.GetEventRegistrationsByRoundLID(round.LID).Select(o => o.RaceClassLID).Distinct().ToList())
        {
            UpdateRoundRaceClassQualifyingPoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, raceClassLID);
        }
    }

    /// <summary>
    /// Scores one class in one round, and returns without saving when the class has no entries.
    /// While any race of the class in this round is incomplete, the class's stored points are
    /// cleared and saved, so partial results never keep qualifying points. Once all races are
    /// complete, the rule's qualifying sort type picks the ranking helper. That helper gets the
    /// entries, their adjustments and a fresh context, which is saved straight after; an unlisted
    /// sort type saves nothing.
    /// </summary>
    private static void UpdateRoundRaceClassQualifyingPoints(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Round? round, long raceClassLID)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        if (round.Type == RoundType.Race)
        {
            return;
        }

        if (trackEvent.MainSeedingType != MainSeedingType.Times10Laps)
        {
            return;
        }

        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDEventRegistrationRaceClassLID(round.LID, raceClassLID);

        if (raceEntries.Count == 0)
        {
            return;
        }

        // Adjustments for all of the class's entries are loaded in one query and handed to the
        // helper together.
        var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

        var areAllRacesForRaceClassComplete = AreAllRacesForRaceClassComplete(round.LID, raceClassLID);

        if (!areAllRacesForRaceClassComplete)
        {
            using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                ClearPoints(raceEntries, scoringEngineDbContext);
                scoringEngineDbContext.SaveChanges();
            }

            return;
        }

        var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(trackEvent.LID, raceClassLID);

        switch (eventRoundTypePointRule.QualPointsSortingType)
        {
            case SortingType.ByResult:
                using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ApplyPositionPointsByResult(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, scoringEngineDbContext);
                    scoringEngineDbContext.SaveChanges();
                }
                break;
            case SortingType.BestTop2Consecutive:
                using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ApplyPositionPointsByTop2Consecutive(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, scoringEngineDbContext);
                    scoringEngineDbContext.SaveChanges();
                }
                break;
            case SortingType.BestTop3Consecutive:
                using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ApplyPositionPointsByTop3Consecutive(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, scoringEngineDbContext);
                    scoringEngineDbContext.SaveChanges();
                }
                break;
            case SortingType.BestTop5Average:
                using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ApplyPositionPointsByTop5Average(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, scoringEngineDbContext);
                    scoringEngineDbContext.SaveChanges();
                }
                break;
            case SortingType.BestConsecutiveLap:
                using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    ApplyPositionPointsByFastestLap(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, scoringEngineDbContext);
                    scoringEngineDbContext.SaveChanges();
                }
                break;
        }
    }

    /// <summary>
    /// Rescores race points for each active race of the round, one race at a time. Each race gets
    /// its own context and save, so a failure part way through leaves the earlier races already
    /// saved.
    /// </summary>
    private static void UpdateRoundRacePoints(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Round? round)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        foreach (var race in ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundLID(round.LID))
        {
            UpdateRaceRacePoints(trackEvent, eventRoundTypePointRule, eventRoundTypePositionPoints, round, race);
        }
    }

    /// <summary>
    /// Scores one race from the finishing positions of its entries and their adjustments; the race
    /// itself goes to the helper as well. A race with no entries returns without opening a context.
    /// </summary>
    private static void UpdateRaceRacePoints(Event? trackEvent, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Round? round, Race? race)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (eventRoundTypePointRule == null)
        {
            return;
        }

        if (eventRoundTypePositionPoints == null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        if (race is null)
        {
            return;
        }

        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(race.LID);

        if (raceEntries.Count == 0)
        {
            return;
        }

        var raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());
       
        // The context is disposed at the end of the using block, so SaveChanges has to run inside
        // it, after the helper has made its changes.
        using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
        {
            ApplyPositionPointsByPosition(raceEntries, raceAdjustments, eventRoundTypePointRule, eventRoundTypePositionPoints, race, scoringEngineDbContext);
            scoringEngineDbContext.SaveChanges();
        }
    }

    /// <summary>
    /// Clears points for all entries of the round, loaded by round LID, and saves them in one
    /// context. Unlike the scoring paths, there is no early return for an empty entry list.
    /// </summary>
    private static void ClearRoundPoints(Event? trackEvent, Round? round)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLID(round.LID);

        using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
        {
            ClearPoints(raceEntries, scoringEngineDbContext);
            scoringEngineDbContext.SaveChanges();
        }
    }

    /// <summary>
    /// Clears points only for the entries of the given race, leaving the rest of the round
    /// untouched.
    /// </summary>
    private static void ClearRacePoints(Event? trackEvent, Round? round, Race? race)
    {
        if (trackEvent is null)
        {
            return;
        }

        if (round is null)
        {
            return;
        }

        if (race is null)
        {
            return;
        }

        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLID(race.LID);

        using (var scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
        {
            ClearPoints(raceEntries, scoringEngineDbContext);
            scoringEngineDbContext.SaveChanges();
        }
    }
}
