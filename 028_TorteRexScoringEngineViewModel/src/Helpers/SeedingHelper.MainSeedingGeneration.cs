/*
 * Builds the seeding order for a main event from registrations in the given race classes. Event,
 * round, race, registration and driver data are loaded from ScoringEngineGlobal.DataManager, and
 * one EventSeedingViewModel is built per registration. Shared maximum points and finishing
 * position feed every model's tie-breaker calculation. Models are then split into one group that
 * is sorted and two groups that are shuffled, joined and ranked. Super pole or last chance
 * qualifier results can be moved into place through a recursive call, driver limits are applied,
 * and the list is regrouped by the event's class order.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class SeedingHelper
    {
        #region Public

        /// <summary>
        /// Optional arguments left null are filled from the event or fixed defaults before use. The
        /// later casts such as (MainSeedingType)mainSeedingType depend on that filling.
        /// topPositionsCount and insertResultsAtPosition are left null in the recursive calls
        /// below, so those calls never reach the super pole or last chance qualifier branch
        /// themselves.
        /// </summary>
        public static List<EventSeedingViewModel> GenerateEventMainSeedingViewModels(long eventLID, ClassRaceCreationType classRaceCreationType, ClassRaceCreationGroupingType classRaceCreationGroupingType, List<long> raceClassLIDs, MainSeedingType? mainSeedingType = null, bool isLateRegistrationSortedToTheBack = false, long? bestRoundsCount = null, long? roundTypeOrderNumberMax = null, RoundType? roundType = null, MainSeedingTieBreakerRule? mainSeedingTieBreakerRule = null, long? priorEventLID = null, long? seriesLID = null, int? seedStartingFromPosition = null, int? driverWestRegionLimitCount = null, int? driverEastRegionLimitCount = null, int? driverLimitCount = null, int? topPositionsCount = null, int? insertResultsAtPosition = null, MainSeedingType? superPoleMainSeedingType = null, MainSeedingTieBreakerRule? superPoleMainSeedingTieBreakerRule = null, MainSeedingType? lastChangeQualifierMainSeedingType = null, MainSeedingTieBreakerRule? lastChangeQualifierMainSeedingTieBreakerRule = null, bool isEventIsCompleteRequired = true)
        {
            List<EventSeedingViewModel> eventSeedingViewModels = new List<EventSeedingViewModel>();

            // Null and empty class lists both return the empty list before any data is loaded, so
            // callers always receive a list.
            if (raceClassLIDs == null) { return eventSeedingViewModels; }
            if (raceClassLIDs.Count == 0) { return eventSeedingViewModels; }

            // dbEvent is dereferenced below without a null check, so eventLID must name an
            // existing event.
            Event dbEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);

            // The point rule and position points always come from the Race round type, even when
            // roundType is SuperPole or LastChangeQualifier.
            EventRoundTypePointRule eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(eventLID, RoundType.Race);
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(eventLID, RoundType.Race);

            // A null priorEventLID becomes 0. Final results are generated on every call but are
            // only read when the seeding type is EnteredRacePosition.
            List<FinalResult> finalResults = EventHelper.GenerateFinalResultsForEvent(priorEventLID ?? 0, isEventIsCompleteRequired);

            // A null seriesLID becomes 0. Only active series rows are kept, so an inactive row can
            // never supply a SeriesPosition seed.
            List<SeriesResultViewModel> seriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(seriesLID ?? 0);
            seriesResultViewModels = seriesResultViewModels.Where(x => x.IsActive).ToList();

            // Defaults are applied here, after the prior-event and series loads, because those
            // loads do not depend on the seeding type.
            if (mainSeedingType == null) { mainSeedingType = dbEvent.MainSeedingType; }
            if (bestRoundsCount == null) { bestRoundsCount = dbEvent.BestNumberOfQualifyingRounds; }
            if (roundType == null) { roundType = RoundType.Race; }
            if (mainSeedingTieBreakerRule == null) { mainSeedingTieBreakerRule = dbEvent.MainSeedingTieBreakerRule; }

            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(dbEvent.LID, (RoundType)roundType);

            if (roundTypeOrderNumberMax != null)
            {
                // This keeps rounds whose TypeOrderNumber is at or below the cap. For example, a
                // cap of 2 keeps rounds numbered 1 and 2 and drops round 3.
                rounds = rounds.Where(x => x.TypeOrderNumber <= (long)roundTypeOrderNumberMax).ToList();
            }

            // Races and their entries are loaded for the whole round type and are not limited by
            // roundTypeOrderNumberMax. Only the rounds list passed to each model carries that cap.
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundType(dbEvent.LID, (RoundType)roundType);
            List<long> raceLIDs = races.Select(x => x.LID).ToList();
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs);

            // Only registered entries in the requested classes take part. Every later lookup is
            // keyed from these registrations.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(eventLID, raceClassLIDs);
            List<long> eventRegistrationLIDs = eventRegistrations.Select(x => x.LID).ToList();

            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrationLIDs);
            List<long> driverLIDs = drivers.Select(x => x.LID).ToList();

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs);

            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDs);
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(driverLIDs);
            List<DriverMembership> driverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDs);

            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            List<Round> qualifyingRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(dbEvent.LID, RoundType.QualifyingSession);
            List<Race> qualifyingSessions = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(qualifyingRounds.Select(x => x.LID).ToList());
            List<RaceEntry> qualifyingRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(qualifyingSessions.Select(x => x.LID).ToList());

            foreach (EventRegistration eventRegistration in eventRegistrations)
            {
                // First throws when no match exists, so each registration's driver and class must
                // be among the lists loaded above.
                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).First();
                RaceClass raceClass = raceClasses.Where(x => x.LID == eventRegistration.RaceClassLID).First();
                Country? country = null;

                DriverProfile? driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();
                if (driverProfile != null)
                {
                    if (driverProfile.CountryID != null)
                    {
                        // A driver without a profile, or whose profile has no CountryID, keeps a
                        // null country.
                        country = countries.Where(x => driverProfile.CountryID != null && x.ID == driverProfile.CountryID).FirstOrDefault();
                    }
                }

                // Car information is matched on both driver and class, because one driver can hold
                // a registration in several classes.
                DriverRaceClassCarInformation? driverRaceClassCarInformation = driverRaceClassCarInformations.Where(x => x.DriverLID == driver.LID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault();
                DriverMembership? driverMembership = driverMemberships.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                List<RaceEntry> qualifyingRaceEntriesForRegistration = qualifyingRaceEntries.Where(x => x.EventRegistrationLID == eventRegistration.LID).ToList();

                // The source of the best position depends on the seeding type: pill number for
                // converted qualifying points, prior-event final position, or series position. Any
                // other type leaves it null, and a missing match also gives null through
                // ?.Position.
                long? qualifyingRaceEntryBestPosition = null;
                if (mainSeedingType == MainSeedingType.QualifyingBestQualifyingRoundsConvertedToRacePoints)
                {
                    qualifyingRaceEntryBestPosition = eventRegistration.PillNumber;
                }
                if (mainSeedingType == MainSeedingType.EnteredRacePosition)
                {
                    qualifyingRaceEntryBestPosition = finalResults.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault()?.Position;
                }
                if (mainSeedingType == MainSeedingType.SeriesPosition)
                {
                    qualifyingRaceEntryBestPosition = seriesResultViewModels.Where(x => x.DriverLID == eventRegistration.DriverLID && x.RaceClassLID == eventRegistration.RaceClassLID).FirstOrDefault()?.Position;
                }

                // Shared, unfiltered lists such as rounds, races, raceEntries and all
                // eventRegistrations are passed to every model. The qualifying entries are the
                // only per-registration subset.
                EventSeedingViewModel eventSeedingViewModel = new EventSeedingViewModel(eventRoundTypePointRule, eventRegistration, driver, raceClass, country, driverRaceClassCarInformation, driverMembership, rounds, races, raceEntries, qualifyingRaceEntriesForRegistration, (MainSeedingType)mainSeedingType, (long)bestRoundsCount, qualifyingRaceEntryBestPosition, eventRoundTypePositionPoints, eventRegistrations);

                eventSeedingViewModels.Add(eventSeedingViewModel);
            }

            // Calculate and Set Main Seeding Tie Breakers
            // Generate Max Points
            decimal maxPoints = new decimal();
            // maxPoints stays 0 when there are no models. A model with null or empty round results
            // counts as 0, so with round results of 30 and 45 elsewhere the maximum is 45.
            if (eventSeedingViewModels != null && eventSeedingViewModels.Count > 0)
            {
                maxPoints = eventSeedingViewModels.Max(x => x.EventMainSeedingRoundResultViewModels != null ? (x.EventMainSeedingRoundResultViewModels.Count != 0 ? x.EventMainSeedingRoundResultViewModels.Max(y => y.Points) : 0) : 0);
            }
            // Generate Max Finishing Position
            long maxFinishingPosition = 1;
            // The maximum starts at 1, so it stays 1 when no model has round results. With
            // finishing positions of 8 and 12 it becomes 12.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                if (eventSeedingViewModel.EventMainSeedingRoundResultViewModels != null && eventSeedingViewModel.EventMainSeedingRoundResultViewModels.Count != 0)
                {
                    if (maxFinishingPosition < eventSeedingViewModel.EventMainSeedingRoundResultViewModels.Max(x => x.FinishingPosition))
                    {
                        maxFinishingPosition = eventSeedingViewModel.EventMainSeedingRoundResultViewModels.Max(x => x.FinishingPosition);
                    }
                }
            }

            // Each model gets the same two maxima, so tie-breakers are computed on one scale
            // across all classes. This step runs before the split and sort below.
            foreach (EventSeedingViewModel eventSeedingViewModel in eventSeedingViewModels)
            {
                eventSeedingViewModel.CalculateMainSeedingTieBreakers(eventRoundTypePointRule, (MainSeedingTieBreakerRule)mainSeedingTieBreakerRule, maxPoints, maxFinishingPosition);
            }

            List<EventSeedingViewModel> eventSeedingViewModelsToRemoveOut = FilterOutNullEventMainSeedingResults((MainSeedingType)mainSeedingType, eventSeedingViewModels, out List<EventSeedingViewModel> eventSeedingViewModelsForDNF);

            // Only this group is marked and sorted. Models in the other groups are shuffled
            // instead and never pass through SortEventMainSeedingViewModels.
            MarkSortedEventSeedingViewModels(eventSeedingViewModelsToRemoveOut);
            eventSeedingViewModelsToRemoveOut = SortEventMainSeedingViewModels(dbEvent, classRaceCreationType, classRaceCreationGroupingType, eventRoundTypePointRule, eventSeedingViewModelsToRemoveOut, (MainSeedingType)mainSeedingType, (MainSeedingTieBreakerRule)mainSeedingTieBreakerRule);
            // The remainder is split once more: the returned list is placed last, and the out list
            // is placed directly after the sorted group.
            eventSeedingViewModelsForDNF = FilterOutDNFEventMainSeedingResults((MainSeedingType)mainSeedingType, eventSeedingViewModelsForDNF, out List<EventSeedingViewModel> eventSeedingViewModelsForNoShow);

            // Shuffle DNF's
            ShuffleList(eventSeedingViewModelsForNoShow);
            eventSeedingViewModelsToRemoveOut.AddRange(eventSeedingViewModelsForNoShow);

            // Shuffle Else List but First Time Registrations go to back based on event setting
            if (isLateRegistrationSortedToTheBack == true)
            {
                // A null IsLate counts as on time, because only an explicit true sends a
                // registration to the late group.
                List<EventSeedingViewModel> eventSeedingViewModelsOnTime = eventSeedingViewModelsForDNF.Where(x => x.EventRegistration.IsLate != true).ToList();
                List<EventSeedingViewModel> eventSeedingViewModelsSortedLate = eventSeedingViewModelsForDNF.Where(x => x.EventRegistration.IsLate == true).ToList();

                ShuffleList(eventSeedingViewModelsOnTime);
                ShuffleList(eventSeedingViewModelsSortedLate);

                // On-time models are shuffled only among themselves, so every late registration
                // ends up behind every on-time one.
                eventSeedingViewModelsToRemoveOut.AddRange(eventSeedingViewModelsOnTime);
                eventSeedingViewModelsToRemoveOut.AddRange(eventSeedingViewModelsSortedLate);
            }
            else
            {
                // Without the late-registration setting, the remaining models are shuffled as a
                // single block.
                ShuffleList(eventSeedingViewModelsForDNF);
                eventSeedingViewModelsToRemoveOut.AddRange(eventSeedingViewModelsForDNF);
            }

            // Ranking runs on the assembled list, after sorting and shuffling have fixed the group
            // order.
            eventSeedingViewModelsToRemoveOut = RankEventMainSeedingViewModels(classRaceCreationType, classRaceCreationGroupingType, eventRoundTypePointRule, eventSeedingViewModelsToRemoveOut, (MainSeedingType)mainSeedingType, (MainSeedingTieBreakerRule)mainSeedingTieBreakerRule);

            // Both values are required. If either is null, no winners are moved, even when the
            // event uses super pole or a last chance qualifier.
            if (topPositionsCount != null && insertResultsAtPosition != null)
            {
                // Move Super Pole or Last Change Qualifier Winners with this Event Setting
                if (dbEvent.IsUsingSuperPole == true)
                {
                    // Super pole takes precedence: the last chance qualifier branch runs only when
                    // the event does not use super pole.
                    List<Round> superPoleRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, RoundType.SuperPole);

                    if (superPoleRounds.Count() != 0)
                    {
                        // This recursive call seeds super pole results for the same classes as one
                        // mixed list, counting one best round with no round cap. Its prior-event
                        // and series IDs fall back to 0.
                        List<EventSeedingViewModel> superPoleEventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(
                            eventLID,
                            ClassRaceCreationType.SingleRaceWithCombinedClasses,
                            ClassRaceCreationGroupingType.MixingTogether,
                            raceClassLIDs,
                            superPoleMainSeedingType,
                            isLateRegistrationSortedToTheBack,
                            1,
                            null,
                            RoundType.SuperPole,
                            superPoleMainSeedingTieBreakerRule
                        );

                        // The current ranked list is reordered using the super pole seeding,
                        // counting topPositionsCount winners and inserting them at
                        // insertResultsAtPosition.
                        eventSeedingViewModelsToRemoveOut = SeedingHelper.MoveSuperPoleWinnersToXPosition(eventSeedingViewModelsToRemoveOut, superPoleEventSeedingViewModels, (int)topPositionsCount, (int)insertResultsAtPosition);
                    }
                }
                else if (dbEvent.IsUsingLastChanceQualifier == true)
                {
                    List<Round> lastChangeQualifierRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(eventLID, RoundType.LastChangeQualifier);

                    if (lastChangeQualifierRounds.Count() != 0)
                    {
                        // This mirrors the super pole call but uses the LastChangeQualifier round
                        // type, along with its own seeding type and tie-breaker rule.
                        List<EventSeedingViewModel> lastChangeQualifierEventSeedingViewModels = SeedingHelper.GenerateEventMainSeedingViewModels(
                            eventLID,
                            ClassRaceCreationType.SingleRaceWithCombinedClasses,
                            ClassRaceCreationGroupingType.MixingTogether,
                            raceClassLIDs,
                            lastChangeQualifierMainSeedingType,
                            isLateRegistrationSortedToTheBack,
                            1,
                            null,
                            RoundType.LastChangeQualifier,
                            lastChangeQualifierMainSeedingTieBreakerRule
                        );

                        // The same move helper places the last chance qualifier winners, using the
                        // same count and insert position.
                        eventSeedingViewModelsToRemoveOut = SeedingHelper.MoveSuperPoleWinnersToXPosition(eventSeedingViewModelsToRemoveOut, lastChangeQualifierEventSeedingViewModels, (int)topPositionsCount, (int)insertResultsAtPosition);
                    }
                }

            }

            // Take Driver Limitines from Race Options
            eventSeedingViewModelsToRemoveOut = SeedingHelper.TakeDriverLimitsPerClass(
                classRaceCreationType,
                classRaceCreationGroupingType,
                eventSeedingViewModelsToRemoveOut,
                seedStartingFromPosition,
                driverWestRegionLimitCount,
                driverEastRegionLimitCount,
                driverLimitCount);

            // Resort Into Updated Race Class List
            List<EventSeedingViewModel> eventSeedingViewModelsToDisplay = new List<EventSeedingViewModel>();

            // A single mixed race keeps the combined ranked order. Otherwise the list is rebuilt
            // class by class in the order of the event's class settings.
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses && classRaceCreationGroupingType == ClassRaceCreationGroupingType.MixingTogether)
            {
                eventSeedingViewModelsToDisplay.AddRange(eventSeedingViewModelsToRemoveOut);
            }
            else
            {
                // A model whose class has no EventRaceClassSetting for this event is not copied
                // into the returned list.
                List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

                foreach (EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
                {
                    // Where keeps the existing order, so the ranking within each class is kept
                    // after regrouping.
                    eventSeedingViewModelsToDisplay.AddRange(eventSeedingViewModelsToRemoveOut.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList());
                }
            }

            // The result is a new list, but it holds the same model instances built above.
            return eventSeedingViewModelsToDisplay;
        }

        #endregion
    }
}
