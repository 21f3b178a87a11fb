/*
 * Builds, ranks and filters the per-driver estimated-position view models for qualifying-style
 * rounds and for finals. Generation methods load event, round, race, entry, registration, driver,
 * profile and country data through ScoringEngineGlobal.DataManager and create one
 * EventEstimatedPositionViewModel per registration or driver. The attach methods then link live
 * race entries to those rows by event registration LID. The sort methods make every row refresh
 * its cached sort values, order the rows by the chosen rule, and walk them assigning dense
 * positions where tied rows share a number. Qualifying ranks restart per race class and reorder
 * the observable collection in place; finals ranks form one list.
 */
using System.Collections.ObjectModel;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

/// <summary>
/// Stateless static helper: all input comes from parameters and from ScoringEngineGlobal, so
/// results depend on what the global data manager, the selected race and the replay flag hold at
/// the moment of each call.
/// </summary>
public static class EstimatedPositionHelper
{
    #region Qualifying

    /// <summary>
    /// Builds the unsorted qualifying rows for one event and round type; no row has a position yet,
    /// and callers rank them with SortEventEstimatedPositionViewModelsForQualifyingByRaceClass. An
    /// empty collection comes back when the event is missing, the round type is Final, the round
    /// filter cannot be resolved, the seeding type is not handled, or the event has no
    /// registrations. The optional class filter narrows rows but never causes an early return by
    /// itself.
    /// </summary>
    public static ObservableCollection<EventEstimatedPositionViewModel> GenerateEventEQPViewModels(long eventLID,
        RoundType roundType, SortingType? sortingType, EstimatedPostionRoundFilterType estimatedPostionRoundFilterType,
        long? roundOrderNumberFilter, long? roundLIDFilter, long? raceClassLIDFilter = null)
    {
        var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
        if (trackEvent is null)
        {
            // A missing event ends the call before any other data is read.
            return [];
        }

        // The point rule is read once and handed, as returned, to every row built below; this
        // method never reads it itself.
        var eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(trackEvent.LID, roundType);

        // Final rounds get no rows from this builder; the finals section of this class builds its
        // rows from a single race instead.
        if (roundType is RoundType.Final)
        {
            return [];
        }

        // All active rounds of the requested type for the event. The filters below narrow
        // roundsFiltered, while rounds keeps the full list for order-number and LID lookups.
        var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, roundType);

        // roundsFiltered starts as every round, which is exactly what the All filter keeps, so
        // that case needs no code.
        var roundsFiltered = rounds;
        // Local copy of the event's seeding type. The switch below may replace it, but only to
        // decide how rounds are selected; each row later receives the event's own value, not this
        // local.
        var mainSeedingType = trackEvent.MainSeedingType;

        // For any non-main round an explicit sorting type overrides the event's seeding type.
        // Example: a practice round sorted by FastestLap takes the ByPracticeFastestLap path, so
        // the First and Last filters apply even when the event seeds its mains by practice
        // results. Sorting types without a case leave the event value in place.
        if (roundType is not RoundType.Main && sortingType is not null)
        {
            switch (sortingType.Value)
            {
                case SortingType.BestResult:
                case SortingType.ReverseBestResult:
                case SortingType.BestResultPoints:
                    mainSeedingType = MainSeedingType.ByQualifyingResults;
                    break;
                case SortingType.Top2Consecutive:
                    mainSeedingType = MainSeedingType.ByPracticeTop2Consecutive;
                    break;
                case SortingType.Top3Consecutive:
                    mainSeedingType = MainSeedingType.ByPracticeTop3Consecutive;
                    break;
                case SortingType.FastestLap:
                    mainSeedingType = MainSeedingType.ByPracticeFastestLap;
                    break;
                case SortingType.IntervalSecondFastestWithPenalty:
                    mainSeedingType = MainSeedingType.ByIntervalResults;
                    break;
                case SortingType.Top5Average:
                    mainSeedingType = MainSeedingType.ByPracticeTop5Average;
                    break;
            }
        }

        // Chooses how rounds are selected. Six seeding types accept a range of rounds through
        // estimatedPostionRoundFilterType; the two single-round types take only the round named by
        // roundLIDFilter; any other value returns an empty collection.
        switch (mainSeedingType)
        {
            case MainSeedingType.ByQualifyingResults:
            case MainSeedingType.ByPracticeTop3Consecutive:
            case MainSeedingType.ByPracticeFastestLap:
            case MainSeedingType.ByPracticeTop5Average:
            case MainSeedingType.ByPracticeTop2Consecutive:
            case MainSeedingType.ByIntervalResults:
                switch (estimatedPostionRoundFilterType)
                {
                    case EstimatedPostionRoundFilterType.All:
                        break;
                    // First keeps the earliest rounds up to a limit given either as an order
                    // number or as a round LID. The order number wins when both are set, and
                    // having neither returns empty.
                    case EstimatedPostionRoundFilterType.First:
                        if (roundOrderNumberFilter is not null)
                        {
                            // Example: rounds numbered 1 to 5 with a filter of 3 keep rounds 1, 2
                            // and 3. A filter of 0 keeps none, which later leaves races and
                            // entries empty instead of returning early, so rows are still built
                            // with no results.
                            roundsFiltered = rounds.Where(x => x.TypeOrderNumber <= roundOrderNumberFilter.GetValueOrDefault()).ToList();
                        }
                        else if (roundLIDFilter is not null)
                        {
                            // The limit becomes the order number of the named round, so that round
                            // and every earlier one are kept. An LID that is not among the active
                            // rounds of this type returns empty.
                            var upToRound = rounds.Where(x => x.LID == roundLIDFilter.GetValueOrDefault()).FirstOrDefault();
                            if (upToRound is null)
                            {
                                return [];
                            }
                            roundsFiltered = rounds.Where(x => x.TypeOrderNumber <= upToRound.TypeOrderNumber).ToList();
                        }
                        else
                        {
                            return [];
                        }
                        break;
                    // Last keeps the most recent rounds, counted from the highest order number
                    // downward.
                    case EstimatedPostionRoundFilterType.Last:
                        if (roundOrderNumberFilter is not null)
                        {
                            // Example: rounds 1 to 5 with a filter of 2 keep rounds 5 and 4. The
                            // long filter is cast to int; a filter larger than the round count
                            // keeps every round, and zero keeps none.
                            roundsFiltered = rounds.OrderByDescending(x => x.TypeOrderNumber).Take((int)roundOrderNumberFilter.Value).ToList();
                        }
                        else if (roundLIDFilter is not null)
                        {
                            // The nullable filter is compared directly here; it is known to be
                            // non-null in this branch, so the match is the same as the
                            // GetValueOrDefault form used under First.
                            var upToRound = rounds.Where(x => x.LID == roundLIDFilter).FirstOrDefault();
                            if (upToRound is null)
                            {
                                return [];
                            }
                            // The count is the number of rounds from the selected round onward.
                            // Example: with rounds numbered 1 to 5 and round 2 selected, rounds 5,
                            // 4, 3 and 2 are kept, so the selected round is included.
                            var amountOfRoundsToAdd = rounds.Count(x => x.TypeOrderNumber >= upToRound.TypeOrderNumber);
                            // Taking from the descending order keeps the newest rounds, so the
                            // result list is ordered newest first, unlike the First branch which
                            // keeps the original order.
                            roundsFiltered = rounds.OrderByDescending(x => x.TypeOrderNumber).Take(amountOfRoundsToAdd).ToList();
                        }
                        else
                        {
                            return [];
                        }
                        break;
                }
                break;
            // These seeding types rank from one round only, so roundLIDFilter is required and both
            // the order-number filter and the First/Last mode are ignored. A null or unknown LID
            // returns empty.
            case MainSeedingType.ByPracticeResults:
            case MainSeedingType.ByReversedQualifyingResults:
                var singleRound = rounds.Where(x => x.LID == roundLIDFilter).FirstOrDefault();
                if (singleRound is null)
                {
                    return [];
                }

                // Selecting again by LID yields a one-item list rather than the single round
                // object, matching the List type used by the rest of the method.
                roundsFiltered = rounds.Where(x => x.LID == singleRound.LID).ToList();
                break;
            default:
                return [];
        }

