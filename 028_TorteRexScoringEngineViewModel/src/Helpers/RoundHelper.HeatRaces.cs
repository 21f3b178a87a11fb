/*
 * Builds the heat races for one round and seeds event registrations into them. For each race
 * class, or only the first class when classes are combined, it creates one race per seeding race
 * view model in a shared DbContext and saves them. It then takes registrations in seeding order
 * and places each in a race chosen by the heat grouping type: either filling heats one after
 * another, or dealing round-robin across heats, optionally within blocks of heatGroupingCount
 * heats. For each placement it gets a car number and an FPV frequency from helpers that are given
 * the previous round's entry for the same registration, then creates the race entry. Per-race
 * lists of assigned car numbers and frequencies track filled seats and feed those helpers.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// seedingRaceViewModels must be non-null, while a null eventSeedingViewModels is allowed.
        /// heatOrderingType decides race numbering, heatGroupingType decides placement, and
        /// isUsingHeatGrouping with heatGroupingCount splits spread placement into blocks of heats.
        /// </summary>
        private static void GenerateHeatRaces(long eventLID, long roundLID, RoundType roundType, ClassRaceCreationType classRaceCreationType, HeatSeedingType heatSeedingType,
            List<EventSeedingViewModel> eventSeedingViewModels, List<SeedingRaceViewModel> seedingRaceViewModels, HeatOrderingType heatOrderingType,
            HeatGroupingType heatGroupingType, bool isUsingHeatGrouping, int heatGroupingCount, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies)
        {
            List<Race> allRacesForRound = new List<Race>();
            // The round's existing active races offset the order numbers of the new ones. The list
            // grows as each class adds races, so later classes are numbered after earlier ones.
            allRacesForRound.AddRange(ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID));

            // A null list is treated as empty, so the races are still created but no registrations
            // are seeded into them.
            if (eventSeedingViewModels == null)
            {
                eventSeedingViewModels = new List<EventSeedingViewModel>();
            }

            // Cancel if no seeding race view models
            if (seedingRaceViewModels.Count == 0)
            {
                return;
            }

            // Get the race entries from the last round
            List<RaceEntry> lastRoundRaceEntriesActive = GetLastRoundRaceEntries(roundLID);

            // Get the race classes
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses)
            {
                // In combined mode only the first setting (by order number) is kept, so one set of
                // races is built for every class.
                eventRaceClassSettings = new List<EventRaceClassSetting>() { eventRaceClassSettings.First() };
            }

            // Create the race for each race class
            foreach (EventRaceClassSetting eventRaceClassSetting in eventRaceClassSettings)
            {
                // Races created for this race class
                List<Race> racesForRaceClass = new List<Race>();

                // Get the registrations by events by order number
                List<EventRegistration> eventRegistrationsForRaceClass = eventSeedingViewModels.Select(x => x.EventRegistration).ToList().Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();
                // Combined mode takes every registration regardless of class, but the seeding race
                // view models below are still filtered by the first setting's RaceClassLID, so all
                // pilots share that class's races.
                if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses)
                {
                    eventRegistrationsForRaceClass = eventSeedingViewModels.Select(x => x.EventRegistration).ToList();
                }

                // Alias seeding race view models
                List<SeedingRaceViewModel> aliasSeedingRaceViewModels = seedingRaceViewModels.Where(x => x.RaceClassLID == eventRaceClassSetting.RaceClassLID).ToList();
                // Reversed so the index maps to a race number through heatOrderingType. Example
                // with 4 races: the second view model moves to index 2; LowestToHighest numbers it
                // 4-2=2, and HighestToLowest numbers it 2+1=3.
                aliasSeedingRaceViewModels.Reverse();

                long totalRaceCount = aliasSeedingRaceViewModels.Count;
                // Taken before this class's races are added, so each new race's order number is
                // this offset plus its race number.
                long numberOfRacesCreatedCount = allRacesForRound.Count;
                // One context per class: races are created and saved in it first, then the entries
                // are added and saved once at the end.
                using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    for (long i = 0; i < totalRaceCount; i++)
                    {
                        // Race number within the class; it stays 0 if heatOrderingType matches
                        // neither case. Example with totalRaceCount 4 and 3 earlier races:
                        // LowestToHighest gives i=0 number 4 and order number 7, while
                        // HighestToLowest gives i=0 number 1 and order number 4.
                        long aliasIFlipFlopped = 0;
                        switch (heatOrderingType)
                        {
                            case HeatOrderingType.LowestToHighest:
                                aliasIFlipFlopped = totalRaceCount - i;
                                break;
                            case HeatOrderingType.HighestToLowest:
                                aliasIFlipFlopped = i + 1;
                                break;
                        }

                        Race race = ScoringEngineGlobal.DataManager.CreateRace(
                            true, // IsActive
                            null,
                            null,
                            null,
                            false,
                            true,
                            1, // NumberOfLapsRequired
                            1, // PositionFromPreviousRace
                            StagingRowOrderType.Default, // StagingRowOrderType
                            RaceType.Heat, // RaceType
                            null,
                            null,
                            1,
                            null, null, null, null, null, null, null, null, null, null, null,
                            roundLID,
                            eventRaceClassSetting.RaceClassLID,
                            numberOfRacesCreatedCount + aliasIFlipFlopped,
                            aliasIFlipFlopped,
                            totalRaceCount,
                            false,
                            false,
                            null,
                            null,
                            null, null, null, null, null, null, null, null,
                            null, null, null, null, null, null, null, null,
                            null, null, null, null, null, null, null, null,
                            null, null, null, null, null, null, null, null,
                            null, null, null, null, null, null, null, null,
                            null, null, null, null, null, null, null, null,
                            false,
                            null,
                            null,
                            null,
                            null,
                            null,
                            context
                        );
                        // Added in loop order, so racesForRaceClass[i] is the race built for
                        // aliasSeedingRaceViewModels[i], whose DriversInRace caps that race's
                        // seats.
                        allRacesForRound.Add(race);
                        racesForRaceClass.Add(race);
                    }
                    // Save changes
                    context.SaveChanges();

                    // Seed the event registrations into the races

                    // Create heat grouping
                    List<List<long>> groupedEventRegistrationsByRace = new List<List<long>>();
                    // One list per race holding the car numbers already placed in it. Its Count is
                    // the number of filled seats, and the list is passed to AssignCarNumber.
                    foreach (SeedingRaceViewModel seedingRaceViewModel in aliasSeedingRaceViewModels)
                    {
                        groupedEventRegistrationsByRace.Add(new List<long>());
                    }

                    // Get the event FPV frequencies
                    List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
                    // Per race, the frequencies already handed out, passed to
                    // AssignEventFPVFrequency together with the event's full list.
                    List<List<EventFPVFrequency>> groupedEventFPVFrequenciesByRace = new List<List<EventFPVFrequency>>();
                    foreach (SeedingRaceViewModel seedingRaceViewModel in aliasSeedingRaceViewModels)
                    {
                        groupedEventFPVFrequenciesByRace.Add(new List<EventFPVFrequency>());
                    }

                    // Index of the race that takes the next registration. Spread mode starts at
                    // the last index so its first advance wraps to the range start, which puts the
                    // top seed in race index 0.
                    int eventRegPtr = 0;
                    switch (heatGroupingType)
                    {
                        case HeatGroupingType.TopDriversGroupedTogether:
                            eventRegPtr = 0;
                            break;
                        case HeatGroupingType.TopDriversSpreadAcrossRaces:
                            eventRegPtr = aliasSeedingRaceViewModels.Count - 1;
                            break;
                        default:
                            eventRegPtr = 0;
                            break;
                    }

                    // Without heat grouping, the spread range covers every race, from 0 to
                    // totalRaceCount - 1.
                    long outerLoopCount = 1;
                    long innerLoopCount = totalRaceCount;
                    int passOneInnerLoopStart = 0;
                    int passOneInnerLoopEnd = (int)totalRaceCount - 1;
                    if (isUsingHeatGrouping)
                    {
                        // Example: 10 races with heatGroupingCount 4 give 3 blocks of 4 slots, and
                        // the last block holds only races 8 and 9.
                        outerLoopCount = (int)Math.Ceiling(((decimal)totalRaceCount / (decimal)heatGroupingCount));
                        innerLoopCount = heatGroupingCount;
                    }

                    // In the loop below, this dictates whether we can assign the competitor a seeded spot in any heat
                    bool canAssignSpotAnywhere = false;

                    // Registrations are taken from the front of the list in seeding order and
                    // removed once placed, so the loop ends when all are seated.
                    while (eventRegistrationsForRaceClass.Count > 0)
                    {
                        EventRegistration eventRegistration = eventRegistrationsForRaceClass[0];
                        canAssignSpotAnywhere = false;
                        // Any other grouping type matches no case, so the registration goes to the
                        // race at the current pointer without a seat check.
                        switch (heatGroupingType)
                        {
                            // TopDriversGroupedTogether
                            // | Heat #1 | Heat #2 | Heat #3 | Heat #4 |
                            // |    1    |    5    |    9    |    13   |
                            // |    2    |    6    |    10   |    14   |
                            // |    3    |    7    |    11   |    15   |
                            // |    4    |    8    |    12   |    16   |
                            case HeatGroupingType.TopDriversGroupedTogether:
                                // The pointer only moves forward. Each race is filled up to its
                                // DriversInRace before the next one gets anyone, and the pointer
                                // never returns to an earlier race.
                                while (!canAssignSpotAnywhere)
                                {
                                    if (groupedEventRegistrationsByRace[eventRegPtr].Count < aliasSeedingRaceViewModels[eventRegPtr].DriversInRace)
                                    {
                                        canAssignSpotAnywhere = true;
                                        break;
                                    }
                                    eventRegPtr++;
                                }
                                break;
                            // TopDriversSpreadAcrossRaces
                            // | Heat #1 | Heat #2 | Heat #3 | Heat #4 |
                            // |    4    |    3    |    2    |    1    |
                            // |    8    |    7    |    6    |    5    |
                            // |    12   |    11   |    10   |    9    |
                            // |    16   |    15   |    14   |    13   |
                            case HeatGroupingType.TopDriversSpreadAcrossRaces:
                                // Finds the first block of heatGroupingCount races that still has
                                // an open seat and limits the round-robin to that block, so top
                                // seeds fill one block before later blocks are touched.
                                if (isUsingHeatGrouping)
                                {
                                    // 1.) Calculate the passOne start and end to support the heat grouping for assigning drivers (prevents dead seats)
                                    // This makes sure we don't have extra seats for the last grouping of heats (due to a possible chunk of races not being divisible by the heat grouping count)
                                    long passOneIndexStartGroup = 0;
                                    long numOfRacesToProcess = 0;
                                    for (long i = 0; i < outerLoopCount; i++)
                                    {
                                        passOneIndexStartGroup = i;
                                        for (int j = 0; j < innerLoopCount; j++)
                                        {
                                            // Find the first heat group that we can assign an event registration to (open seat)
                                            if (groupedEventRegistrationsByRace[(int)(i * innerLoopCount) + j].Count < aliasSeedingRaceViewModels[(int)(i * innerLoopCount) + j].DriversInRace)
                                            {
                                                // Setting i to outerLoopCount also ends the outer
                                                // loop, leaving passOneIndexStartGroup on the block
                                                // that has the open seat.
                                                i = outerLoopCount;
                                                break;
                                            }
                                        }
                                    }

                                    // This gives us the heat grouping count for the last group
                                    numOfRacesToProcess = totalRaceCount - (passOneIndexStartGroup * heatGroupingCount);

                                    // Calculate how this will be used in the PASS ONE descending loop below
                                    passOneInnerLoopStart = (int)(passOneIndexStartGroup * heatGroupingCount);
                                    // Example with 10 races and blocks of 4, once blocks 0 and 1
                                    // are full: start is 8 and numOfRacesToProcess is 2, so the
                                    // end is 8+2-1=9 and only races 8 and 9 rotate.
                                    passOneInnerLoopEnd = passOneInnerLoopStart + (int)Math.Min(heatGroupingCount, numOfRacesToProcess) - 1;
                                }

                                while (!canAssignSpotAnywhere)
                                {
                                    // Round-robin step: advance until the range end, then wrap to
                                    // its start, repeating past races whose seats are full. With 4
                                    // open races this visits 0, 1, 2, 3, 0, 1 and so on.
                                    if (eventRegPtr < passOneInnerLoopEnd)
                                    {
                                        eventRegPtr++;
                                    }
                                    else
                                    {
                                        eventRegPtr = passOneInnerLoopStart;
                                    }

                                    if (groupedEventRegistrationsByRace[eventRegPtr].Count < aliasSeedingRaceViewModels[eventRegPtr].DriversInRace)
                                    {
                                        canAssignSpotAnywhere = true;
                                    }
                                }
                                break;
                        }

                        // Assign the event registration into its heat group position
                        List<long> eventRegistrationsForRace = groupedEventRegistrationsByRace[eventRegPtr];
                        List<EventFPVFrequency> eventFPVFrequenciesForRace = groupedEventFPVFrequenciesByRace[eventRegPtr];
                        // Number of seats filled before this one; plus one, it becomes the entry's
                        // position in the race.
                        long groupedCarNumberCount = eventRegistrationsForRace.Count;
                        // Sort the heat #'s so that the top racer by seed number will be at the top of the heat
                        EventSeedingViewModel eventSeedingViewModel = eventSeedingViewModels.Where(x => x.EventRegistration == eventRegistration).FirstOrDefault();
                        // The seeding view model is matched by comparing the registration object
                        // itself. Without a match, or when RenderSeedResultDisplay returns null,
                        // the entry gets no sort position.
                        long? candidateSortPosition = eventSeedingViewModel?.SortPosition;
                        string displaySeedResult = RenderSeedResultDisplay(roundType, heatSeedingType, eventSeedingViewModel);
                        if (displaySeedResult == null)
                        {
                            candidateSortPosition = null;
                        }
                        // AssignCarNumber receives the keep flag, the previous round's entries and
                        // the car numbers already in this race. The result is recorded so later
                        // pilots placed in this race are assigned against it.
                        long carNumberForHeatRace = AssignCarNumber(keepSameCarNumbers, lastRoundRaceEntriesActive, eventRegistrationsForRaceClass[0].LID, eventRegistrationsForRace);
                        groupedEventRegistrationsByRace[eventRegPtr].Add(carNumberForHeatRace);
                        // We need the last round race entry to "pass" along the frequency (if not null)
                        RaceEntry lastRoundRaceEntry = lastRoundRaceEntriesActive.Where(x => x.EventRegistrationLID == eventRegistration.LID).FirstOrDefault();
                        // The previous round's entry for the same pilot is looked up by registration,
                        // so it can be null for a new pilot.
                        EventFPVFrequency eventFPVFrequencyForHeatRace = AssignEventFPVFrequency(keepSameEventFPVFrequencies, lastRoundRaceEntry, eventFPVFrequenciesForRace, eventFPVFrequencies);
                        // Only a non-null frequency is recorded, so a pilot without one takes no
                        // frequency slot in this race.
                        if (eventFPVFrequencyForHeatRace != null)
                        {
                            groupedEventFPVFrequenciesByRace[eventRegPtr].Add(eventFPVFrequencyForHeatRace);
                        }

                        // Determine if a frequency has been changed
                        bool hasBeenManuallyChanged = false;
                        // An entry is flagged only when the pilot has a previous-round entry, a
                        // frequency was assigned, and the two frequencies differ, so a new pilot
                        // is never flagged.
                        if (lastRoundRaceEntry != null && eventFPVFrequencyForHeatRace != null)
                        {
                            hasBeenManuallyChanged = lastRoundRaceEntry.VideoFrequency != eventFPVFrequencyForHeatRace.Frequency;
                        }

                        // Uses racesForRaceClass[eventRegPtr].LID, which is why the races were
                        // saved first. The entry goes into the same context and is saved after the
                        // loop.
                        ScoringEngineGlobal.DataManager.CreateRaceEntry(
                            racesForRaceClass[eventRegPtr].LID, // RaceLID
                            eventRegistrationsForRaceClass[0].LID, // EventRegistrationLID
                            groupedCarNumberCount + 1,
                            carNumberForHeatRace,
                            null,
                            null,
                            null,
                            null,
                            null,
                            null,
                            hasBeenManuallyChanged, // VideoFrequencyHasBeenManuallyChanged
                            eventFPVFrequencyForHeatRace?.Frequency, // VideoFrequency
                            candidateSortPosition, // SortPosition
                            RestrictSeedResultLength(displaySeedResult), // SortDisplay
                            null,
                            false,
                            null,
                            false,
                            false,
                            false,
                            false,
                            null, null, null, null, null, null, null, null, null, null, null,
                            0,
                            0,
                            0m,
                            0,
                            0m,
                            0m,
                            null, null, null, null, null, null, null, null, null, null, null,
                            0,
                            null, null, null, null, null,
                            0,
                            0m,
                            context
                        );

                        // Removing the placed registration moves the next seed to index 0 for the
                        // following pass.
                        eventRegistrationsForRaceClass.Remove(eventRegistrationsForRaceClass[0]);
                    }
                    // Save changes
                    context.SaveChanges();
                }
            }
        }
    }
}
