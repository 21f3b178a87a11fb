/*
 * Builds the races and race entries for one round of mains from seeding data, class by class in
 * the event's class-setting order. For each class it opens its own database context and creates
 * races in one of three shapes: lettered group mains, a ladder of fractions, or bracket
 * seeding-selection races. It saves those races, then places registrations into them with a
 * staging row, car number, video frequency and seed details, and saves again. Prior-round entries
 * and the event's frequency pool are loaded once and shared by every class, so drivers can keep a
 * car number or frequency across rounds. The races of all classes are gathered and passed together
 * to OrderSplitMainsRaces at the end.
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
        /// Each SeedingRaceViewModel stands for one race to create for its class. In the letter and
        /// ladder paths its DriversInRace sets how many queued registrations that race takes. In
        /// the seeding path its SeedNumbers pick registrations by seed. A class whose main type
        /// matches none of the three handled values still opens a context but creates nothing.
        /// </summary>
        private static void GenerateMainsRaces(long eventLID, long roundLID, ClassRaceCreationType classRaceCreationType, List<EventSeedingViewModel> eventSeedingViewModels, List<SeedingRaceViewModel> seedingRaceViewModels, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies, MainOrderSplitting createRoundMainOrderSplitting)
        {
            // Collects races from every class for the single ordering and splitting call at the
            // end. A class's races are appended only after its branch has finished.
            List<Race> generatedRaces = new List<Race>();
            // Loaded once for the whole call. Each placement below looks up a registration here to
            // reuse its prior car number and video frequency; a registration with no prior entry
            // falls back to fresh values.
            List<RaceEntry> priorRoundRaceEntries = GetLastRoundRaceEntries(roundLID);
            // The event's frequency pool. Its list order decides which frequency a driver gets
            // when no prior one is kept, because the first unused one is taken.
            List<EventFPVFrequency> eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);
            // Classes are processed in the order this returns, so earlier classes' races come
            // first in generatedRaces.
            List<EventRaceClassSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            // In combined mode only one class setting survives: the one for the class of the first
            // seeding race. With no seeding races the full list is kept.
            if (classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses && seedingRaceViewModels.Count > 0)
            {
                // First throws InvalidOperationException when no setting has that class LID, so
                // the first seeding race must belong to a configured class.
                eventRaceClassMainSettings = new List<EventRaceClassSetting>() { eventRaceClassMainSettings.Where(x => x.RaceClassLID == seedingRaceViewModels[0].RaceClassLID).First() };
            }
            // Each class is handled on its own, with its own race list, registration queue and
            // database context.
            foreach (EventRaceClassSetting eventRaceClassMainSetting in eventRaceClassMainSettings)
            {
                // Races created for this class only. The entry placement below searches this list
                // and never looks at races of other classes.
                List<Race> generatedRacesFromClass = new List<Race>();
                // Queue of this class's registrations in the order of eventSeedingViewModels.
                // Placement consumes it from the front, so that order is the seeding order in
                // which drivers are dealt out.
                List<EventRegistration> eventRegistrationsForRaceClass = eventSeedingViewModels.Select(x => x.EventRegistration).Where(x => x.RaceClassLID == eventRaceClassMainSetting.RaceClassLID).ToList();
                if(classRaceCreationType == ClassRaceCreationType.SingleRaceWithCombinedClasses)
                {
                    // Combined mode drops the class filter, so every registration in the seeding
                    // list goes into the single surviving class's races. The seeding-selection
                    // path does not read this queue; it filters the seeding view models by class
                    // itself.
                    eventRegistrationsForRaceClass = eventSeedingViewModels.Select(x => x.EventRegistration).ToList();
                }
                // Even in combined mode this stays filtered by the surviving class, which is the
                // class of the first seeding race.
                List<SeedingRaceViewModel> seedingRaceViewModelsForRaceClass = seedingRaceViewModels.Where(x => x.RaceClassLID == eventRaceClassMainSetting.RaceClassLID).ToList();
                // Holds the count of this class's seeding races. In lettered mains it is the
                // number of letters created; in a ladder it is the number of ladder races.
                long numberOfRounds = seedingRaceViewModelsForRaceClass.Count;
                // All writes for this class go through this context, which is disposed when the
                // class is finished. Each SaveChanges below therefore commits only this class's
                // work.
                using (var entities = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    //Create Mains (Races for the round we are in)
                    if (eventRaceClassMainSetting.MainType == MainType.SinglesLetterMains)
                    {
                        // Per-letter overrides of how many group races a letter gets, ordered by
                        // letter ordering. Letters without an entry use the class default.
                        List<EventRaceClassMainSetting> eventRaceClassMainTypes = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(eventRaceClassMainSetting.LID);

                        // Letters are walked from A using
                        // RaceHelper.GetNextMainLadderFractionAddIsOdd's sibling
                        // GetNextMainLetterAlphabetically, one letter per seeding race.
                        string mainLetterRaceCreation = "A";
                        for (long i = 0; i < numberOfRounds; i++)
                        {
                            // Number of group races that share this letter. Example: if A has a
                            // setting with NumberOfMains 2, B has none, and the default is 1, then
                            // A gets two races numbered 1 and 2 of 2, and B gets one race, 1 of 1.
                            long countNumberOfGroups = 0;

                            // FirstOrDefault takes the earliest setting for the letter in the
                            // letter ordering, so a duplicated letter uses only that entry.
                            var thisMainLetterGroup = eventRaceClassMainTypes.Where(x => x.Letter == mainLetterRaceCreation).FirstOrDefault();
                            if (thisMainLetterGroup != null)
                            {
                                countNumberOfGroups = thisMainLetterGroup.NumberOfMains;
                            }
                            else
                            {
                                // Class-wide default group count for letters that have no setting
                                // of their own.
                                countNumberOfGroups = eventRaceClassMainSetting.MainDefaultNumberOfMains;
                            }
                            // A count of zero creates no race for the letter. The placement loop
                            // later still removes that letter's drivers from the queue without
                            // giving them an entry.
                            for (long j = 0; j < countNumberOfGroups; j++)
                            {
                                // Creates a bracket race labelled with the letter, its group
                                // number j + 1 and the group count. The remaining result fields
                                // are passed as null, zero or false.
                                Race createdRace = ScoringEngineGlobal.DataManager.CreateRace(
                                    true, null, null, null, false, true, 1, 1,
                                    StagingRowOrderType.CarNumber,  //The staging area hasn't been filled yet so we'll set it to car number
                                    RaceType.BracketRace,
                                    mainLetterRaceCreation, j + 1, countNumberOfGroups, null, null,
                                    null, null, null, null, null, null, null, null, null,
                                    roundLID, eventRaceClassMainSetting.RaceClassLID,
                                    0, 0, 0, false, false,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    false,
                                    null, null, null, null, null,
                                    entities);

                                generatedRacesFromClass.Add(createdRace);
                            }
                            // Advances the letter for the next seeding race. The entry loop below
                            // starts again from A with the same helper, so both walks produce the
                            // same letter sequence.
                            mainLetterRaceCreation = RaceHelper.GetNextMainLetterAlphabetically(mainLetterRaceCreation);
                        }

                        // Saves the races before any entries are created, because the entries
                        // below reference raceToPlacePlayersIn.LID.
                        entities.SaveChanges();

                        //Create Player Pool
                        string mainLetterRaceEntryCreation = "A";
                        // Index into the class's seeding races, advanced once per letter alongside
                        // mainLetterRaceEntryCreation. The Nth letter therefore takes
                        // DriversInRace from the Nth seeding race.
                        int iRace = 0;
                        // Each pass handles one letter and removes numberOfPlayersPerRace
                        // registrations from the front of the queue; the loop ends once the queue
                        // is empty. Example: 10 registrations with letters taking 4, 4 and 2
                        // finish after letters A, B and C.
                        while (eventRegistrationsForRaceClass.Count > 0)
                        {
                            // All group races created for the current letter, in creation order.
                            List<Race> racesToPlacePlayersIn = generatedRacesFromClass.Where(x => x.MainLetter == mainLetterRaceEntryCreation).ToList();
                            // Indexed by iRace, so there must be at least as many seeding races as
                            // letters needed to empty the queue, or the indexer throws.
                            long numberOfPlayersPerRace = seedingRaceViewModelsForRaceClass[iRace].DriversInRace;
                            // Every race with the current letter is filled starting from the front
                            // of the same queue, because the queue is shortened only after the
                            // loop over this letter's races ends.
                            foreach (Race raceToPlacePlayersIn in racesToPlacePlayersIn)
                            {
                                // Car numbers already given out in this race, passed to the
                                // car-number helper together with the prior number. It is reset
                                // for each race, so only this race's numbers are passed.
                                List<long> assignedCarNumbers = new List<long>();
                                // Frequencies already taken in this race. It is reset for each
                                // race, so the same frequency can appear again in another race.
                                List<EventFPVFrequency> eventFPVFrequenciesUsedInRace = new List<EventFPVFrequency>();
                                // i is both the staging position (i + 1) and the index into the
                                // front of the queue. The queue must hold at least
                                // numberOfPlayersPerRace registrations, or the list indexer throws
                                // ArgumentOutOfRangeException.
                                for (int i = 0; i < numberOfPlayersPerRace; i++)
                                {
                                    // The seed sort position and results text stay null when the
                                    // registration has no matching seeding view model.
                                    long? seedSortTrumpPosition = null;
                                    string resultsWithDetails = null;

                                    // Looks the registration back up by LID to recover its seed
                                    // sort position and results text; FirstOrDefault uses the
                                    // first match.
                                    EventSeedingViewModel eventSeedingViewModel = eventSeedingViewModels.Where(x => x.EventRegistration.LID == eventRegistrationsForRaceClass[i].LID).FirstOrDefault();
                                    if (eventSeedingViewModel != null)
                                    {
                                        seedSortTrumpPosition = eventSeedingViewModel.SortPosition;
                                        resultsWithDetails = eventSeedingViewModel.ResultsWithDetails;
                                    }

                                    // FirstOrDefault picks the first prior-round entry for this
                                    // registration, or null when the driver was not in the prior
                                    // round.
                                    RaceEntry priorRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventRegistrationsForRaceClass[i].LID).FirstOrDefault();
                                    // The default car number is the staging position and is used
                                    // unchanged when keepSameCarNumbers is off. For example, the
                                    // third driver placed gets car 3.
                                    long canUseCarNumber = i + 1;
                                    // When keeping numbers, the helper receives the prior number
                                    // (or null for a newcomer) plus the numbers already used in
                                    // this race. Its result is recorded so later drivers in the
                                    // same race are checked against it.
                                    if (keepSameCarNumbers)
                                    {
                                        if (priorRaceEntry != null)
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, priorRaceEntry.CarNumber);
                                        }
                                        else
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, null);
                                        }
                                        assignedCarNumbers.Add(canUseCarNumber);
                                    }

                                    EventFPVFrequency eventFPVFrequency = null;
                                    // A prior frequency can be kept only when the option is on and
                                    // the driver has a prior entry. Every other case takes the
                                    // first free frequency from the pool.
                                    if (keepSameEventFPVFrequencies && priorRaceEntry != null)
                                    {
                                        // The helper receives the race's used frequencies, the
                                        // prior frequency value and the event pool. A null result
                                        // leaves the driver without a frequency and adds nothing
                                        // to the used list.
                                        eventFPVFrequency = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRaceEntry.VideoFrequency, eventFPVFrequencies);
                                        if(eventFPVFrequency != null)
                                        {
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }
                                    else
                                    {
                                        //Grab the next available frequency not already assigned
                                        List<EventFPVFrequency> eventFPVFreuencyListMatchingBrand = eventFPVFrequencies.Where(x => eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID) != true).ToList();
                                        // Example: with pool [F1, F2, F3] and F1 already used in
                                        // this race, the filtered list is [F2, F3], so F2 is
                                        // assigned. When every frequency is used the list is empty
                                        // and the driver gets a null frequency.
                                        if (eventFPVFreuencyListMatchingBrand.Count > 0)
                                        {
                                            eventFPVFrequency = eventFPVFreuencyListMatchingBrand[0];
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }

                                    // Ends up true only when the driver had a prior entry,
                                    // received a frequency, and that frequency's value differs
                                    // from the prior VideoFrequency. For example, prior 5800 and
                                    // new 5740 gives true; equal values, or either one missing,
                                    // give false.
                                    bool orderMatchesPriorQualifyingOrder = false;
                                    if (priorRaceEntry != null && eventFPVFrequency != null)
                                    {
                                        orderMatchesPriorQualifyingOrder = (priorRaceEntry.VideoFrequency != eventFPVFrequency.Frequency);
                                    }

                                    // Stores the entry with its race LID, registration LID,
                                    // staging row i + 1, car number, the flag above, the frequency
                                    // value (null when none), the seed sort position and the
                                    // length-restricted results text. The other fields are passed
                                    // as null, zero or false.
                                    var entity = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                        raceToPlacePlayersIn.LID,
                                        eventRegistrationsForRaceClass[i].LID,
                                        (i + 1),
                                        canUseCarNumber,
                                        null, null, null, null, null, null,
                                        orderMatchesPriorQualifyingOrder,
                                        eventFPVFrequency?.Frequency,
                                        seedSortTrumpPosition,
                                        RestrictSeedResultLength(resultsWithDetails),
                                        null, false, null, false, false, false, false,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0, 0, 0, 0, 0, 0,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0,
                                        null, null, null, null, null,
                                        0, 0,
                                        entities
                                        );

                                }
                            }

                            //Advance to the next Staging Driver in the queue
                            for (int i = 0; i < numberOfPlayersPerRace; i++)
                            {
                                // Removes the head of the queue numberOfPlayersPerRace times,
                                // dropping the drivers just placed so the next letter starts at
                                // the next seeded driver. This runs once per letter, not once per
                                // group race.
                                eventRegistrationsForRaceClass.Remove(eventRegistrationsForRaceClass[0]);
                            }
                            mainLetterRaceEntryCreation = RaceHelper.GetNextMainLetterAlphabetically(mainLetterRaceEntryCreation);
                            // Keeps the seeding-race index in step with the letter just advanced.
                            iRace++;
                        }
                        // Commits all entries for this class's lettered mains in a single save.
                        entities.SaveChanges();
                    }
                    else if (eventRaceClassMainSetting.MainType == MainType.LadderSplit)
                    {
                        // Ladder position of the race being created. The first race uses fraction
                        // 1 and the second uses 2; later ones come from
                        // RaceHelper.GetNextMainLadderFractionAddIsOdd.
                        long mainLadderFractionRaceCreation = 1;
                        // Side flag paired with the fraction. It is ignored for the fraction-1
                        // race, which is forced to not-odd when created, and takes effect from
                        // fraction 2 onward.
                        bool mainLadderIsOddRaceCreation = true;
                        for (long i = 0; i < numberOfRounds; i++)
                        {
                            // Creates a ladder race with no letter, carrying the current fraction
                            // and side. The fraction-1 race is always stored with MainLadderIsOdd
                            // false, and the top-race lookup below relies on that.
                            Race createdRace = ScoringEngineGlobal.DataManager.CreateRace(
                                    true, null, null, null, false, true, 1, 1,
                                    StagingRowOrderType.CarNumber,  //The staging area hasn't been filled yet so we'll set it to car number
                                    RaceType.LadderRace,
                                    null, null, 1,
                                    mainLadderFractionRaceCreation,
                                    mainLadderFractionRaceCreation == 1 ? false : mainLadderIsOddRaceCreation,
                                    null, null, null, null, null, null, null, null, null,
                                    roundLID, eventRaceClassMainSetting.RaceClassLID,
                                    0, 0, 0, false, false,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    false,
                                    null, null, null, null, null,
                                    entities);

                            generatedRacesFromClass.Add(createdRace);

                            // Moves from 1 to 2 directly while the side stays at its initial true,
                            // so the second race is fraction 2, odd; the helper drives the
                            // sequence after that. The entry loop further down starts from the
                            // same state, fraction 2 and odd.
                            if (mainLadderFractionRaceCreation == 1)
                            {
                                mainLadderFractionRaceCreation = 2;
                            }
                            else
                            {
                                RaceHelper.GetNextMainLadderFractionAddIsOdd(mainLadderFractionRaceCreation, mainLadderIsOddRaceCreation, out mainLadderFractionRaceCreation, out mainLadderIsOddRaceCreation);
                            }
                        }

                        // Saves the ladder races so the entries created next can use their LIDs.
                        entities.SaveChanges();

                        // Index into the class's seeding races. The fraction-1 race uses index 0,
                        // and each later ladder race uses the next index.
                        int iRace = 0;
                        //Create Player Pool
                        if (eventRegistrationsForRaceClass.Count > 0)
                        {
                            // The single top race, fraction 1 and not odd. First throws
                            // InvalidOperationException if no races were created, which happens
                            // when the class has no seeding races while registrations remain.
                            Race matchingMainLadderFractionAndAreRepeatMains = generatedRacesFromClass.Where(x => x.MainLadderFraction == 1 && x.MainLadderIsOdd == false).First();
                            List<EventFPVFrequency> eventFPVFrequenciesUsedInRace = new List<EventFPVFrequency>();
                            // The first seeding race's DriversInRace decides how many of the top
                            // seeded registrations go straight into the fraction-1 race.
                            long numberOfPlayersPerRace = seedingRaceViewModelsForRaceClass[iRace].DriversInRace;
                            // Used numbers are tracked across the fraction-1 race only, since it
                            // is the only race filled in this block.
                            List<long> assignedCarNumbers = new List<long>();
                            // Runs the same per-driver steps as the lettered mains: staging row i
                            // + 1 and the queue's first drivers, a car number, a frequency and
                            // seed data.
                            for (int i = 0; i < numberOfPlayersPerRace; i++)
                            {
                                //All races at the beginning are a main race
                                long? seedSortTrumpPosition = null;
                                string resultsWithDetails = null;

                                EventSeedingViewModel eventSeedingViewModel = eventSeedingViewModels.Where(x => x.EventRegistration.LID == eventRegistrationsForRaceClass[i].LID).FirstOrDefault();
                                if (eventSeedingViewModel != null)
                                {
                                    seedSortTrumpPosition = eventSeedingViewModel.SortPosition;
                                    resultsWithDetails = eventSeedingViewModel.ResultsWithDetails;
                                }

                                RaceEntry priorRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventRegistrationsForRaceClass[i].LID).FirstOrDefault();
                                long canUseCarNumber = i + 1;
                                if (keepSameCarNumbers)
                                {
                                    if (priorRaceEntry != null)
                                    {
                                        canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, priorRaceEntry.CarNumber);
                                    }
                                    else
                                    {
                                        canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, null);
                                    }
                                    assignedCarNumbers.Add(canUseCarNumber);
                                }

                                EventFPVFrequency eventFPVFrequency = null;
                                if (keepSameEventFPVFrequencies && priorRaceEntry != null)
                                {
                                    eventFPVFrequency = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRaceEntry.VideoFrequency, eventFPVFrequencies);
                                    if (eventFPVFrequency != null)
                                    {
                                        eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                    }
                                }
                                else
                                {
                                    //Grab the next available frequency not already assigned
                                    List<EventFPVFrequency> eventFPVFreuencyListMatchingBrand = eventFPVFrequencies.Where(x => eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID) != true).ToList();
                                    if (eventFPVFreuencyListMatchingBrand.Count > 0)
                                    {
                                        eventFPVFrequency = eventFPVFreuencyListMatchingBrand[0];
                                        eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                    }
                                }

                                bool orderMatchesPriorQualifyingOrder = false;
                                if (priorRaceEntry != null && eventFPVFrequency != null)
                                {
                                    orderMatchesPriorQualifyingOrder = (priorRaceEntry.VideoFrequency != eventFPVFrequency.Frequency);
                                }

                                // The entry goes into the fraction-1 race, with its staging row
                                // matching the driver's position in the queue.
                                var entity = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                    matchingMainLadderFractionAndAreRepeatMains.LID,
                                    eventRegistrationsForRaceClass[i].LID,
                                    (i + 1),
                                    canUseCarNumber,
                                    null, null, null, null, null, null,
                                    orderMatchesPriorQualifyingOrder,
                                    eventFPVFrequency?.Frequency,
                                    seedSortTrumpPosition,
                                    RestrictSeedResultLength(resultsWithDetails),
                                    null, false, null, false, false, false, false,
                                    null, null, null, null, null, null, null, null, null, null, null,
                                    0, 0, 0, 0, 0, 0,
                                    null, null, null, null, null, null, null, null, null, null, null,
                                    0,
                                    null, null, null, null, null,
                                    0, 0,
                                    entities
                                    );

                            }

                            //Advance to the next Staging Driver in the queue
                            for (int i = 0; i < numberOfPlayersPerRace; i++)
                            {
                                // Removes the drivers placed in the fraction-1 race, so only the
                                // remaining drivers are split below.
                                eventRegistrationsForRaceClass.Remove(eventRegistrationsForRaceClass[0]);
                            }
                            // The ladder loop below begins reading seeding races from index 1.
                            iRace++;
                        }

                        // Commits the fraction-1 entries before the remaining drivers are split.
                        entities.SaveChanges();



                        //Ordered Grid Split Example (declared at [displaying race])
                        //1, 3, 5, 7, 9
                        //2, 4, 6, 8, 10

                        //Mains are tough to deal with because they can exist out of sequence so using just the eventRegistrationsForRaceClass index to calculate where they go doesn't work
                        List<EventRegistration> eventRegistrationsForClassOdd = new List<EventRegistration>();
                        // Splits the remaining queue by alternating index: positions 0, 2, 4 go to
                        // the odd list and 1, 3, 5 go to the even list. Example: remaining R1 to
                        // R6 gives odd [R1, R3, R5] and even [R2, R4, R6], matching the two-row
                        // layout shown above.
                        List<EventRegistration> eventRegistrationsForClassEven = new List<EventRegistration>();
                        for (int i = 0; i < eventRegistrationsForRaceClass.Count; i++)
                        {
                            if (i % 2 == 0)
                            {
                                eventRegistrationsForClassOdd.Add(eventRegistrationsForRaceClass[i]);
                            }
                            else
                            {
                                eventRegistrationsForClassEven.Add(eventRegistrationsForRaceClass[i]);
                            }
                        }

                        // Entry placement starts where the second created race started, fraction 2
                        // and odd. It walks the same helper sequence, so each step looks up the
                        // race created at the matching step.
                        long mainLadderFractionRaceEntryCreation = 2;
                        bool mainLadderIsOddRaceEntryCreation = true;
                        // Continues while either list still has drivers. Each pass fills one
                        // ladder race from a single list, chosen by the current side.
                        while (eventRegistrationsForClassOdd.Count > 0 || eventRegistrationsForClassEven.Count > 0)
                        {
                            // First throws InvalidOperationException if no race was created for
                            // this fraction and side, which happens when the lists outlast the
                            // created races.
                            Race matchingMainLadderFractionRaceEntryCreation = generatedRacesFromClass.Where(x => x.MainLadderFraction == mainLadderFractionRaceEntryCreation && x.MainLadderIsOdd == mainLadderIsOddRaceEntryCreation).First();
                            List<EventFPVFrequency> eventFPVFrequenciesUsedInRace = new List<EventFPVFrequency>();
                            // Each ladder race takes DriversInRace from the seeding race at iRace.
                            // The chosen list must hold at least that many drivers, or indexing by
                            // i throws.
                            long numberOfPlayersPerRace = seedingRaceViewModelsForRaceClass[iRace].DriversInRace;
                            // Car numbers and frequencies are tracked per ladder race and reset
                            // for each pass.
                            List<long> assignedCarNumbers = new List<long>();
                            for (int i = 0; i < numberOfPlayersPerRace; i++)
                            {
                                // Odd-side races draw from the odd list and even-side races from
                                // the even list. Both branches otherwise run the same placement
                                // steps as the lettered mains.
                                if (mainLadderIsOddRaceEntryCreation == true)
                                {
                                    long? seedSortTrumpPosition = null;
                                    string resultsWithDetails = null;

                                    // Seed data is looked up by the LID of the odd-list driver at
                                    // position i.
                                    EventSeedingViewModel eventSeedingViewModel = eventSeedingViewModels.Where(x => x.EventRegistration.LID == eventRegistrationsForClassOdd[i].LID).FirstOrDefault();
                                    if (eventSeedingViewModel != null)
                                    {
                                        seedSortTrumpPosition = eventSeedingViewModel.SortPosition;
                                        resultsWithDetails = eventSeedingViewModel.ResultsWithDetails;
                                    }

                                    RaceEntry priorRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventRegistrationsForClassOdd[i].LID).FirstOrDefault();
                                    long canUseCarNumber = i + 1;
                                    if (keepSameCarNumbers)
                                    {
                                        if (priorRaceEntry != null)
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, priorRaceEntry.CarNumber);
                                        }
                                        else
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, null);
                                        }
                                        assignedCarNumbers.Add(canUseCarNumber);
                                    }

                                    EventFPVFrequency eventFPVFrequency = null;
                                    if (keepSameEventFPVFrequencies && priorRaceEntry != null)
                                    {
                                        eventFPVFrequency = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRaceEntry.VideoFrequency, eventFPVFrequencies);
                                        if (eventFPVFrequency != null)
                                        {
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }
                                    else
                                    {
                                        //Grab the next available frequency not already assigned
                                        List<EventFPVFrequency> eventFPVFreuencyListMatchingBrand = eventFPVFrequencies.Where(x => eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID) != true).ToList();
                                        if (eventFPVFreuencyListMatchingBrand.Count > 0)
                                        {
                                            eventFPVFrequency = eventFPVFreuencyListMatchingBrand[0];
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }

                                    bool orderMatchesPriorQualifyingOrder = false;
                                    if (priorRaceEntry != null && eventFPVFrequency != null)
                                    {
                                        orderMatchesPriorQualifyingOrder = (priorRaceEntry.VideoFrequency != eventFPVFrequency.Frequency);
                                    }

                                    // The entry joins the ladder race matched for this fraction
                                    // and side, with staging row i + 1.
                                    var entity = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                        matchingMainLadderFractionRaceEntryCreation.LID,
                                        eventRegistrationsForClassOdd[i].LID,
                                        (i + 1),
                                        canUseCarNumber,
                                        null, null, null, null, null, null,
                                        orderMatchesPriorQualifyingOrder,
                                        eventFPVFrequency?.Frequency,
                                        seedSortTrumpPosition,
                                        RestrictSeedResultLength(resultsWithDetails),
                                        null, false, null, false, false, false, false,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0, 0, 0, 0, 0, 0,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0,
                                        null, null, null, null, null,
                                        0, 0,
                                        entities
                                        );
                                }
                                else
                                {
                                    long? seedSortTrumpPosition = null;
                                    string resultsWithDetails = null;

                                    // Seed data is looked up by the LID of the even-list driver at
                                    // position i.
                                    EventSeedingViewModel eventSeedingViewModel = eventSeedingViewModels.Where(x => x.EventRegistration.LID == eventRegistrationsForClassEven[i].LID).FirstOrDefault();
                                    if (eventSeedingViewModel != null)
                                    {
                                        seedSortTrumpPosition = eventSeedingViewModel.SortPosition;
                                        resultsWithDetails = eventSeedingViewModel.ResultsWithDetails;
                                    }

                                    RaceEntry priorRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventRegistrationsForClassEven[i].LID).FirstOrDefault();
                                    long canUseCarNumber = i + 1;
                                    if (keepSameCarNumbers)
                                    {
                                        if (priorRaceEntry != null)
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, priorRaceEntry.CarNumber);
                                        }
                                        else
                                        {
                                            canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, null);
                                        }
                                        assignedCarNumbers.Add(canUseCarNumber);
                                    }

                                    EventFPVFrequency eventFPVFrequency = null;
                                    if (keepSameEventFPVFrequencies && priorRaceEntry != null)
                                    {
                                        eventFPVFrequency = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRaceEntry.VideoFrequency, eventFPVFrequencies);
                                        if (eventFPVFrequency != null)
                                        {
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }
                                    else
                                    {
                                        //Grab the next available frequency not already assigned
                                        List<EventFPVFrequency> eventFPVFreuencyListMatchingBrand = eventFPVFrequencies.Where(x => eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID) != true).ToList();
                                        if (eventFPVFreuencyListMatchingBrand.Count > 0)
                                        {
                                            eventFPVFrequency = eventFPVFreuencyListMatchingBrand[0];
                                            eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                        }
                                    }

                                    bool orderMatchesPriorQualifyingOrder = false;
                                    if (priorRaceEntry != null && eventFPVFrequency != null)
                                    {
                                        orderMatchesPriorQualifyingOrder = (priorRaceEntry.VideoFrequency != eventFPVFrequency.Frequency);
                                    }

                                    // The entry joins the even-side ladder race matched for this
                                    // fraction, with staging row i + 1.
                                    var entity = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                        matchingMainLadderFractionRaceEntryCreation.LID,
                                        eventRegistrationsForClassEven[i].LID,
                                        (i + 1),
                                        canUseCarNumber,
                                        null, null, null, null, null, null,
                                        orderMatchesPriorQualifyingOrder,
                                        eventFPVFrequency?.Frequency,
                                        seedSortTrumpPosition,
                                        RestrictSeedResultLength(resultsWithDetails),
                                        null, false, null, false, false, false, false,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0, 0, 0, 0, 0, 0,
                                        null, null, null, null, null, null, null, null, null, null, null,
                                        0,
                                        null, null, null, null, null,
                                        0, 0,
                                        entities
                                        );

                                }
                            }

                            //Advance to the next Staging Driver in the queue
                            for (int i = 0; i < numberOfPlayersPerRace; i++)
                            {
                                // Removes the placed drivers from the head of whichever list fed
                                // this race and leaves the other list untouched.
                                if (mainLadderIsOddRaceEntryCreation == true)
                                {
                                    eventRegistrationsForClassOdd.Remove(eventRegistrationsForClassOdd[0]);
                                }
                                else
                                {
                                    eventRegistrationsForClassEven.Remove(eventRegistrationsForClassEven[0]);
                                }
                            }
                            // Moves to the next fraction and side using the same helper that
                            // produced the creation sequence.
                            RaceHelper.GetNextMainLadderFractionAddIsOdd(mainLadderFractionRaceEntryCreation, mainLadderIsOddRaceEntryCreation, out mainLadderFractionRaceEntryCreation, out mainLadderIsOddRaceEntryCreation);
                            iRace++;
                        }

                        // Commits all ladder entries for the class in one save.
                        entities.SaveChanges();


                    }
                    else if (eventRaceClassMainSetting.MainType == MainType.TorteRexSeeding)
                    {
                        // Creates one race per seeding race, copying its bracket round type, round
                        // and race order numbers, and where its winners and losers go next.
                        foreach (SeedingRaceViewModel seedingRaceViewModel in seedingRaceViewModelsForRaceClass)
                        {

                            // Creates a seeding-selection race numbered 1 of 1 with no letter,
                            // carrying the seeding race's bracket routing values.
                            Race createdRace = ScoringEngineGlobal.DataManager.CreateRace(
                                    true, null, null, null, false, true, 1, 1,
                                    StagingRowOrderType.CarNumber,  //The staging area hasn't been filled yet so we'll set it to car number
                                    RaceType.SeedingSelection,
                                    null, 1, 1, null, null,
                                    seedingRaceViewModel.BracketRoundType,
                                    seedingRaceViewModel.BracketRoundOrderNumber,
                                    seedingRaceViewModel.BracketRaceOrderNumber,
                                    seedingRaceViewModel.BracketWinnersNextBracketRoundType,
                                    seedingRaceViewModel.BracketWinnersNextBracketRoundOrderNumber,
                                    seedingRaceViewModel.BracketWinnersNextBracketRaceOrderNumber,
                                    seedingRaceViewModel.BracketLosersNextBracketRoundType,
                                    seedingRaceViewModel.BracketLosersNextBracketRoundOrderNumber,
                                    seedingRaceViewModel.BracketLosersNextBracketRaceOrderNumber,
                                    roundLID, eventRaceClassMainSetting.RaceClassLID,
                                    0, 0, 0, false, false,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    null, null, null, null, null, null, null, null, null, null,
                                    false,
                                    null, null, null, null, null,
                                    entities);

                            generatedRacesFromClass.Add(createdRace);

                        }

                        // Saves the bracket races before any entries reference their LIDs.
                        entities.SaveChanges();

                        // Seed numbers index into this list, so its order (the order of
                        // eventSeedingViewModels) defines seeds 1, 2, 3 and so on. Unlike the
                        // queue above, it is always filtered by this class, even in combined mode.
                        List<EventSeedingViewModel> eventSeedingViewModelsForRaceClass = eventSeedingViewModels.Where(x => x.EventRegistration.RaceClassLID == eventRaceClassMainSetting.RaceClassLID).ToList();
                        foreach (SeedingRaceViewModel seedingRaceViewModel in seedingRaceViewModelsForRaceClass)
                        {
                            // Seeding races without seed numbers get no entries here.
                            if(seedingRaceViewModel.SeedNumbers != null)
                            { 
                                // Finds the created race by bracket round type, round order and
                                // race order. If two seeding races share those three values, both
                                // map to the first one created.
                                var matchingSeedingRace = generatedRacesFromClass.Where(x => x.BracketRoundType == seedingRaceViewModel.BracketRoundType && x.BracketRoundOrderNumber == seedingRaceViewModel.BracketRoundOrderNumber && x.BracketRaceOrderNumber == seedingRaceViewModel.BracketRaceOrderNumber).FirstOrDefault();
                                if (matchingSeedingRace != null)
                                {
                                    // Used car numbers and frequencies are tracked per bracket
                                    // race.
                                    List<long> assignedCarNumbers = new List<long>();
                                    List<EventFPVFrequency> eventFPVFrequenciesUsedInRace = new List<EventFPVFrequency>();
                                    // Serves as both the staging row and the default car number.
                                    // It advances only when a driver is placed, so rows stay
                                    // consecutive when seeds are skipped.
                                    long stagingRow = 1;
                                    foreach (long seedNumber in seedingRaceViewModel.SeedNumbers)
                                    {
                                        EventSeedingViewModel eventSeedingViewModelForRaceClass; 
                                        // Seed numbers are 1-based: seed N is element N - 1, and
                                        // seeds beyond the list's count are skipped. Example: with
                                        // 6 seeded drivers and SeedNumbers [1, 4, 8], seeds 1 and
                                        // 4 go into rows 1 and 2 and seed 8 is skipped.
                                        if (eventSeedingViewModelsForRaceClass.Count() >= seedNumber)
                                        {
                                            eventSeedingViewModelForRaceClass = eventSeedingViewModelsForRaceClass[(int)seedNumber - 1];
                                            // A seeding entry with no registration is skipped
                                            // without using up a staging row.
                                            if (eventSeedingViewModelForRaceClass != null && eventSeedingViewModelForRaceClass.EventRegistration != null)
                                            {
                                                // Here the sort position is always taken from the
                                                // seeding entry itself, so it is never null.
                                                long seedSortTrumpPosition = eventSeedingViewModelForRaceClass.SortPosition;
                                                string resultsWithDetails = eventSeedingViewModelForRaceClass.ResultsWithDetails;

                                                // FirstOrDefault gives the driver's first
                                                // prior-round entry, or null if they did not race in
                                                // the prior round.
                                                RaceEntry priorRaceEntry = priorRoundRaceEntries.Where(x => x.EventRegistrationLID == eventSeedingViewModelForRaceClass.EventRegistration.LID).FirstOrDefault();
                                                long canUseCarNumber = stagingRow;
                                                if (keepSameCarNumbers)
                                                {
                                                    // The ?. operator passes null for a driver with no
                                                    // prior entry, giving the same two cases the letter
                                                    // and ladder paths spell out as separate branches.
                                                    canUseCarNumber = DetermineCanKeepCarNumberOrNewCarNumber(assignedCarNumbers, priorRaceEntry?.CarNumber);
                                                    assignedCarNumbers.Add(canUseCarNumber);
                                                }

                                                EventFPVFrequency eventFPVFrequency = null;
                                                // Frequencies follow the same rules as the other
                                                // paths: keep the prior value where possible,
                                                // otherwise take the first unused frequency in the
                                                // pool.
                                                if (keepSameEventFPVFrequencies && priorRaceEntry != null)
                                                {
                                                    eventFPVFrequency = AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedInRace, priorRaceEntry.VideoFrequency, eventFPVFrequencies);
                                                    if (eventFPVFrequency != null)
                                                    {
                                                        eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                                    }
                                                }
                                                else
                                                {
                                                    //Grab the next available frequency not already assigned
                                                    List<EventFPVFrequency> eventFPVFreuencyListMatchingBrand = eventFPVFrequencies.Where(x => eventFPVFrequenciesUsedInRace.Select(y => y.LID).Contains(x.LID) != true).ToList();
                                                    if (eventFPVFreuencyListMatchingBrand.Count > 0)
                                                    {
                                                        eventFPVFrequency = eventFPVFreuencyListMatchingBrand[0];
                                                        eventFPVFrequenciesUsedInRace.Add(eventFPVFrequency);
                                                    }
                                                }

                                                bool orderMatchesPriorQualifyingOrder = false;
                                                if (priorRaceEntry != null && eventFPVFrequency != null)
                                                {
                                                    orderMatchesPriorQualifyingOrder = (priorRaceEntry.VideoFrequency != eventFPVFrequency.Frequency);
                                                }

                                                // The staging row passed here is the running
                                                // stagingRow, not the seed number.
                                                var entity = ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                                    matchingSeedingRace.LID,
                                                    eventSeedingViewModelForRaceClass.EventRegistration.LID,
                                                    stagingRow,
                                                    canUseCarNumber,
                                                    null, null, null, null, null, null,
                                                    orderMatchesPriorQualifyingOrder,
                                                    eventFPVFrequency?.Frequency,
                                                    seedSortTrumpPosition,
                                                    RestrictSeedResultLength(resultsWithDetails),
                                                    null, false, null, false, false, false, false,
                                                    null, null, null, null, null, null, null, null, null, null, null,
                                                    0, 0, 0, 0, 0, 0,
                                                    null, null, null, null, null, null, null, null, null, null, null,
                                                    0,
                                                    null, null, null, null, null,
                                                    0, 0,
                                                    entities
                                                    );
                                                stagingRow++;
                                            }
                                        }


                                    }
                                }
                            }
                        }
                        // Commits all seeding-selection entries for the class.
                        entities.SaveChanges();
                    } //Decide the main type creation

                    // Adds this class's races once its branch is done. Classes with an unhandled
                    // main type add none.
                    generatedRaces.AddRange(generatedRacesFromClass);
                }
            }

            // Runs once after all classes, with every race generated for the round and the chosen
            // splitting mode.
            OrderSplitMainsRaces(eventLID, roundLID, generatedRaces, createRoundMainOrderSplitting);
        }

    }
}
