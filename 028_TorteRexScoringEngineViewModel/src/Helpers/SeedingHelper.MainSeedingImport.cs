/*
 * Builds main-seeding lists from an imported seeding file and turns seeding lists into race views,
 * as one part of the static SeedingHelper class. The import path reads rows through ImportHelper
 * and loads the matching event records from ScoringEngineGlobal.DataManager in bulk. It then
 * builds one EventSeedingViewModel per row whose records all resolve, stamps each with the file's
 * position and result text, ranks the list by race class and trims it to driver limits. A separate
 * step moves the top rows of a super-pole list (labelled LCQ in the result text) into a fixed slot
 * of each class's main seeding and renumbers the rows they pass. Race generation returns nothing
 * for timing-based seeding on ordinary rounds and otherwise hands the registrations to a per-class
 * or a combined-class generator.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.ImportHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        /// <summary>
        /// The input list comes back unchanged when either list is null or empty, or when either
        /// count is zero or negative. Otherwise the result is rebuilt class by class, so rows of
        /// one race class end up next to each other even if they were interleaved in the input.
        /// </summary>
        private static List<EventSeedingViewModel> MoveSuperPoleWinnersToXPosition(
            List<EventSeedingViewModel>? eventSeedingViewModels,
            List<EventSeedingViewModel>? eventSeedingViewModelsForSuperPole,
            int topLCQPositionsCount,
            int insertLCQResultsAtPosition)
        {
            if (eventSeedingViewModels == null)
            {
                return eventSeedingViewModels;
            }
            if (eventSeedingViewModels.Count == 0)
            {
                return eventSeedingViewModels;
            }

            if (eventSeedingViewModelsForSuperPole == null)
            {
                return eventSeedingViewModels;
            }
            if (eventSeedingViewModelsForSuperPole.Count == 0)
            {
                return eventSeedingViewModels;
            }

            if (topLCQPositionsCount <= 0)
            {
                return eventSeedingViewModels;
            }

            if (insertLCQResultsAtPosition <= 0)
            {
                return eventSeedingViewModels;
            }

            List<EventSeedingViewModel> seedingViewModels = new List<EventSeedingViewModel>();
            // Distinct keeps the order in which classes first appear, so the output lists classes
            // in that same order.
            List<long> raceClassLIDList = eventSeedingViewModels.Select(x => x.EventRegistration.RaceClassLID).Distinct().ToList();
            foreach (long raceClassLID in raceClassLIDList)
            {
                List<EventSeedingViewModel> eventSeedingViewModelsForRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();
                if (eventSeedingViewModelsForRaceClass.Count == 0)
                {
                    continue;
                }
                // A class with fewer rows than the insert position has no slot to fill and is
                // copied as is; for example, with the insert position at 4 and 3 rows, nothing
                // moves.
                if (eventSeedingViewModelsForRaceClass.Count < insertLCQResultsAtPosition)
                {
                    seedingViewModels.AddRange(eventSeedingViewModelsForRaceClass);
                    continue;
                }

                List<EventSeedingViewModel> eventSeedingViewModelsForSuperPoleInRaceClass = eventSeedingViewModelsForSuperPole.Where(x => x.EventRegistration.RaceClassLID == raceClassLID).ToList();

                if (eventSeedingViewModelsForSuperPoleInRaceClass.Count == 0)
                {
                    seedingViewModels.AddRange(eventSeedingViewModelsForRaceClass);
                    continue;
                }

                // Only the first topLCQPositionsCount super-pole rows of this class are used, in
                // their given order. Each one that matches fills the next slot, starting at
                // insertLCQResultsAtPosition.
                List<EventSeedingViewModel> eventSeedingViewModelsForSuperPoleInRaceClassTask = eventSeedingViewModelsForSuperPoleInRaceClass.Take(topLCQPositionsCount).ToList();

                int nextLCQInsertPosition = insertLCQResultsAtPosition;
                foreach (EventSeedingViewModel eventSeedingViewModelFromSuperPoleInRaceClass in eventSeedingViewModelsForSuperPoleInRaceClassTask)
                {
                    // The match is on EventRegistration.LID. The super-pole row only supplies
                    // result text, and the main-seeding object itself is the one moved.
                    EventSeedingViewModel? eventSeedingViewModelFromMainSeeding = eventSeedingViewModelsForRaceClass.Where(x => x.EventRegistration.LID == eventSeedingViewModelFromSuperPoleInRaceClass.EventRegistration.LID).FirstOrDefault();

                    // With no match, this LCQ row is skipped and the loop goes on; the class list
                    // is appended once, after the loop.
                    if (eventSeedingViewModelFromMainSeeding == null)
                    {
                        continue;
                    }

                    // The old position is read before the row is removed, because it sets the
                    // upper bound of the renumbering loop.
                    long positionFromMainSeedingList = eventSeedingViewModelFromMainSeeding.SortPosition;

                    eventSeedingViewModelsForRaceClass.Remove(eventSeedingViewModelFromMainSeeding);
                    // The loop treats list index i as SortPosition i+1, so it needs the class list
                    // sorted by SortPosition and numbered from 1. Example: rows 1..5, insert at 3,
                    // winner at 5. After removal, indices 2 and 3 (positions 3 and 4) become 4 and
                    // 5, and the winner then takes 3.
                    for (int i = (nextLCQInsertPosition - 1); i < (positionFromMainSeedingList - 1); i++)
                    {
                        // After the removal the list is one shorter, so this guard keeps i inside
                        // the list.
                        if (eventSeedingViewModelsForRaceClass.Count > i)
                        {
                            eventSeedingViewModelsForRaceClass[i].SortPosition++;
                        }
                    }

                    eventSeedingViewModelFromMainSeeding.SortPosition = nextLCQInsertPosition;
                    // The super-pole result and tie-breaker are wrapped into the main-seeding
                    // text; for example, Results "A" and TieBreakerDisplay "B" give "LCQ [A B]".
                    eventSeedingViewModelFromMainSeeding.Results = $"LCQ [{eventSeedingViewModelFromSuperPoleInRaceClass.Results + " " + eventSeedingViewModelFromSuperPoleInRaceClass.TieBreakerDisplay}]";
                    eventSeedingViewModelFromMainSeeding.ResultsWithDetails = $"LCQ [{eventSeedingViewModelFromSuperPoleInRaceClass.Results + " " + eventSeedingViewModelFromSuperPoleInRaceClass.TieBreakerDisplay}]";
                    // The tie-breaker is cleared because it now sits inside the LCQ text.
                    eventSeedingViewModelFromMainSeeding.TieBreakerDisplay = string.Empty;

                    // Insert takes a zero-based index, which is why it is the one-based slot minus
                    // one.
                    eventSeedingViewModelsForRaceClass.Insert(nextLCQInsertPosition - 1, eventSeedingViewModelFromMainSeeding);
                    nextLCQInsertPosition++;
                    // Once the next slot lies past the end of the class list, no further winner
                    // can be placed, so the loop stops.
                    if (eventSeedingViewModelsForRaceClass.Count < nextLCQInsertPosition)
                    {
                        break;
                    }
                }
                // The class list is appended even when none of the super-pole rows matched.
                seedingViewModels.AddRange(eventSeedingViewModelsForRaceClass);
            }
            return seedingViewModels;
        }

        /// <summary>
        /// Returns an empty list when the file gives no rows. roundType picks the rounds, races and
        /// entries handed to each view model, and it must not be null. mainSeedingType and
        /// bestRoundsCount fall back to the event's own settings. The final list is ranked per
        /// class and cut to the seed-start and region or driver limits.
        /// </summary>
        public static List<EventSeedingViewModel> ImportEventMainSeedingViewModels(
            long eventLID,
            ClassRaceCreationType classRaceCreationType,
            ClassRaceCreationGroupingType classRaceCreationGroupingType,
            string filePath,
            MainSeedingType? mainSeedingType = null,
            long? bestRoundsCount = null,
            long? roundTypeOrderNumberMax = null,
            RoundType? roundType = null,
            MainSeedingTieBreakerRule? mainSeedingTieBreakerRule = null,
            int? seedStartingFromPosition = null,
            int? driverWestRegionLimitCount = null,
            int? driverEastRegionLimitCount = null,
            int? driverLimitCount = null,
            int? topPositionsCount = null,
            int? insertResultsAtPosition = null
            )
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            // An empty analysis returns here, before any DataManager call.
            List<SeedingImport> seedingImports = ImportHelper.AnalyzeSeedingImport(eventLID, filePath);

            if (seedingImports.Count == 0)
            {
                return eventSeedingViewModels;
            }

            Event eventDB = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            EventRoundTypePointRule eventRoundTypePointRuleForMainSeeding = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.MainSeeding);
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, RoundType.MainSeeding);

            if (mainSeedingType == null)
            {
                mainSeedingType = eventDB.MainSeedingType;
            }
            if (bestRoundsCount == null)
            {
                bestRoundsCount = eventDB.BestNumberOfQualifyingRounds;
            }
            // roundType.Value throws InvalidOperationException when roundType is null.
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventDB.LID, roundType.Value);
            if (roundTypeOrderNumberMax != null)
            {
                // This narrows only the rounds list that is passed to each view model.
                rounds = rounds.Where(x => x.TypeOrderNumber <= roundTypeOrderNumberMax.Value).ToList();
            }
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundType(eventDB.LID, roundType.Value);
            List<long> raceLIDList = races.Select(x => x.LID).ToList();
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDList);
            // These entries come from MainSeedingRound rounds, kept apart from the roundType
            // entries; each driver's slice of them is taken in the row loop.
            List<Round> roundsForMainSeeding = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventDB.LID, RoundType.MainSeedingRound);
            List<Race> racesForMainSeeding = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(roundsForMainSeeding.Select(x => x.LID).ToList());
            List<RaceEntry> raceEntriesForMainSeeding = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(racesForMainSeeding.Select(x => x.LID).ToList());
            // The lookups are loaded once for all rows. The !.Value calls mean every import row
            // must carry these LIDs, or the call throws.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(seedingImports.Select(x => x.EventRegistrationLID!.Value).ToList());
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(seedingImports.Select(x => x.DriverLID!.Value).ToList());
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(seedingImports.Select(x => x.DriverLID!.Value).ToList());
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(seedingImports.Select(x => x.RaceClassLID!.Value).ToList());
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(seedingImports.Select(x => x.EventRegistrationLID!.Value).ToList());
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(seedingImports.Select(x => x.DriverLID!.Value).ToList());

            // A row is skipped when its registration, driver, class, profile, class car
            // information or membership is not found. The country alone may be missing and is
            // passed as null.
            foreach (SeedingImport seedingImport in seedingImports)
            {
                EventRegistration? eventRegistration = eventRegistrations.Where(x => x.LID == seedingImport.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration == null)
                {
                    continue;
                }
                Driver? driver = drivers.Where(x => x.LID == seedingImport.DriverLID).FirstOrDefault();
                if (driver == null)
                {
                    continue;
                }
                RaceClass? raceClass = raceClasses.Where(x => x.LID == seedingImport.RaceClassLID).FirstOrDefault();
                if (raceClass == null)
                {
                    continue;
                }
                DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == seedingImport.DriverLID).FirstOrDefault();
                if (driverProfile == null)
                {
                    continue;
                }
                Country? country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == seedingImport.DriverLID && x.RaceClassLID == seedingImport.RaceClassLID).FirstOrDefault();
                if (driverRaceClassCarInformation == null)
                {
                    continue;
                }
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverMembership == null)
                {
                    continue;
                }

                // The view model gets only this registration's main-seeding race entries, next to
                // the full roundType entries.
                List<RaceEntry> raceEntriesCurrent = raceEntriesForMainSeeding.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();

                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(
                    eventRoundTypePointRuleForMainSeeding,
                    eventRegistration,
                    driver,
                    raceClass,
                    country,
                    driverRaceClassCarInformation,
                    driverMembership,
                    rounds,
                    races,
                    raceEntries,
                    raceEntriesCurrent,
                    mainSeedingType.Value,
                    bestRoundsCount.Value,
                    priorPosition: null,
                    eventRoundTypePositionPoints,
                    eventRegistrations
                    );
                eventSeedingViewModel.IsSortedDisplayRecord = true;
                // The file's position and result replace whatever the constructor worked out, so
                // the imported order and text are what later ranking and display see.
                eventSeedingViewModel.SortPosition = seedingImport.Position;
                eventSeedingViewModel.Results = seedingImport.Result!;
                eventSeedingViewModel.ResultsWithDetails = seedingImport.Result;
                eventSeedingViewModel.TieBreakerDisplay = string.Empty;
                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // Ranking runs before the limits so that the cut applies to the ordered lists.
            eventSeedingViewModels = RankOrderedEventSeedingViewModelsByRaceClass(classRaceCreationType, classRaceCreationGroupingType, eventSeedingViewModels);

            eventSeedingViewModels = TakeDriverLimitsPerClass(classRaceCreationType, classRaceCreationGroupingType, eventSeedingViewModels, seedStartingFromPosition, driverWestRegionLimitCount, driverEastRegionLimitCount, driverLimitCount);

            return eventSeedingViewModels;
        }

        /// <summary>
        /// Returns an empty list for ordinary rounds that use HiddenTiming, ActualTiming,
        /// FinalTiming, SpreadsheetA or SpreadsheetB seeding. Otherwise only the registrations of
        /// the seeding rows are passed on, to a generator chosen by classRaceCreationType.
        /// </summary>
        public static List<SeedingRaceViewModel> GenerateSeedingRaceViewModels(ScheduleSeedingViewModel scheduleSeedingViewModel, HeatSeedingType heatSeedingType, ClassRaceCreationType classRaceCreationType, List<EventSeedingViewModel> eventSeedingViewModels, long eventLID, RoundType newRoundType)
        {
            // QualifyingSuperPoleRound, MainSeedingSuperPoleRound and TopQualifyingRound skip the
            // heat-type check, so they build races whatever the heat seeding type is.
            if (newRoundType != RoundType.QualifyingSuperPoleRound && newRoundType != RoundType.MainSeedingSuperPoleRound && newRoundType != RoundType.TopQualifyingRound)
            {
                if (heatSeedingType == HeatSeedingType.HiddenTiming || heatSeedingType == HeatSeedingType.ActualTiming || heatSeedingType == HeatSeedingType.FinalTiming || heatSeedingType == HeatSeedingType.SpreadsheetA || heatSeedingType == HeatSeedingType.SpreadsheetB)
                {
                    return new List<SeedingRaceViewModel>();
                }
            }

            List<EventRegistration> eventRegistrations = eventSeedingViewModels.Select(x => x.EventRegistration).ToList();

            if (classRaceCreationType == ClassRaceCreationType.RacesPerClass)
            {
                return GenerateSeedingRaceViewModelsRacesPerClass(scheduleSeedingViewModel, heatSeedingType, eventRegistrations, eventLID, newRoundType);
            }
            else if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses)
            {
                return GenerateSeedingRaceViewModelsSingleRaceWithCombinedClasses(scheduleSeedingViewModel, eventRegistrations, eventLID, newRoundType);
            }
            // Any other creation type falls back to the per-class generator.
            return GenerateSeedingRaceViewModelsRacesPerClass(scheduleSeedingViewModel, heatSeedingType, eventRegistrations, eventLID, newRoundType);
        }
    }
}
