/*
 * Builds the heat races of a round from a prepared seeding plan, one class at a time in the
 * event's class order, and fills each new heat with entries for the drivers picked by seed number.
 * For each class it first creates one race per seeding race view model and saves them, then walks
 * those view models again to match each to its new race and add entries. Each entry gets a grid
 * position, a car number and a video frequency, and can reuse the car number and frequency the
 * driver had in the prior round. The races list is shared across classes, so every class's order
 * numbers continue from those already in the round.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Writes races and entries straight through the data manager and returns nothing; a null
        /// seeding list is treated as empty, while an empty seeding race list ends the method
        /// before anything is created.
        /// </summary>
        private static void GenerateHeatRacesByFENNELIXDriverRanking(long eventLID, long roundLID, List<EventSeedingViewModel> eventSeedingViewModels, List<SeedingRaceViewModel> seedingRaceViewModels, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies)
        {
            List<Race> races = new List<Race>();

            // Active races already in the round seed the running list, so new heats are numbered
            // after them.
            List<Race> existingRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);

            races.AddRange(existingRaces);

            // With no seeding view models, heats are still created, but no entries can be placed
            // because every seed number will exceed the empty class list.
            if (eventSeedingViewModels == null)
            {
                eventSeedingViewModels = new List<EventSeedingViewModel>();
            }

            // Nothing is created when there are no seeding races at all, although the existing
            // races have already been read.
            if (seedingRaceViewModels.Count == 0)
            {
                return;
            }

            // Entries from the prior round give each driver's earlier car number and video
            // frequency; only the first entry found per registration is used below.
            List<RaceEntry> priorRoundRaceEntries = GetLastRoundRaceEntries(roundLID);

            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);

            // Classes are handled in this order, so it sets which class's heats get the lower race
            // class order numbers.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

            foreach (var eventRaceClassSetting in eventRaceClassSettings)
            {
                List<Race> racesCreated = new List<Race>();

                List<EventRegistration> eventRegistrationsForEventRaceClass = eventSeedingViewModels.Select(x => x.EventRegistration).ToList().Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();

                // Each seeding race view model of this class becomes exactly one new heat.
                List<SeedingRaceViewModel> seedingRaceViewModelsForClass = seedingRaceViewModels.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();

                long heatsToCreateCount = seedingRaceViewModelsForClass.Count;

                // This counts every race collected so far across all classes, not only this class:
                // the round's existing races plus the heats created for earlier classes in this
                // loop.
                long existingRaceCountForClass = races.Count;

                using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // Heats are created in descending order: createCount runs from
                    // heatsToCreateCount down to 1. With 4 races already collected and 3 heats,
                    // the loop creates race class order numbers 7, 6, 5 with round race order
                    // numbers 3, 2, 1.
                    for (long i = 0; i < heatsToCreateCount; i++)
                    {
                        long createCount = heatsToCreateCount - i;

                        Race newRace = ScoringEngineGlobal.DataManager.CreateRace(
                            true /*isActive*/,
                            null /*name*/,
                            null /*address*/,
                            null /*city*/,
                            false /*isFinished*/,
                            true /*enableParticipantPageSettings*/,
                            1 /*successfulLapsLimit*/,
                            1 /*lapsLimit*/,
                            StagingRowOrderType.FinishFSGStartRoster,
                            RaceType.Standard,
                            null /*organizerUsername*/,
                            null,
                            1,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            roundLID /*roundLID*/,
                            eventRaceClassSetting.RaceClassLID /*raceClassLID*/,
                            existingRaceCountForClass + createCount /*raceClassOrderNumber*/,
                            createCount /*roundRaceOrderNumber*/,
                            heatsToCreateCount /*roundRaceClassHeatCount*/,
                            false /*roundRaceClassFromTransfer*/,
                            false,
                            null /*raceStartDateTime*/,
                            null /*raceImageFilename*/,
                            null /*raceLifetimeRuntimeSeconds*/,
                            null /*raceLifetimeBestLapTimeSeconds*/,
                            null,
                            null /*lapMode*/,
                            null,
                            null,
                            null /*headsUpFirstLapType*/,
                            null /*lapCountMinimum*/,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null /*splitEnforcementType*/,
                            null /*accumulateAdjustedRaceTimeAfterManualTimerReset*/,
                            null /*raceTimeIsWeightedRaceTime*/,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null /*raceClassSortingType*/,
                            null,
                            null,
                            null /*raceSortingType*/,
                            null,
                            null,
                            null /*startType*/,
                            null,
                            null /*lengthType*/,
                            null,
                            null,
                            null,
                            false,
                            null,
                            null,
                            null,
                            null,
                            null,
                            scoringEngineDbContext
                            );

                        racesCreated.Add(newRace);
                    }

                    // Entries below refer to raceCreated.LID, so the new races are saved before
                    // any entry is built for them.
                    scoringEngineDbContext.SaveChanges();

                    // This class's seeding view models keep their input order, and a seed number
                    // is a 1-based position in this filtered list, not in the full list.
                    List<EventSeedingViewModel> eventSeedingViewModelsForCurrentRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();

                    foreach (var seedingRaceViewModelForCurrentRaceClass in seedingRaceViewModelsForClass)
                    {
                        // A seeding race without seed numbers still has its heat created, but the
                        // heat is left without entries.
                        if (seedingRaceViewModelForCurrentRaceClass.SeedNumbers != null)
                        {
                            // The heat is found by matching the view model's RaceClassOrderNumber
                            // against the offset numbers assigned above, so the view model must
                            // carry the same offset value; when none matches, the heat gets no
                            // entries.
                            Race raceCreated = racesCreated.Where(x => x.RaceClassOrderNumber == seedingRaceViewModelForCurrentRaceClass.RaceClassOrderNumber && x.RaceClassLID == seedingRaceViewModelForCurrentRaceClass.RaceClassLID).FirstOrDefault();

                            if (raceCreated != null)
                            {
                                List<long> carNumbers = new List<long>();

                                List<EventFPVFrequency> eventFPVFrequenciesUsedInRace = new List<EventFPVFrequency>();

                                // Grid positions restart at 1 for each heat and advance only when
                                // an entry is actually created, so skipped seeds leave no gaps.
                                long currentAutomaticGridPosition = 1;

                                foreach (var seedNumber in seedingRaceViewModelForCurrentRaceClass.SeedNumbers)
                                {
                                    // Seeds beyond the class's driver count are skipped. For
                                    // example, with 5 drivers in the class, seed 6 adds nothing.
                                    if (eventSeedingViewModelsForCurrentRaceClass.Count() >= seedNumber)
                                    {
                                        // Seed 1 maps to index 0, seed 5 to index 4.
                                        EventSeedingViewModel eventSeedingViewModelForRaceClass = eventSeedingViewModelsForCurrentRaceClass[(int)seedNumber - 1];

                                        if (eventSeedingViewModelForRaceClass != null && eventSeedingViewModelForRaceClass.EventRegistration != null)
                                        {
                                            // The driver's sort position and result detail from
                                            // seeding are stored on the entry, the detail text
                                            // shortened by RestrictSeedResultLength.
                                            long seedPosition = eventSeedingViewModelForRaceClass.SortPosition;

                                            string seedResultsWithDetail = eventSeedingViewModelForRaceClass.ResultsWithDetails;

                                            RaceEntry priorRoundRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventSeedingViewModelForRaceClass.EventRegistration.LID).FirstOrDefault();

                                            // By default the car number equals the grid position,
                                            // so the first driver placed in a heat gets car 1.
                                            long carNumberTemp = currentAutomaticGridPosition;

                                            // The helper is given the numbers already taken in
                                            // this heat and the prior number, which is null for a
                                            // driver with no prior entry. Taken numbers are
                                            // tracked only in this mode.
                                            if (keepSameCarNumbers)
                                            {
                                                carNumberTemp = DetermineCanKeepCarNumberOrNewCarNumber(carNumbers, priorRoundRaceEntry?.CarNumber);

                                                carNumbers.Add(carNumberTemp);
                                            }

                                            EventFPVFrequency eventFPVFrequencyTemp = null;

                                            // Prior frequencies are tried only for drivers with a
                                            // prior entry; when keeping is off, or the driver has
                                            // no prior entry, the else branch assigns the first
                                            // free frequency instead. The helper's result is
                                            // recorded as used only when it is not null.
                                            if (keepSameEventFPVFrequencies && priorRoundRaceEntry != null)
                                            {
                                                eventFPVFrequencyTemp = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRoundRaceEntry.VideoFrequency, eventFPVFrequencies);

                                                if (eventFPVFrequencyTemp != null)
                                                {
                                                    eventFPVFrequenciesUsedInRace.Add(eventFPVFrequencyTemp);
                                                }
                                            }
                                            else
                                            {
                                                // Free means not yet used in this heat, compared by
                                                // LID, and the first one in the event's frequency
                                                // list order wins. Once every event frequency is
                                                // used in the heat, later drivers get no frequency.
                                                List<EventFPVFrequency> eventFPVFrequenciesAvailable = eventFPVFrequencies.Where(x => !eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID)).ToList();

                                                if (eventFPVFrequenciesAvailable.Count > 0)
                                                {
                                                    eventFPVFrequencyTemp = eventFPVFrequenciesAvailable[0];

                                                    eventFPVFrequenciesUsedInRace.Add(eventFPVFrequencyTemp);
                                                }
                                            }

                                            bool videoFrequencyChange = false;

                                            // A change is flagged only when the driver had a prior
                                            // entry and both frequencies are known. A prior 5800
                                            // and a new 5740 sets it; a driver with no prior entry
                                            // or no assigned frequency never does.
                                            if (priorRoundRaceEntry != null && eventFPVFrequencyTemp != null && priorRoundRaceEntry.VideoFrequency != eventFPVFrequencyTemp.Frequency)
                                            {
                                                videoFrequencyChange = true;
                                            }

                                            //create Race Entry
                                            ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                                raceCreated.LID,
                                                eventSeedingViewModelForRaceClass.EventRegistration.LID,
                                                currentAutomaticGridPosition,
                                                carNumberTemp,
                                                null /*mandatoryTransponderColor*/,
                                                null /*eventTransponderLID*/,
                                                null /*eventTransponderAssignmentLID*/,
                                                null /*eventTransponderColor*/,
                                                null,
                                                null,
                                                videoFrequencyChange,
                                                eventFPVFrequencyTemp?.Frequency,
                                                seedPosition,
                                                RestrictSeedResultLength(seedResultsWithDetail),
                                                null,
                                                false /*isSkippedEntry*/,
                                                null /*driverDisplayNameOverride*/,
                                                false /*droppedOut*/,
                                                false /*excludeStats*/,
                                                false /*includeInRaceEligibilityRequirements*/,
                                                false /*rejectStatisticContributionBestLapTime*/,
                                                null,
                                                null /*startTimeOverrideTimeSeconds*/,
                                                null,
                                                null,
                                                null /*resultsOverrideLaps*/,
                                                null /*resultsOverrideRunTimeSeconds*/,
                                                null /*resultsOverrideAverageLapTimeSeconds*/,
                                                null /*resultsOverrideAverageSuccessfulLapTimeSeconds*/,
                                                null /*resultsOverrideFastestLapTimeSeconds*/,
                                                null /*resultsOverrideConsistencyRatio*/,
                                                null /*resultsOverrideConsistencySuccessfulRatio*/,
                                                0,
                                                0,
                                                0m,
                                                0,
                                                0m,
                                                0m,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                0,
                                                null,
                                                null,
                                                null,
                                                null,
                                                null,
                                                0,
                                                0m,
                                                scoringEngineDbContext
                                            );

                                            // Moved past the entry creation so the next placed
                                            // driver gets the next grid position and, by default,
                                            // the next car number.
                                            currentAutomaticGridPosition++;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Commits this class's entries. Each class uses its own context, so classes
                    // are saved one after another.
                    scoringEngineDbContext.SaveChanges();

                    // Adding this class's heats to the shared list raises the offset that the next
                    // class's race class order numbers start from.
                    races.AddRange(racesCreated);
                }
            }
        }
    }
}
