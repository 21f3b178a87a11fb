/*
 * Copies the races of an earlier round into another round of the same event, limited to chosen
 * race classes, and then re-seeds each copied race with the entries of its source race. When the
 * source round is qualifying, each registered entrant is first cut down to one qualifying race,
 * and the remaining races are relabelled as numbered heats with their main and bracket data
 * cleared. The new races go after the target round's active races and are saved before any entries
 * are added, because the entries are created against the new races' LIDs. Entry order can be
 * reversed, and car numbers and video frequencies are either carried over or reassigned for each
 * race.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Returns without changes if either round cannot be loaded or if the target round is first
        /// in order. raceClassLIDs chooses which source races are copied, so an empty list copies
        /// none. isInReverseOrder flips the source entry order. keepSameCarNumbers and
        /// keepSameEventFPVFrequencies decide whether those values are carried over from the source
        /// entries.
        /// </summary>
        private static void GenerateCopyOfRoundReSortByPreviousFinish(long eventLID, long roundLID, long roundToCopyLID, List<long> raceClassLIDs, bool isInReverseOrder, bool keepSameCarNumbers, bool keepSameEventFPVFrequencies)
        {
            // Only registrations registered for the event are checked for duplicate qualifying
            // entries below; entries of other registrations pass through untouched.
            var eventRegistrationLIDs = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID).Select(y => y.LID).ToList();

            var racesForNewRoundSelection = new List<Race>();
            // The target round's existing active races stay at the front of this selection list,
            // so the new races appended later can be found at its tail by position.
            var racesForNewRound = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            racesForNewRoundSelection.AddRange(racesForNewRound);
            
            var aNewRound = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (aNewRound == null)
            {
                return;
            }

            // A target round with order number 1 gets nothing copied into it.
            if (aNewRound.OrderNumber == 1)
            {
                return;
            }

            var roundToCopy = ScoringEngineGlobal.DataManager.GetRound(roundToCopyLID);
            if (roundToCopy == null)
            {
                return;
            }

            var racesForRoundToCopy = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundToCopy.LID);
            // Races whose class is not in raceClassLIDs are dropped here, so neither they nor
            // their entries are copied.
            racesForRoundToCopy = racesForRoundToCopy.Where(y => raceClassLIDs.Contains(y.RaceClassLID)).ToList();

            // Holds the entries of the source round. The qualifying branch removes items from this
            // in-memory list only, and later steps pick entries from it by race LID.
            var raceEntriesWithoutDeletedAndFinishPlaceRaceParentLIDNullFinished = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundToCopy.LID);

            if (roundToCopy.Type == RoundType.Qualifying)
            {
                // Races of a qualifying round that are not of qualifying type are left out of the
                // copy.
                racesForRoundToCopy = racesForRoundToCopy.Where(y => y.Type == RaceType.Qualifying).ToList();
                //remove every race for a event registration except the first one.
                foreach (var eventRegistrationLID in eventRegistrationLIDs)
                {
                    var raceEntriesForEventRegistrationLID = raceEntriesWithoutDeletedAndFinishPlaceRaceParentLIDNullFinished.Where(y => y.EventRegistrationLID == eventRegistrationLID).ToList();

                    // A registration with one or no entries needs no trimming. The count includes
                    // entries in races filtered out above, so a registration can get here and
                    // still match only one race in the list below.
                    if (raceEntriesForEventRegistrationLID.Count() > 1)
                    {
                        var racesForEventRegistrationLID = racesForRoundToCopy.Where(y => raceEntriesForEventRegistrationLID.Select(z => z.RaceLID).Contains(y.LID)).ToList();
                        // Sorting by Name, then by LID descending, decides which race is kept:
                        // index 0 keeps its entry, and every later race loses this registration's
                        // entry. For example, with races named Q1 and Q2 the Q1 entry stays.
                        racesForEventRegistrationLID = racesForEventRegistrationLID.OrderBy(y => y.Name).ThenByDescending(y => y.LID).ToList();
                        for (int i = 0; i < racesForEventRegistrationLID.Count; i++)
                        {
                            // Only this registration's entries in the later race are dropped; other
                            // registrations in the same race keep theirs.
                            if (i != 0)
                            {
                                var raceEntriesToRemove = raceEntriesWithoutDeletedAndFinishPlaceRaceParentLIDNullFinished.Where(y => y.RaceLID == racesForEventRegistrationLID[i].LID && y.EventRegistrationLID == eventRegistrationLID).ToList();
                                foreach (var raceEntryToRemove in raceEntriesToRemove)
                                {
                                    // raceEntriesToRemove is a separate list, so removing from the
                                    // source list here does not disturb the loop.
                                    raceEntriesWithoutDeletedAndFinishPlaceRaceParentLIDNullFinished.Remove(raceEntryToRemove);
                                }
                            }
                        }                        
                    }
                }

                // Each class among the filtered races is renumbered separately, so the numbering
                // restarts at that class's heat count.
                foreach (var raceClassLID in racesForRoundToCopy.Select(z => z.RaceClassLID).Distinct().ToList())
                {
                    var heatsFromClass = racesForRoundToCopy.Where(y => y.RaceClassLID == raceClassLID).ToList();
                    // Uses the same Name then LID-descending order as the trimming above, so the
                    // numbering follows name order.
                    heatsFromClass = heatsFromClass.OrderBy(y => y.Name).ThenByDescending(y => y.LID).ToList();
                    var lastHeatNumber = heatsFromClass.Count();

                    for (int i = 0; i < heatsFromClass.Count; i++)
                    {
                        // Numbering counts down: with three sorted heats, the first becomes "Heat
                        // 3/3" and the last "Heat 1/3".
                        heatsFromClass[i].Information = string.Format("Heat {0}/{1}", lastHeatNumber - i, lastHeatNumber);
                        // Type, main and bracket fields are changed on the loaded race objects,
                        // and CreateRace below reads them, so the copies start as plain heats
                        // without main letters or bracket links.
                        heatsFromClass[i].Type = RaceType.Heat;
                        heatsFromClass[i].MainLetter = null;
                        heatsFromClass[i].MainNumber = null;
                        heatsFromClass[i].MultiMainCount = 1;
                        heatsFromClass[i].MainLadderFraction = null;
                        heatsFromClass[i].MainLadderIsOdd = null;
                        heatsFromClass[i].BracketRoundType = null;
                        heatsFromClass[i].BracketRoundOrderNumber = null;
                        heatsFromClass[i].BracketRaceOrderNumber = null;
                        heatsFromClass[i].BracketWinnersNextBracketRoundType = null;
                        heatsFromClass[i].BracketWinnersNextBracketRoundOrderNumber = null;
                        heatsFromClass[i].BracketWinnersNextBracketRaceOrderNumber = null;
                        heatsFromClass[i].BracketLosersNextBracketRoundType = null;
                        heatsFromClass[i].BracketLosersNextBracketRoundOrderNumber = null;
                        heatsFromClass[i].BracketLosersNextBracketRaceOrderNumber = null;
                        // RaceClassOrderNumber matches the number shown in Information, for
                        // example 3 for "Heat 3/3".
                        heatsFromClass[i].RaceClassOrderNumber = lastHeatNumber - i;
                    }
                }
            }

            // One context carries both the new races and the new entries, and each batch is
            // committed with its own SaveChanges.
            using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Start positions continue after the target round's existing races: with 4 active
                // races there, the first copy gets 5 and the next gets 6.
                var nextRaceStartPosition = racesForNewRoundSelection.Count() + 1;

                foreach (var roundToCopyRace in racesForRoundToCopy)
                {
                    // Copies the display, grid, type, main and bracket settings of the source
                    // race. It uses Normal staging row order, the target round's LID and the next
                    // start position, and passes the remaining arguments as false or null.
                    var newRace = ScoringEngineGlobal.DataManager.CreateRace(
                                        true,
                                        roundToCopyRace.Name,
                                        roundToCopyRace.Information,
                                        roundToCopyRace.Color,
                                        roundToCopyRace.IsGridTopSeedAlone,
                                        roundToCopyRace.IsGridNewRowOnClassChange,
                                        roundToCopyRace.GridNumberPerRow,
                                        roundToCopyRace.GridNumberRowIncrementor,
                                        StagingRowOrderType.Normal,
                                        roundToCopyRace.Type,
                                        roundToCopyRace.MainLetter,
                                        roundToCopyRace.MainNumber,
                                        roundToCopyRace.MultiMainCount,
                                        roundToCopyRace.MainLadderFraction,
                                        roundToCopyRace.MainLadderIsOdd,
                                        roundToCopyRace.BracketRoundType,
                                        roundToCopyRace.BracketRoundOrderNumber,
                                        roundToCopyRace.BracketRaceOrderNumber,
                                        roundToCopyRace.BracketWinnersNextBracketRoundType,
                                        roundToCopyRace.BracketWinnersNextBracketRoundOrderNumber,
                                        roundToCopyRace.BracketWinnersNextBracketRaceOrderNumber,
                                        roundToCopyRace.BracketLosersNextBracketRoundType,
                                        roundToCopyRace.BracketLosersNextBracketRoundOrderNumber,
                                        roundToCopyRace.BracketLosersNextBracketRaceOrderNumber,
                                        roundLID,
                                        roundToCopyRace.RaceClassLID,
                                        nextRaceStartPosition,
                                        roundToCopyRace.RaceClassOrderNumber,
                                        roundToCopyRace.RaceClassTotalNumber,
                                        false,
                                        false,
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
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        false,
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        context);

                    // Appending in the same order as racesForRoundToCopy lets each source race
                    // find its copy by index below.
                    racesForNewRoundSelection.Add(newRace);
                    nextRaceStartPosition++;
                }
                // Commits the new races so their LIDs are available when entries are attached to
                // them.
                context.SaveChanges();

                // Frequencies are handed out in the order this call returns them, starting over
                // for each race.
                var eventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID);

                foreach (var roundToCopyRace in racesForRoundToCopy)
                {
                    // Entries come from the possibly trimmed list, so in a qualifying copy a
                    // registration appears only in its kept race.
                    var raceEntriesFromRoundToCopyRace = raceEntriesWithoutDeletedAndFinishPlaceRaceParentLIDNullFinished.Where(y => y.RaceLID == roundToCopyRace.LID).ToList();
                    var raceEntriesFromRoundToCopyRaceOrdered = new List<RaceEntry>();
                    // Reverse order inverts the source OrderNumber order: the entry with the
                    // highest OrderNumber is created first and gets position 1.
                    if (isInReverseOrder)
                    {
                        raceEntriesFromRoundToCopyRaceOrdered = raceEntriesFromRoundToCopyRace.OrderByDescending(x => x.OrderNumber).ToList();
                    }
                    else
                    {
                        raceEntriesFromRoundToCopyRaceOrdered = raceEntriesFromRoundToCopyRace.OrderBy(x => x.OrderNumber).ToList();
                    }
                    // Holds the car numbers already given out in this race, so a kept number is
                    // checked against earlier ones within the same race only.
                    var carNumbers = new List<long>();

                    // Both counters restart for each race: positions start at 1, and generated car
                    // numbers also start at 1 through the increment below.
                    int carNumberIncrementor = 1;
                    long carNumber = 0;

                    // Tracks frequencies used within the current race only; each new race starts
                    // from the full event list again.
                    var usedEventFPVFrequencies = new List<EventFPVFrequency>();

                    foreach (var raceEntryFromRoundToCopyRace in raceEntriesFromRoundToCopyRaceOrdered)
                    {
                        // The copies sit at the end of racesForNewRoundSelection in source order,
                        // so the source race's index is offset from the tail. With 4 existing
                        // races and 3 copied, the list holds 7, and the second source race (index
                        // 1) maps to 7 - 3 + 1 = 5, which is the second copy.
                        var nextMainRace = racesForNewRoundSelection[racesForNewRoundSelection.Count - racesForRoundToCopy.Count + racesForRoundToCopy.IndexOf(roundToCopyRace)];

                        long? eventFrequencyToSet = null;

                        if (keepSameCarNumbers)
                        {
                            // The helper decides from the numbers already used in this race
                            // whether the source car number can stay or a new one is needed. Its
                            // result is recorded so that later entries see it.
                            carNumber = DetermineCanKeepCarNumberOrNewCarNumber(carNumbers, raceEntryFromRoundToCopyRace.CarNumber);
                            carNumbers.Add(carNumber);
                        }
                        else
                        {
                            // Without keeping numbers, entries get 1, 2, 3 and so on in the chosen
                            // order.
                            carNumber++;
                        }

                        if (keepSameEventFPVFrequencies)
                        {
                            // The old frequency is copied as is, even when null, so the changed
                            // flag below ends up false.
                            eventFrequencyToSet = raceEntryFromRoundToCopyRace.VideoFrequency;
                        }
                        else
                        {
                            //get the next event frequency we have not used yet
                            var eventFPVFrequenciesNotYetUsed = eventFPVFrequencies.Except(usedEventFPVFrequencies).ToList();
                            // Takes the first event frequency not yet used in this race; once all
                            // are used, later entries get a null frequency.
                            if (eventFPVFrequenciesNotYetUsed.Count > 0)
                            {
                                eventFrequencyToSet = eventFPVFrequenciesNotYetUsed[0].Frequency;
                                usedEventFPVFrequencies.Add(eventFPVFrequenciesNotYetUsed[0]);
                            }
                        }

                        var oldEventFrequency = raceEntryFromRoundToCopyRace.VideoFrequency;

                        // The third argument is the entry's position in the new race and the
                        // fourth its car number. The frequency-changed flag is true when the new
                        // frequency differs from the source one, including a change between null
                        // and a value; two nulls compare equal.
                        ScoringEngineGlobal.DataManager.CreateRaceEntry(
                                        nextMainRace.LID,
                                        raceEntryFromRoundToCopyRace.EventRegistrationLID,
                                        carNumberIncrementor,
                                        carNumber,
                                        raceEntryFromRoundToCopyRace.TransponderRentalColor,
                                        raceEntryFromRoundToCopyRace.TransponderRentalNumber,
                                        raceEntryFromRoundToCopyRace.TransponderRentalTransponderNumber,
                                        raceEntryFromRoundToCopyRace.GPSTransponderRentalColor,
                                        raceEntryFromRoundToCopyRace.GPSTransponderRentalNumber,
                                        raceEntryFromRoundToCopyRace.GPSTransponderRentalTransponderNumber,
                                        !(oldEventFrequency == eventFrequencyToSet),
                                        eventFrequencyToSet,
                                        null,
                                        null,
                                        null,
                                        false,
                                        null,
                                        false,
                                        false,
                                        false,
                                        false,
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
                                        0,
                                        0,
                                        0,
                                        0,
                                        0,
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
                                        0,
                                        context);

                        // Moves the position on after each created entry, so positions follow the
                        // chosen order without gaps.
                        carNumberIncrementor++;
                    }

                }
                // Commits the entries created through the shared context.
                context.SaveChanges();
            }
        }
    }
}