        // Class settings supply the practice and seeding sorting types each row needs; a
        // registration whose class has no setting gets no row later.
        var eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClass(eventLID);

        // An event with no registrations returns before drivers, profiles, races or entries are
        // loaded.
        if (eventRegistrations.Count == 0)
        {
            return [];
        }

        // The class filter runs after the emptiness check, so a class with no registrations falls
        // through and produces an empty collection rather than an early return.
        if (raceClassLIDFilter is not null)
        {
            eventRegistrations = eventRegistrations.Where(x => x.RaceClassLID == raceClassLIDFilter.Value).ToList();
        }

        // Drivers, profiles and countries are loaded in bulk once and matched in memory below,
        // instead of one data lookup per registration.
        var eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
        var driverLIDs = drivers.Select(x => x.LID).ToList();
        var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
        var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
        // Both lists start empty so rows are still built, just without race data, when filtering
        // left no rounds or the rounds have no races.
        var races = new List<Race>();
        var raceEntries = new List<RaceEntry>();

        // Races are loaded only for the kept rounds, and entries only for those races, so every
        // row sees the same filtered race data.
        if (roundsFiltered.Count > 0)
        {
            var roundsFilteredLIDs = roundsFiltered.Select(x => x.LID).ToList();
            races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(roundsFilteredLIDs);

            if (races.Count > 0)
            {
                var raceLIDs = races.Select(x => x.LID).ToList();
                raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);
            }
        }

        // Prevents getting all laps in memory when the program has just started and the user is DeviceCenter started for replay.
        if (ScoringEngineGlobal.RaceViewModel?.IsReplaying ?? false)
        {
            // Only entries of the currently selected race go to
            // RaceHelper.ClearRaceEntryOfRaceResultsInMemory; entries of other races keep what was
            // loaded. The null-forgiving operator assumes a race is selected whenever replay is
            // active.
            foreach (var raceEntry in raceEntries.Where(x => x.RaceLID == ScoringEngineGlobal.SelectedRace!.LID).ToList())
            {
                RaceHelper.ClearRaceEntryOfRaceResultsInMemory(raceEntry);
            }
        }

        var eventEQPViewModels = new List<EventEstimatedPositionViewModel>();

        // One row per registration, in the order the data manager returned them, so a driver
        // registered in two classes gets two rows.
        foreach (var eventRegistration in eventRegistrations)
        {
            // First throws InvalidOperationException when no driver matches, so every
            // registration's driver must be among those loaded for the registration LIDs.
            var driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
            // Country stays null when there is no profile, no country ID on the profile, or no
            // loaded country with that ID.
            Country? country = null;
            var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
            if (driverProfile is not null && driverProfile.CountryID is not null)
            {
                country = countries.Where(x => x.ID == driverProfile.CountryID.Value).FirstOrDefault();
            }

            // Registrations whose race class has no setting for this event are skipped, so the
            // result can hold fewer rows than registrations.
            var eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
            if (eventRaceClassSetting is not null)
            {
                // Each row receives the full filtered round, race and entry lists and works out
                // its own results from them; the round type and both class sorting types tell it
                // which qualifying measures to compute.
                var eventEQPViewModel = new EventEstimatedPositionViewModel(eventRegistration, driver, driverProfile, country, roundsFiltered, races, raceEntries, eventRoundTypePointRule,
                    roundType, eventRaceClassSetting.PracticeSortingType, eventRaceClassSetting.SeedingSortingType, trackEvent.MainSeedingType);
                eventEQPViewModels.Add(eventEQPViewModel);
            }
        }

        // Wrapping in a new ObservableCollection lets the caller bind it and later reorder the
        // same instance with the qualifying sort.
        return new ObservableCollection<EventEstimatedPositionViewModel>(eventEQPViewModels);
    }

    /// <summary>
    /// Links each live race entry to the qualifying row with the same event registration LID, so
    /// rows can reflect a race in progress. Live entries without a matching row are ignored.
    /// </summary>
    public static void AttachLiveRaceEntriesToEQPViewModels(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels,
        ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels)
    {
        // Null and empty row collections both return without touching the live entries.
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        // Iterating a copied array means changes made to the live collection during the loop
        // cannot break the enumeration.
        foreach (var raceEntryLiveViewModel in raceEntryLiveViewModels.ToArray())
        {
            // FirstOrDefault takes the first row if several share a registration LID; the
            // null-conditional call skips live entries with no row.
            var eventEQPViewModel =
                eventEQPViewModels.Where(x => x.EventRegistration.LID == raceEntryLiveViewModel.EventRegistration.LID).FirstOrDefault();
            eventEQPViewModel?.AttachRaceEntryLiveViewModel(raceEntryLiveViewModel);
        }
    }

    /// <summary>
    /// Ranks qualifying rows inside each race class and writes each row's position. The same
    /// collection instance is reordered with Move calls and returned, so bindings keep pointing at
    /// it. The ranking measure comes from practiceSortingType for Practice, seedingSortingType for
    /// Seeding and mainSeedingType for Main and Final rounds; isStartingPosition is forwarded to
    /// every SetPosition call.
    /// </summary>
    public static ObservableCollection<EventEstimatedPositionViewModel> SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(
        ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels, MainSeedingType mainSeedingType, RoundType roundType,
        SortingType practiceSortingType, SortingType seedingSortingType, bool isStartingPosition = false)
    {
        // A null collection comes back as null and an empty one as itself, with nothing refreshed.
        if (eventEQPViewModels is null)
        {
            return eventEQPViewModels!;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return eventEQPViewModels;
        }

        // Every row recomputes its cached sort values first; the orderings and position passes
        // below read only those values, so skipping this would rank on stale results.
        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            eventEQPViewModel.RefreshQualifyingResult(roundType, practiceSortingType, seedingSortingType, mainSeedingType);
        }

        // Combinations without a case, such as ReverseBestResult or BestResultPoints in Practice
        // or Seeding, or any other round type, still refresh the rows but leave their order and
        // positions unchanged.
        switch (roundType)
        {
            case RoundType.Practice:
                switch (practiceSortingType)
                {
                    case SortingType.BestResult:
                        // Race class leads so each class forms one contiguous block, which the
                        // position pass depends on. Within a class, non-disqualified rows come
                        // first because false sorts before true, then more laps, then less time.
                        // Example: 12 laps in 300.0 s beats 12 laps in 305.2 s, and both beat 11
                        // laps.
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestResultIsDisqualified)
                                .ThenByDescending(x => x.SortBestResultCompletedLaps)
                                .ThenBy(x => x.SortBestResultCompletedTime).ToList(), eventEQPViewModels);
                        // Positions are assigned in the sorted order, comparing the same three
                        // values the ordering used, and restart at 1 for each class.
                        SetPositionNumbersSortedByResult(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top2Consecutive:
                        // Consecutive-lap, average and fastest-lap values sort ascending, so after
                        // the disqualification flag the lowest time ranks first.
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop2ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop2Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop2Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top3Consecutive:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop3ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop3Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop3Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top5Average:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop5AverageIsDisqualified)
                                .ThenBy(x => x.SortBestTop5Average).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop5Average(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.FastestLap:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestFastestLapIsDisqualified)
                                .ThenBy(x => x.SortBestFastestLap).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByFastestLap(eventEQPViewModels, isStartingPosition);
                        break;
                }

                break;
            case RoundType.Seeding:
                // Seeding rounds use the same five orderings and position passes as practice,
                // chosen here by the class's seeding sorting type.
                switch (seedingSortingType)
                {
                    case SortingType.BestResult:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestResultIsDisqualified)
                                .ThenByDescending(x => x.SortBestResultCompletedLaps)
                                .ThenBy(x => x.SortBestResultCompletedTime).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByResult(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top2Consecutive:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop2ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop2Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop2Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top3Consecutive:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop3ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop3Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop3Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.Top5Average:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestTop5AverageIsDisqualified)
                                .ThenBy(x => x.SortBestTop5Average).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop5Average(eventEQPViewModels, isStartingPosition);
                        break;
                    case SortingType.FastestLap:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID).ThenBy(x => x.SortBestFastestLapIsDisqualified)
                                .ThenBy(x => x.SortBestFastestLap).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByFastestLap(eventEQPViewModels, isStartingPosition);
                        break;
                }

                break;
            case RoundType.Main:
            case RoundType.Final:
                // Main and Final rounds are ranked by the seeding type passed in; the three
                // result-based types share the best-result ordering of laps and time.
                switch (mainSeedingType)
                {
                    case MainSeedingType.ByQualifyingResults:
                    case MainSeedingType.ByPracticeResults:
                    case MainSeedingType.ByReversedQualifyingResults:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestResultIsDisqualified)
                                .ThenByDescending(x => x.SortBestResultCompletedLaps)
                                .ThenBy(x => x.SortBestResultCompletedTime).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByResult(eventEQPViewModels, isStartingPosition);
                        break;
                    case MainSeedingType.ByPracticeTop2Consecutive:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestTop2ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop2Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop2Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case MainSeedingType.ByPracticeTop3Consecutive:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestTop3ConsecutiveIsDisqualified)
                                .ThenBy(x => x.SortBestTop3Consecutive).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop3Consecutive(eventEQPViewModels, isStartingPosition);
                        break;
                    case MainSeedingType.ByPracticeTop5Average:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestTop5AverageIsDisqualified)
                                .ThenBy(x => x.SortBestTop5Average).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByTop5Average(eventEQPViewModels, isStartingPosition);
                        break;
                    case MainSeedingType.ByPracticeFastestLap:
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestFastestLapIsDisqualified)
                                .ThenBy(x => x.SortBestFastestLap).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedByFastestLap(eventEQPViewModels, isStartingPosition);
                        break;
                    case MainSeedingType.ByIntervalResults:
                        // Interval results rank on the second-fastest-lap values, the only branch
                        // that reads them.
                        eventEQPViewModels = SortEventEstimatedPositionViewModelsInPlace(
                            eventEQPViewModels.OrderBy(x => x.EventRegistration.RaceClassLID)
                                .ThenBy(x => x.SortBestSecondFastestLapIsDisqualified)
                                .ThenBy(x => x.SortBestSecondFastestLap).ToList(), eventEQPViewModels);
                        SetPositionNumbersSortedBySecondFastestLap(eventEQPViewModels, isStartingPosition);
                        break;
                }

                break;
        }

        return eventEQPViewModels!;
    }

    /// <summary>
    /// Assigns dense positions to rows already ordered by race class, disqualification, laps and
    /// time. Rows equal on all three values share a position and the next distinct row gets one
    /// more, so (12 laps, 300 s), (12, 300), (12, 301) become 1, 1, 2. The class grouping is
    /// required: a class split into two blocks would restart at 1 in the second block.
    /// </summary>
    private static void SetPositionNumbersSortedByResult(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        // The trackers hold the values of the row that last opened a position; all null means
        // nothing is tracked yet.
        var position = 1;
        bool? sortBestResultIsDisqualified = null;
        long? sortBestResultCompletedLaps = null;
        decimal? sortBestResultCompletedTime = null;

        // Starting from the first row's class keeps the first row from counting as a class change.
        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            // On a class change the trackers are loaded from the current row before the
            // comparison, so that row matches itself and takes position 1 through the tie branch.
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                position = 1;
                sortBestResultIsDisqualified = eventEQPViewModel.SortBestResultIsDisqualified;
                sortBestResultCompletedLaps = eventEQPViewModel.SortBestResultCompletedLaps;
                sortBestResultCompletedTime = eventEQPViewModel.SortBestResultCompletedTime;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            // Runs for the first row, and also whenever the trackers are all null, which happens
            // after a row with null in every tracked value; such a following row then keeps the
            // current position.
            if (sortBestResultIsDisqualified is null && sortBestResultCompletedLaps is null && sortBestResultCompletedTime is null)
            {
                sortBestResultIsDisqualified = eventEQPViewModel.SortBestResultIsDisqualified;
                sortBestResultCompletedLaps = eventEQPViewModel.SortBestResultCompletedLaps;
                sortBestResultCompletedTime = eventEQPViewModel.SortBestResultCompletedTime;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestResultIsDisqualified == eventEQPViewModel.SortBestResultIsDisqualified
                     && sortBestResultCompletedLaps == eventEQPViewModel.SortBestResultCompletedLaps
                     && sortBestResultCompletedTime == eventEQPViewModel.SortBestResultCompletedTime)
            {
                // Nullable equality treats two nulls as equal, so rows lacking the same values tie
                // with each other.
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                // Position grows by exactly one, so ties leave no gaps: two rows sharing 1 are
                // followed by 2, not 3.
                position++;
                sortBestResultIsDisqualified = eventEQPViewModel.SortBestResultIsDisqualified;
                sortBestResultCompletedLaps = eventEQPViewModel.SortBestResultCompletedLaps;
                sortBestResultCompletedTime = eventEQPViewModel.SortBestResultCompletedTime;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Same dense per-class numbering as the result pass, comparing the disqualification flag and
    /// the best two-consecutive value. Example within one class: 20.10, 20.10 and 20.35 become 1, 1
    /// and 2.
    /// </summary>
    private static void SetPositionNumbersSortedByTop2Consecutive(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        var position = 1;
        bool? sortBestTop2ConsecutiveIsDisqualified = null;
        decimal? sortBestTop2Consecutive = null;

        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                // A new class restarts at 1 with trackers preloaded from this row, so it ties with
                // itself below.
                position = 1;
                sortBestTop2ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop2ConsecutiveIsDisqualified;
                sortBestTop2Consecutive = eventEQPViewModel.SortBestTop2Consecutive;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            if (sortBestTop2ConsecutiveIsDisqualified is null && sortBestTop2Consecutive is null)
            {
                sortBestTop2ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop2ConsecutiveIsDisqualified;
                sortBestTop2Consecutive = eventEQPViewModel.SortBestTop2Consecutive;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestTop2ConsecutiveIsDisqualified == eventEQPViewModel.SortBestTop2ConsecutiveIsDisqualified
                     && sortBestTop2Consecutive == eventEQPViewModel.SortBestTop2Consecutive
                    )
            {
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                // A different value opens the next position without skipping numbers.
                position++;
                sortBestTop2ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop2ConsecutiveIsDisqualified;
                sortBestTop2Consecutive = eventEQPViewModel.SortBestTop2Consecutive;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Same dense per-class numbering, comparing the disqualification flag and the best
    /// three-consecutive value. Example: 30.5, 30.9 and 30.9 become 1, 2 and 2.
    /// </summary>
    private static void SetPositionNumbersSortedByTop3Consecutive(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        var position = 1;
        bool? sortBestTop3ConsecutiveIsDisqualified = null;
        decimal? sortBestTop3Consecutive = null;

        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                // A new class restarts at 1, as in the other qualifying passes.
                position = 1;
                sortBestTop3ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop3ConsecutiveIsDisqualified;
                sortBestTop3Consecutive = eventEQPViewModel.SortBestTop3Consecutive;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            if (sortBestTop3ConsecutiveIsDisqualified is null && sortBestTop3Consecutive is null)
            {
                sortBestTop3ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop3ConsecutiveIsDisqualified;
                sortBestTop3Consecutive = eventEQPViewModel.SortBestTop3Consecutive;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestTop3ConsecutiveIsDisqualified == eventEQPViewModel.SortBestTop3ConsecutiveIsDisqualified
                     && sortBestTop3Consecutive == eventEQPViewModel.SortBestTop3Consecutive
                    )
            {
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                position++;
                sortBestTop3ConsecutiveIsDisqualified = eventEQPViewModel.SortBestTop3ConsecutiveIsDisqualified;
                sortBestTop3Consecutive = eventEQPViewModel.SortBestTop3Consecutive;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Same dense per-class numbering, comparing the disqualification flag and the best five-lap
    /// average. Example: 10.20, 10.25, 10.25, 10.40 become 1, 2, 2, 3.
    /// </summary>
    private static void SetPositionNumbersSortedByTop5Average(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        var position = 1;
        bool? sortBestTop5AverageIsDisqualified = null;
        decimal? sortBestTop5Average = null;

        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                // A new class restarts at 1, as in the other qualifying passes.
                position = 1;
                sortBestTop5AverageIsDisqualified = eventEQPViewModel.SortBestTop5AverageIsDisqualified;
                sortBestTop5Average = eventEQPViewModel.SortBestTop5Average;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            if (sortBestTop5AverageIsDisqualified is null && sortBestTop5Average is null)
            {
                sortBestTop5AverageIsDisqualified = eventEQPViewModel.SortBestTop5AverageIsDisqualified;
                sortBestTop5Average = eventEQPViewModel.SortBestTop5Average;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestTop5AverageIsDisqualified == eventEQPViewModel.SortBestTop5AverageIsDisqualified
                     && sortBestTop5Average == eventEQPViewModel.SortBestTop5Average
                    )
            {
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                position++;
                sortBestTop5AverageIsDisqualified = eventEQPViewModel.SortBestTop5AverageIsDisqualified;
                sortBestTop5Average = eventEQPViewModel.SortBestTop5Average;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Same dense per-class numbering, comparing the disqualification flag and the best single
    /// fastest lap. Example: 9.81 and 9.81 share 1, and 9.90 gets 2.
    /// </summary>
    private static void SetPositionNumbersSortedByFastestLap(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        var position = 1;
        bool? sortBestFastestLapIsDisqualified = null;
        decimal? sortBestFastestLap = null;

        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                // A new class restarts at 1, as in the other qualifying passes.
                position = 1;
                sortBestFastestLapIsDisqualified = eventEQPViewModel.SortBestFastestLapIsDisqualified;
                sortBestFastestLap = eventEQPViewModel.SortBestFastestLap;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            if (sortBestFastestLapIsDisqualified is null && sortBestFastestLap is null)
            {
                sortBestFastestLapIsDisqualified = eventEQPViewModel.SortBestFastestLapIsDisqualified;
                sortBestFastestLap = eventEQPViewModel.SortBestFastestLap;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestFastestLapIsDisqualified == eventEQPViewModel.SortBestFastestLapIsDisqualified
                     && sortBestFastestLap == eventEQPViewModel.SortBestFastestLap
                    )
            {
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                position++;
                sortBestFastestLapIsDisqualified = eventEQPViewModel.SortBestFastestLapIsDisqualified;
                sortBestFastestLap = eventEQPViewModel.SortBestFastestLap;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Same dense per-class numbering for interval results, comparing the disqualification flag and
    /// the best second-fastest lap.
    /// </summary>
    private static void SetPositionNumbersSortedBySecondFastestLap(ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels,
        bool isStartingPosition)
    {
        if (eventEQPViewModels is null)
        {
            return;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return;
        }

        var position = 1;
        bool? sortBestSecondFastestLapIsDisqualified = null;
        decimal? sortBestSecondFastestLap = null;

        var currentRaceClass = eventEQPViewModels[0].EventRegistration.RaceClassLID;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            if (currentRaceClass != eventEQPViewModel.EventRegistration.RaceClassLID)
            {
                // A new class restarts at 1, as in the other qualifying passes.
                position = 1;
                sortBestSecondFastestLapIsDisqualified = eventEQPViewModel.SortBestSecondFastestLapIsDisqualified;
                sortBestSecondFastestLap = eventEQPViewModel.SortBestSecondFastestLap;
                currentRaceClass = eventEQPViewModel.EventRegistration.RaceClassLID;
            }

            if (sortBestSecondFastestLapIsDisqualified is null && sortBestSecondFastestLap is null)
            {
                sortBestSecondFastestLapIsDisqualified = eventEQPViewModel.SortBestSecondFastestLapIsDisqualified;
                sortBestSecondFastestLap = eventEQPViewModel.SortBestSecondFastestLap;

                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else if (sortBestSecondFastestLapIsDisqualified == eventEQPViewModel.SortBestSecondFastestLapIsDisqualified
                     && sortBestSecondFastestLap == eventEQPViewModel.SortBestSecondFastestLap
                    )
            {
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
            else
            {
                position++;
                sortBestSecondFastestLapIsDisqualified = eventEQPViewModel.SortBestSecondFastestLapIsDisqualified;
                sortBestSecondFastestLap = eventEQPViewModel.SortBestSecondFastestLap;
                eventEQPViewModel.SetPosition(position, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Shows every live row of one race class and fills up to topNSlots with that class's other
    /// rows. Remaining slots go to rows in collection order, which after a qualifying sort is rank
    /// order. Rows of other classes all end up hidden; the same instance is returned.
    /// </summary>
    public static ObservableCollection<EventEstimatedPositionViewModel> SetVisibleTopNEventEQPViewModelsForRaceClassLID(
        ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModels, long raceClassLID, int topNSlots)
    {
        if (eventEQPViewModels is null)
        {
            return eventEQPViewModels!;
        }

        if (eventEQPViewModels.Count == 0)
        {
            return eventEQPViewModels;
        }

        // Every row is hidden first, so visibility from an earlier call or another class never
        // carries over.
        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            eventEQPViewModel.IsVisible = false;
        }

        var amountOfVisible = 0;

        foreach (var eventEQPViewModel in eventEQPViewModels)
        {
            // Live rows of the class are always shown, even when there are more of them than
            // topNSlots.
            if (eventEQPViewModel.IsRaceEntryLiveViewModel && eventEQPViewModel.EventRegistration.RaceClassLID == raceClassLID)
            {
                eventEQPViewModel.IsVisible = true;
                amountOfVisible++;
            }
        }

        // Example: 10 slots with 3 live rows leave 7 to fill; 12 live rows give -2, so no further
        // rows are shown.
        var amountToMakeVisible = topNSlots - amountOfVisible;

        if (amountToMakeVisible > 0)
        {
            foreach (var eventEQPViewModel in eventEQPViewModels)
            {
                // Rows already shown as live fail the IsVisible check and are not counted twice;
                // the loop stops once the slots are used up or the rows run out.
                if (!eventEQPViewModel.IsVisible && eventEQPViewModel.EventRegistration.RaceClassLID == raceClassLID)
                {
                    eventEQPViewModel.IsVisible = true;
                    amountToMakeVisible--;
                    if (amountToMakeVisible == 0)
                    {
                        break;
                    }
                }
            }
        }

        return eventEQPViewModels;
    }

    /// <summary>
    /// Makes the observable collection match the sorted list by moving items rather than replacing
    /// the collection, so observers get Move notifications and the same instance is returned. Both
    /// arguments must hold the same items; callers build the sorted list from the collection
    /// itself.
    /// </summary>
    private static ObservableCollection<EventEstimatedPositionViewModel> SortEventEstimatedPositionViewModelsInPlace(
        List<EventEstimatedPositionViewModel> sortedEventEQPViewModel, ObservableCollection<EventEstimatedPositionViewModel> eventEQPViewModel)
    {
        // After step i the first i+1 slots match the sorted list, and the next item to move always
        // sits at index i or later. Example: [C, A, B] sorted to [A, B, C]: A moves from 1 to 0
        // giving [A, C, B], then B moves from 2 to 1 giving [A, B, C], and C is already in place.
        for (var i = 0; i < sortedEventEQPViewModel.Count(); i++)
        {
            eventEQPViewModel.Move(eventEQPViewModel.IndexOf(sortedEventEQPViewModel[i]), i);
        }

        return eventEQPViewModel;
    }

    #endregion

    #region Finals

    /// <summary>
    /// Builds finals rows for the races a given race belongs with. It resolves the race, its round
    /// and its event, picks the round type whose point rule applies, and hands off by event type. A
    /// missing record, point rule or position-point list, or an unhandled event type, gives an
    /// empty list.
    /// </summary>
    public static List<EventEstimatedPositionViewModel> GenerateEventEFPViewModels(long raceLID)
    {
        var race = ScoringEngineGlobal.DataManager.GetRace(raceLID);
        if (race is null)
        {
            return new List<EventEstimatedPositionViewModel>();
        }

        var round = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
        if (round is null)
        {
            return new List<EventEstimatedPositionViewModel>();
        }

        var trackEvent = ScoringEngineGlobal.DataManager.GetEvent(round.EventLID);
        if (trackEvent is null)
        {
            return new List<EventEstimatedPositionViewModel>();
        }

        // Best qualifier events score their main races with the Main point rule; every other event
        // type uses the Final rule.
        var roundType = RoundType.Final;
        if (trackEvent.Type == EventType.BestQualifier)
        {
            roundType = RoundType.Main;
        }
        var eventroundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(trackEvent.LID, roundType);
        if (eventroundTypePointRule is null)
        {
            return new List<EventEstimatedPositionViewModel>();
        }

        var eventRoundTypePositionPoints =
            ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(trackEvent.LID, roundType);
        if (eventRoundTypePositionPoints is null)
        {
            return new List<EventEstimatedPositionViewModel>();
        }

        // PracticeMain events share the Main builder.
        switch (trackEvent.Type)
        {
            case EventType.Main:
                return GenerateEventEstimatedPositionViewModelsForMains(trackEvent, eventroundTypePointRule, eventRoundTypePositionPoints, race);
            case EventType.BestQualifier:
                return GenerateEventEstimatedPositionViewModelsForBestQualifierCombinedClasses(trackEvent, eventroundTypePointRule,
                    eventRoundTypePositionPoints, race);
            case EventType.PracticeMain:
                return GenerateEventEstimatedPositionViewModelsForMains(trackEvent, eventroundTypePointRule, eventRoundTypePositionPoints, race);
        }

        return new List<EventEstimatedPositionViewModel>();
    }

    /// <summary>
    /// Builds one row per driver across the races sharing the given race's round, class and main
    /// letter, giving each row that whole set of races. Non-final races, and cases with no races,
    /// entries, registrations or drivers, give an empty list.
    /// </summary>
    private static List<EventEstimatedPositionViewModel> GenerateEventEstimatedPositionViewModelsForMains(Event trackEvent,
        EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Race race)
    {
        var eventEstimatedPositionViewModels = new List<EventEstimatedPositionViewModel>();

        if (race.Type != RaceType.Final)
        {
            return eventEstimatedPositionViewModels;
        }

        // These are the legs of one lettered main, so a row can combine a driver's results across
        // a multi-main.
        var races = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(race.RoundLID, race.RaceClassLID, race.MainLetter);
        if (races.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        var raceLIDs = races.Select(x => x.LID).ToList();
        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);
        if (raceEntries.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        // Needed to indicate the LiveRaceEntries if this program instance is a DeviceCenter replay to prevent removing them.
        if (ScoringEngineGlobal.RaceViewModel?.IsReplaying ?? false)
        {
            foreach (var raceEntry in raceEntries.Where(x => x.RaceLID == ScoringEngineGlobal.SelectedRace!.LID).ToList())
            {
                RaceHelper.ClearRaceEntryOfRaceResultsInMemory(raceEntry);
            }
        }

        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByRaceLIDList(raceLIDs);
        if (eventRegistrations.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        // Distinct removes repeated driver LIDs when a driver appears in several legs.
        var driverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
        driverLIDs = driverLIDs.Distinct().ToList();
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDs);
        if (drivers.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
        var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        // Rows are built per driver, not per registration, so each driver gets one row however
        // many legs they ran.
        foreach (var driver in drivers)
        {
            // The driver's first registration among those in the races is used; drivers without
            // one are skipped.
            var eventRegistration = eventRegistrations.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
            if (eventRegistration is not null)
            {
                // A driver with no profile still gets a row here, with a null profile.
                var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Country is the first loaded country whose ID equals the profile's country ID, or
                // null when none matches.
                var country = countries.Where(x => x.ID == driverProfile?.CountryID).FirstOrDefault();

                // Every row gets all races and entries of the main, not only its own, along with
                // the event's tie-breaker rules, so it can compute its sort values later.
                var eventEstimatedPositionViewModel = new EventEstimatedPositionViewModel(eventRegistration, driver, driverProfile, country, races,
                    raceEntries, trackEvent.Type, eventRoundTypePointRule, eventRoundTypePositionPoints, trackEvent.CombinedClassesTieBreakerRule,
                    trackEvent.LetterDoubleMainResultTieBreakerRule, trackEvent.LetterTripleMainResultTieBreakerRule);

                eventEstimatedPositionViewModels.Add(eventEstimatedPositionViewModel);
            }
        }

        return eventEstimatedPositionViewModels;
    }

    /// <summary>
    /// For best qualifier events, ranks drivers registered in the given race's class using every
    /// active Main race of the event, so results from all classes can count.
    /// </summary>
    private static List<EventEstimatedPositionViewModel> GenerateEventEstimatedPositionViewModelsForBestQualifierCombinedClasses(Event trackEvent,
        EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, Race race)
    {
        var eventEstimatedPositionViewModels = new List<EventEstimatedPositionViewModel>();
        var races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundType(trackEvent.LID, RoundType.Main);

        if (races.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        var raceLIDs = races.Select(x => x.LID).ToList();
        var raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);

        if (raceEntries.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        // Needed to indicate the LiveRaceEntries if this program instance is a DeviceCenter replay to prevent removing them.
        if (ScoringEngineGlobal.RaceViewModel?.IsReplaying ?? false)
        {
            // Only entries of the currently selected race are passed on; entries of other races
            // keep their loaded results.
            foreach (var raceEntry in raceEntries.Where(x => x.RaceLID == ScoringEngineGlobal.SelectedRace!.LID).ToList())
            {
                RaceHelper.ClearRaceEntryOfRaceResultsInMemory(raceEntry);
            }
        }

        var eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByRaceLIDList(raceLIDs);
        if (eventRegistrations.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        // Distinct removes repeated driver LIDs when a driver has entries in several races or
        // classes.
        var driverLIDs = eventRegistrations.Select(x => x.DriverLID).ToList();
        driverLIDs = driverLIDs.Distinct().ToList();
        var drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDs);
        if (drivers.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        var eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();
        var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByEventRegistrationLIDList(eventRegistrationLIDs);
        var driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());
        var countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

        foreach (var driver in drivers)
        {
            var eventRegistrationsForDriver = eventRegistrations.Where(x => x.DriverLID == driver.LID).ToList();
            if (eventRegistrationsForDriver.Count == 0)
            {
                continue;
            }
            // Collects the driver's entries under all of their registrations, across every class,
            // so a driver entered in several classes gets combined results.
            var raceEntriesForEventRegistrations = raceEntries.Where(x => eventRegistrationsForDriver.Select(y => y.LID).Contains(x.EventRegistrationLID)).ToList();
            // The row itself is tied to the registration in the given race's class; drivers
            // without a registration there get no row.
            var eventRegistration = eventRegistrations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == race.RaceClassLID).FirstOrDefault();
            if (eventRegistration is not null)
            {
                var driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                // Unlike the mains builder, a driver without a profile is skipped here.
                if (driverProfile is null)
                {
                    continue;
                }

                var country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();

                // Unlike the mains builder, each row receives only its own driver's entries, while
                // still seeing every main race.
                var eventEstimatedPositionViewModel = new EventEstimatedPositionViewModel(eventRegistration, driver, driverProfile, country, races,
                    raceEntriesForEventRegistrations, trackEvent.Type, eventRoundTypePointRule, eventRoundTypePositionPoints,
                    trackEvent.CombinedClassesTieBreakerRule, trackEvent.LetterDoubleMainResultTieBreakerRule,
                    trackEvent.LetterTripleMainResultTieBreakerRule);

                eventEstimatedPositionViewModels.Add(eventEstimatedPositionViewModel);
            }
        }

        return eventEstimatedPositionViewModels;
    }

    /// <summary>
    /// Finals counterpart of AttachLiveRaceEntriesToEQPViewModels, working on a List of rows and
    /// matching by the same event registration LID.
    /// </summary>
    public static void AttachLiveRaceEntriesToEFPViewModels(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels,
        List<EventEstimatedPositionViewModel> eventEFPViewModels)
    {
        if (eventEFPViewModels is null)
        {
            return;
        }

        if (eventEFPViewModels.Count == 0)
        {
            return;
        }

        // Iterating a copied array keeps changes to the live collection during the loop from
        // breaking the enumeration.
        foreach (var raceEntryLiveViewModel in raceEntryLiveViewModels.ToArray())
        {
            // The first row with the matching registration LID is used; live entries without one
            // are skipped.
            var eventEFPViewModel =
                eventEFPViewModels.Where(x => x.EventRegistration.LID == raceEntryLiveViewModel.EventRegistration.LID).FirstOrDefault();
            eventEFPViewModel?.AttachRaceEntryLiveViewModel(raceEntryLiveViewModel);
        }
    }


    /// <summary>
    ///     End result is a list that has a position already set for each viewmodel. You must sort the finished race view
    ///     collection by the position in the method that calls this one.
    /// </summary>
    public static List<EventEstimatedPositionViewModel> SortEventEstimatedPositionViewModelsForFinals(
        EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, EventType eventType,
        RoundType roundType, RaceClassSortingType raceClassSortingType, long? bestNumberOfQualifyingRounds, Race race,
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule,
        LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule, bool isStartingPosition)
    {
        // A null race, a null list or an empty list is returned unchanged, with no refresh and no
        // positions set.
        if (race is null)
        {
            return eventEstimatedPositionViewModels;
        }

        if (eventEstimatedPositionViewModels is null)
        {
            return eventEstimatedPositionViewModels;
        }

        if (eventEstimatedPositionViewModels.Count == 0)
        {
            return eventEstimatedPositionViewModels;
        }

        // Largest overall final position across all rows' entries, counting a missing value as 1
        // and never below 1. Example: entries with 3, none and 7 give 7. Every row receives this
        // value in the refresh below.
        long highestOverAllPosition = 1;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            // Rows with no entries are skipped, since Max over an empty sequence would throw.
            if (eventEstimatedPositionViewModel.RaceEntries is not null && eventEstimatedPositionViewModel.RaceEntries.Count != 0)
            {
                if (highestOverAllPosition < eventEstimatedPositionViewModel.RaceEntries
                        .Max(x => x.FinalPositionOverall.HasValue ? x.FinalPositionOverall.Value : 1))
                {
                    highestOverAllPosition = eventEstimatedPositionViewModel.RaceEntries
                        .Max(x => x.FinalPositionOverall.HasValue ? x.FinalPositionOverall.Value : 1);
                }
            }
        }

        // Every row recomputes its points and tie-breaker values from the rules, round type and
        // class sorting before any ordering reads them.
        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            eventEstimatedPositionViewModel.RefreshMainResults(eventRoundTypePointRule, eventRoundTypePositionPoints, bestNumberOfQualifyingRounds,
                race, roundType, raceClassSortingType, highestOverAllPosition);
        }

        // Points are multiplied by this so a single ascending OrderBy serves both rule directions.
        // Example: with a descending rule, 8 and 5 points become -8 and -5, so the 8-point row
        // comes first.
        var incrementMultiplier = eventRoundTypePointRule.SortType == SortType.Ascending ? 1 : -1;

        // Only Main and BestQualifier events are ranked. For other event types, and for Main
        // events whose MultiMainCount is not 2 or 3, the list keeps its order and this call sets
        // no positions before the final ordering by Position.
        switch (eventType)
        {
            case EventType.Main:
                {
                    switch (race.MultiMainCount)
                    {
                        case 2:
                            // Double mains pick their ordering and matching position pass by the
                            // event's double-main tie-breaker rule; a rule without a case leaves
                            // order and positions unchanged.
                            switch (letterDoubleMainResultTieBreakerRule)
                            {
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainOlympic:
                                    // Olympic double main: points, then best finish (also flipped
                                    // by the rule direction), then non-disqualified first, more
                                    // laps and less time.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerBestFinish * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime)
                                        .ToList();
                                    // Rows tie only when all five ordered values match.
                                    SetPositionNumbersForFinalsSortedByDoubleMainOlympic(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainProMotocross:
                                    // Pro motocross: points, then points in the double main in the
                                    // same direction, then total position points and position in
                                    // the double main ascending.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortPointsInDoubleMain * incrementMultiplier).ThenBy(x => x.SortTotalPositionPoints)
                                        .ThenBy(x => x.SortPositionInDoubleMain)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByDoubleMainProMotocross(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainBestCombinedPositions:
                                    // Best combined positions uses the Olympic keys plus a second
                                    // laps-and-time pair to split remaining ties.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerBestFinish * incrementMultiplier).ThenBy(x => x.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime).ThenByDescending(x => x.SortTieBreaker2Laps)
                                        .ThenBy(x => x.SortTieBreaker2Time)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByDoubleMainBestCombinedPositions(eventEstimatedPositionViewModels,
                                        isStartingPosition);
                                    break;
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainBestSingleResult:
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainPWCLikeIFMAR:
                                    // Best single result and the PWC-like rule rank first by best
                                    // single result, more laps then less time, and only then by
                                    // the tie-breakers; points take no part in this ordering.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderByDescending(x => x.SortBestResultCompletedLaps)
                                        .ThenBy(x => x.SortBestResultCompletedTime).ThenBy(x => x.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified).ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime).ThenByDescending(x => x.SortTieBreaker2Laps)
                                        .ThenBy(x => x.SortTieBreaker2Time)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByDoubleMainBestSingleResult(eventEstimatedPositionViewModels,
                                        isStartingPosition);
                                    break;
                                case LetterDoubleMainResultTieBreakerRule.DoubleMainIFMAR:
                                    // IFMAR ranks on best finish, disqualification, laps and time
                                    // only, with no points and no direction flip.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByDoubleMainIFMAR(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                            }

                            break;
                        case 3:
                            // Triple mains pick their ordering and position pass by the event's
                            // triple-main tie-breaker rule; a rule without a case leaves order and
                            // positions unchanged.
                            switch (letterTripleMainResultTieBreakerRule)
                            {
                                case LetterTripleMainResultTieBreakerRule.TripleMainOlympic:
                                    // Olympic triple main: points, then best finish without the
                                    // direction flip, then two laps-and-time pairs; its positions
                                    // come from the IFMAR-and-ROAR pass, which compares these same
                                    // values.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerBestFinish).ThenBy(x => x.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime).ThenByDescending(x => x.SortTieBreaker2Laps)
                                        .ThenBy(x => x.SortTieBreaker2Time)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByTripleMainIFMARandROAR(eventEstimatedPositionViewModels,
                                        isStartingPosition);
                                    break;
                                case LetterTripleMainResultTieBreakerRule.TripleMainROARPre2025:
                                    // ROAR pre-2025, Traditional and Total all order by points,
                                    // then disqualification, laps and time, each with its own
                                    // position pass using the same comparisons.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByTripleMainROARPre2025(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterTripleMainResultTieBreakerRule.TripleMainTraditional:
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified).ThenByDescending(x => x.SortTieBreakerLaps)
                                        .ThenBy(x => x.SortTieBreakerTime)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByTripleMainTraditional(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterTripleMainResultTieBreakerRule.TripleMainTotal:
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortTieBreakerIsDisqualified).ThenByDescending(x => x.SortTieBreakerLaps).ThenBy(x => x.SortTieBreakerTime)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByTripleMainTotal(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterTripleMainResultTieBreakerRule.TripleMainOlympic3:
                                    // Olympic3 ranks on points, then points within the triple
                                    // main, both following the rule direction.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels
                                        .OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenBy(x => x.SortPointsInTripleMain * incrementMultiplier)
                                        .ToList();
                                    SetPositionNumbersForFinalsSortedByTripleMainOlympic(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                                case LetterTripleMainResultTieBreakerRule.TripleMainIHRAPersonalWatercraft:
                                    // IHRA personal watercraft: points, then SortPositionCountList
                                    // descending, compared as text by the default string comparer,
                                    // then position in the triple main ascending.
                                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels.OrderBy(x => x.SortPoints * incrementMultiplier)
                                        .ThenByDescending(x => x.SortPositionCountList)
                                        .ThenBy(x => x.SortPositionInTripleMain).ToList();
                                    SetPositionNumbersForFinalsSortedByIHRAPersonalWatercraft(eventEstimatedPositionViewModels, isStartingPosition);
                                    break;
                            }

                            break;
                    }

                    break;
                }
            case EventType.BestQualifier:
                {
                    // Best qualifier events rank by points, then more first-place, second-place
                    // and third-place finishes in that order.
                    eventEstimatedPositionViewModels = eventEstimatedPositionViewModels.OrderBy(x => x.SortPoints * incrementMultiplier)
                        .ThenByDescending(x => x.SortAmountOfFirstPlaceFinishes)
                        .ThenByDescending(x => x.SortAmountOfSecondPlaceFinishes).ThenByDescending(x => x.SortAmountOfThirdPlaceFinishes).ToList();
                    SetPositionNumbersForFinalsSortedByReedy(eventEstimatedPositionViewModels, isStartingPosition);
                    break;
                }
        }

        // Positions were assigned in list order, so this stable OrderBy keeps that order and
        // returns a new list; when no branch set positions, it orders by whatever positions the
        // rows already carried.
        return eventEstimatedPositionViewModels.OrderBy(x => x.Position).ToList();
    }

    /// <summary>
    /// Dense numbering for the Olympic double main: rows tie only when points, best finish,
    /// disqualification, laps and time all match. Finals form one ranking, so unlike the qualifying
    /// passes there is no reset per race class. Example: points 10, 10, 12 with equal tie-breakers
    /// on the first two give 1, 1, 2.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByDoubleMainOlympic(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortTieBreakerBestFinish = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            // As in the qualifying passes, a row whose tracked values are all null leaves the
            // trackers null, so the next row also enters here and shares the current position.
            if (currentSortPoints is null && currentSortTieBreakerBestFinish is null && currentSortTieBreakerIsDisqualified is null
                && currentSortTieBreakerLaps is null && currentSortTieBreakerTime is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;

                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerBestFinish == eventEstimatedPositionViewModel.SortTieBreakerBestFinish
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime
                    )
            {
                // Nullable equality counts null equal to null, so rows missing the same values
                // tie.
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                // The next distinct row takes one more than the last position, leaving no gaps
                // after ties.
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for the pro motocross double main, tying rows only when points, points in
    /// the double main, total position points and position in the double main all match.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByDoubleMainProMotocross(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortPointsInDoubleMain = null;
        long? currentSortTotalPositionPoints = null;
        long? currentSortPositionInDoubleMain = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            // The first row, or any row after one with all-null values, keeps the current
            // position.
            if (currentSortPoints is null && currentSortPointsInDoubleMain is null && currentSortTotalPositionPoints is null
                && currentSortPositionInDoubleMain is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPointsInDoubleMain = eventEstimatedPositionViewModel.SortPointsInDoubleMain;
                currentSortTotalPositionPoints = eventEstimatedPositionViewModel.SortTotalPositionPoints;
                currentSortPositionInDoubleMain = eventEstimatedPositionViewModel.SortPositionInDoubleMain;

                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortPointsInDoubleMain == eventEstimatedPositionViewModel.SortPointsInDoubleMain
                     && currentSortTotalPositionPoints == eventEstimatedPositionViewModel.SortTotalPositionPoints
                     && currentSortPositionInDoubleMain == eventEstimatedPositionViewModel.SortPositionInDoubleMain)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPointsInDoubleMain = eventEstimatedPositionViewModel.SortPointsInDoubleMain;
                currentSortTotalPositionPoints = eventEstimatedPositionViewModel.SortTotalPositionPoints;
                currentSortPositionInDoubleMain = eventEstimatedPositionViewModel.SortPositionInDoubleMain;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for best combined positions, comparing points, best finish,
    /// disqualification, laps and time; the second laps-and-time pair in the ordering is not
    /// compared here, so rows differing only there share a position.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByDoubleMainBestCombinedPositions(
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortTieBreakerBestFinish = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerBestFinish is null && currentSortTieBreakerIsDisqualified is null
                && currentSortTieBreakerLaps is null && currentSortTieBreakerTime is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerBestFinish == eventEstimatedPositionViewModel.SortTieBreakerBestFinish
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for the best single result rules. Ties need equal points, best finish,
    /// disqualification and both laps-and-time pairs; the best-result laps and time that lead the
    /// ordering are not compared.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByDoubleMainBestSingleResult(
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortTieBreakerBestFinish = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;
        long? currentSortTieBreaker2Laps = null;
        decimal? currentSortTieBreaker2Time = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerBestFinish is null && currentSortTieBreakerIsDisqualified is null
                && currentSortTieBreakerLaps is null && currentSortTieBreakerTime is null && currentSortTieBreaker2Laps is null
                && currentSortTieBreaker2Time is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerBestFinish == eventEstimatedPositionViewModel.SortTieBreakerBestFinish
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime
                     && currentSortTieBreaker2Laps == eventEstimatedPositionViewModel.SortTieBreaker2Laps
                     && currentSortTieBreaker2Time == eventEstimatedPositionViewModel.SortTieBreaker2Time)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for the IFMAR double main. Seven values are compared, including points and
    /// the second laps-and-time pair that the IFMAR ordering does not sort on, so rows must match
    /// on all seven to share a position.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByDoubleMainIFMAR(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortTieBreakerBestFinish = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;
        long? currentSortTieBreaker2Laps = null;
        decimal? currentSortTieBreaker2Time = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerBestFinish is null && currentSortTieBreakerIsDisqualified is null
                && currentSortTieBreakerLaps is null && currentSortTieBreakerTime is null && currentSortTieBreaker2Laps is null
                && currentSortTieBreaker2Time is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerBestFinish == eventEstimatedPositionViewModel.SortTieBreakerBestFinish
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime
                     && currentSortTieBreaker2Laps == eventEstimatedPositionViewModel.SortTieBreaker2Laps
                     && currentSortTieBreaker2Time == eventEstimatedPositionViewModel.SortTieBreaker2Time)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering used by the Olympic triple main, comparing points, best finish,
    /// disqualification and both laps-and-time pairs, the same values its ordering uses.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByTripleMainIFMARandROAR(
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortTieBreakerBestFinish = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;
        long? currentSortTieBreaker2Laps = null;
        decimal? currentSortTieBreaker2Time = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerBestFinish is null && currentSortTieBreakerIsDisqualified is null
                && currentSortTieBreakerLaps is null && currentSortTieBreakerTime is null && currentSortTieBreaker2Laps is null
                && currentSortTieBreaker2Time is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerBestFinish == eventEstimatedPositionViewModel.SortTieBreakerBestFinish
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime
                     && currentSortTieBreaker2Laps == eventEstimatedPositionViewModel.SortTieBreaker2Laps
                     && currentSortTieBreaker2Time == eventEstimatedPositionViewModel.SortTieBreaker2Time)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerBestFinish = eventEstimatedPositionViewModel.SortTieBreakerBestFinish;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                currentSortTieBreaker2Laps = eventEstimatedPositionViewModel.SortTieBreaker2Laps;
                currentSortTieBreaker2Time = eventEstimatedPositionViewModel.SortTieBreaker2Time;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for ROAR pre-2025 triple mains, comparing points, disqualification, laps and
    /// time, the four ordering keys.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByTripleMainROARPre2025(
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerIsDisqualified is null && currentSortTieBreakerLaps is null
                && currentSortTieBreakerTime is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for traditional triple mains, comparing the same four values as the ROAR
    /// pre-2025 pass.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByTripleMainTraditional(
        List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels, bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerIsDisqualified is null && currentSortTieBreakerLaps is null
                && currentSortTieBreakerTime is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for total triple mains, comparing the same four values as the traditional
    /// pass.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByTripleMainTotal(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        bool? currentSortTieBreakerIsDisqualified = null;
        long? currentSortTieBreakerLaps = null;
        decimal? currentSortTieBreakerTime = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortTieBreakerIsDisqualified is null && currentSortTieBreakerLaps is null
                && currentSortTieBreakerTime is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortTieBreakerIsDisqualified == eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified
                     && currentSortTieBreakerLaps == eventEstimatedPositionViewModel.SortTieBreakerLaps
                     && currentSortTieBreakerTime == eventEstimatedPositionViewModel.SortTieBreakerTime)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortTieBreakerIsDisqualified = eventEstimatedPositionViewModel.SortTieBreakerIsDisqualified;
                currentSortTieBreakerLaps = eventEstimatedPositionViewModel.SortTieBreakerLaps;
                currentSortTieBreakerTime = eventEstimatedPositionViewModel.SortTieBreakerTime;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for Olympic3 triple mains, tying rows only when both points and points
    /// within the triple main match. Example: (20, 9), (20, 9), (20, 7) become 1, 1, 2.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByTripleMainOlympic(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        decimal? currentSortPointsInTripleMain = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortPointsInTripleMain is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPointsInTripleMain = eventEstimatedPositionViewModel.SortPointsInTripleMain;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortPointsInTripleMain == eventEstimatedPositionViewModel.SortPointsInTripleMain)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPointsInTripleMain = eventEstimatedPositionViewModel.SortPointsInTripleMain;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for the IHRA rule, comparing points, the position count text and position in
    /// the triple main; string equality here is ordinal, character by character.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByIHRAPersonalWatercraft(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        string? currentSortPositionCountList = null;
        decimal? currentSortPositionInTripleMain = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            // The first row, or any row after one with all-null values, keeps the current
            // position.
            if (currentSortPoints is null && currentSortPositionCountList is null && currentSortPositionInTripleMain is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPositionCountList = eventEstimatedPositionViewModel.SortPositionCountList;
                currentSortPositionInTripleMain = eventEstimatedPositionViewModel.SortPositionInTripleMain;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortPositionCountList == eventEstimatedPositionViewModel.SortPositionCountList
                     && currentSortPositionInTripleMain == eventEstimatedPositionViewModel.SortPositionInTripleMain)
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortPositionCountList = eventEstimatedPositionViewModel.SortPositionCountList;
                currentSortPositionInTripleMain = eventEstimatedPositionViewModel.SortPositionInTripleMain;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    /// <summary>
    /// Dense numbering for best qualifier events, tying rows only when points and the counts of
    /// first, second and third place finishes all match. Example: 50 points with two wins ranks
    /// above 50 points with one win, and they get 1 and 2.
    /// </summary>
    private static void SetPositionNumbersForFinalsSortedByReedy(List<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels,
        bool isStartingPosition)
    {
        var currentPosition = 1;
        decimal? currentSortPoints = null;
        long? currentSortAmountOfFirstPlaceFinishes = null;
        long? currentSortAmountOfSecondPlaceFinishes = null;
        long? currentSortAmountOfThirdPlaceFinishes = null;

        foreach (var eventEstimatedPositionViewModel in eventEstimatedPositionViewModels)
        {
            if (currentSortPoints is null && currentSortAmountOfFirstPlaceFinishes is null && currentSortAmountOfSecondPlaceFinishes is null
                && currentSortAmountOfThirdPlaceFinishes is null)
            {
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortAmountOfFirstPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfFirstPlaceFinishes;
                currentSortAmountOfSecondPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfSecondPlaceFinishes;
                currentSortAmountOfThirdPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfThirdPlaceFinishes;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else if (currentSortPoints == eventEstimatedPositionViewModel.SortPoints
                     && currentSortAmountOfFirstPlaceFinishes == eventEstimatedPositionViewModel.SortAmountOfFirstPlaceFinishes
                     && currentSortAmountOfSecondPlaceFinishes == eventEstimatedPositionViewModel.SortAmountOfSecondPlaceFinishes
                     && currentSortAmountOfThirdPlaceFinishes == eventEstimatedPositionViewModel.SortAmountOfThirdPlaceFinishes
                    )
            {
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
            else
            {
                // The next distinct row takes one more than the last position, leaving no gaps
                // after ties.
                currentPosition++;
                currentSortPoints = eventEstimatedPositionViewModel.SortPoints;
                currentSortAmountOfFirstPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfFirstPlaceFinishes;
                currentSortAmountOfSecondPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfSecondPlaceFinishes;
                currentSortAmountOfThirdPlaceFinishes = eventEstimatedPositionViewModel.SortAmountOfThirdPlaceFinishes;
                eventEstimatedPositionViewModel.SetPosition(currentPosition, isStartingPosition);
            }
        }
    }

    #endregion
}
