/*
 * Converts round data for additional rounds into view models in two steps. First, the frequencies
 * used in the heat entries become a sorted list of event frequency view models. Second, rounds,
 * races and race entries are built, and each entry is linked to its driver and to one of those
 * frequency view models. Round conversion keeps only entries whose frequency is in the list it
 * receives, such as the one the first method returns. Round numbers continue on from the count of
 * existing rounds passed in.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        /// <summary>
        /// Returns an empty list for null input. Otherwise each distinct frequency found in any
        /// heat entry becomes one view model, but only if the data manager's frequency list
        /// contains that frequency.
        /// </summary>
        public static List<CalneVoEventFPVFrequencyViewModel> ConvertGetAdditionalRoundsResponseDataRoundsToCalneVoEventFPVFrequencyViewModels(List<GetAdditionalRoundsResponseDataRound> getAdditionalRoundsResponseDataRounds)
        {
            List<CalneVoEventFPVFrequencyViewModel> returnCalneVoEventFPVFrequencyViewModels = new List<CalneVoEventFPVFrequencyViewModel>();
            if (getAdditionalRoundsResponseDataRounds == null)
            {
                return returnCalneVoEventFPVFrequencyViewModels;
            }
            // This is the known frequency catalogue from the data manager. Entry frequencies that
            // match no row in it produce no view model.
            List<TorteRex.ScoringEngine.Model.FPVFrequency> fpvFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
            List<TorteRex.ScoringEngine.Model.FPVFrequency> eventFPVFrequencies = new List<TorteRex.ScoringEngine.Model.FPVFrequency>();
            #region Get All Round-Heat-Entry
            // Only entries that carry a userName are collected here. The second pass further down
            // walks every entry, whatever its userName.
            List<GetAdditionalRoundsResponseDataRoundHeatEntry> getAdditionalRoundsResponseDataRoundHeatEntries = new List<GetAdditionalRoundsResponseDataRoundHeatEntry>();
            foreach (GetAdditionalRoundsResponseDataRound getAdditionalRoundsResponseDataRound in getAdditionalRoundsResponseDataRounds)
            {
                foreach (GetAdditionalRoundsResponseDataRoundHeat getAdditionalRoundsResponseDataRoundHeat in getAdditionalRoundsResponseDataRound.heats ?? new List<GetAdditionalRoundsResponseDataRoundHeat>())
                {
                    foreach (GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry in getAdditionalRoundsResponseDataRoundHeat?.entries ?? new List<GetAdditionalRoundsResponseDataRoundHeatEntry>())
                    {
                        if (getAdditionalRoundsResponseDataRoundHeatEntry.userName != null)
                        {
                            getAdditionalRoundsResponseDataRoundHeatEntries.Add(getAdditionalRoundsResponseDataRoundHeatEntry);
                        }
                    }
                }
            }
            #endregion
            #region Get Distinct Round-Heat-Entry-Frequency
            // Duplicates, as the entry comparer defines them, are dropped before the frequency
            // lookup, so repeated entries cost only one search.
            List<GetAdditionalRoundsResponseDataRoundHeatEntry> distinctGetAdditionalRoundsResponseDataRoundHeatEntries =
                getAdditionalRoundsResponseDataRoundHeatEntries
                    .Distinct(new GetAdditionalRoundsResponseDataRoundHeatEntryComparer())
                    .ToList();
            if (distinctGetAdditionalRoundsResponseDataRoundHeatEntries != null)
            {
                foreach (GetAdditionalRoundsResponseDataRoundHeatEntry distinctGetAdditionalRoundsResponseDataRoundHeatEntry in distinctGetAdditionalRoundsResponseDataRoundHeatEntries)
                {
                    // Each frequency is added at most once. When several catalogue rows share a
                    // frequency, the row with the greatest Band is taken, so both passes pick the
                    // same row for the same frequency.
                    if (distinctGetAdditionalRoundsResponseDataRoundHeatEntry.frequency.HasValue && !eventFPVFrequencies.Where(x => x.Frequency == distinctGetAdditionalRoundsResponseDataRoundHeatEntry.frequency).Any())
                    {
                        TorteRex.ScoringEngine.Model.FPVFrequency fpvFrequency = fpvFrequencies.OrderByDescending(x => x.Band).Where(x => x.Frequency == distinctGetAdditionalRoundsResponseDataRoundHeatEntry.frequency).FirstOrDefault();
                        if (fpvFrequency != null)
                        {
                            eventFPVFrequencies.Add(fpvFrequency);
                        }
                    }
                }
                // This pass covers all entries, including those without a userName, so any
                // frequency used in a heat gets a view model. Frequencies already added are
                // skipped by the same check as above.
                foreach (GetAdditionalRoundsResponseDataRound getAdditionalRoundsResponseDataRound in getAdditionalRoundsResponseDataRounds)
                {
                    if (getAdditionalRoundsResponseDataRound.heats != null)
                    {
                        foreach (GetAdditionalRoundsResponseDataRoundHeat getAdditionalRoundsResponseDataRoundHeat in getAdditionalRoundsResponseDataRound.heats)
                        {
                            if (getAdditionalRoundsResponseDataRoundHeat.entries != null)
                            {
                                foreach (GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry in getAdditionalRoundsResponseDataRoundHeat.entries)
                                {
                                    if (getAdditionalRoundsResponseDataRoundHeatEntry.frequency.HasValue && !eventFPVFrequencies.Where(x => x.Frequency == getAdditionalRoundsResponseDataRoundHeatEntry.frequency).Any())
                                    {
                                        TorteRex.ScoringEngine.Model.FPVFrequency fpvFrequency = fpvFrequencies.OrderByDescending(x => x.Band).Where(x => x.Frequency == getAdditionalRoundsResponseDataRoundHeatEntry.frequency).FirstOrDefault();
                                        if (fpvFrequency != null)
                                        {
                                            eventFPVFrequencies.Add(fpvFrequency);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The list is sorted by frequency, so order numbers follow frequency rather than the
            // order in which entries were first met.
            eventFPVFrequencies = eventFPVFrequencies.OrderBy(x => x.Frequency).ToList();
            long roundOrderNumber = 0;
            foreach (TorteRex.ScoringEngine.Model.FPVFrequency eventFPVFrequency in eventFPVFrequencies)
            {
                // Order numbers start at 1 and rise by one for each frequency.
                roundOrderNumber++;
                TorteRex.ScoringEngine.Model.EventFPVFrequency modelEventFPVFrequency = new Model.EventFPVFrequency
                {
                    Band = eventFPVFrequency.Band,
                    Channel = eventFPVFrequency.Channel,
                    Frequency = eventFPVFrequency.Frequency,
                    OrderNumber = roundOrderNumber,
                    GridPosition = roundOrderNumber > 9 ? null : roundOrderNumber,
                    Color = FPVFrequencyHelper.GetCalneVoEventFPVFrequencyOrderNumberColor(roundOrderNumber)
                };
                CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel = new CalneVoEventFPVFrequencyViewModel(modelEventFPVFrequency);
                returnCalneVoEventFPVFrequencyViewModels.Add(calneVoEventFPVFrequencyViewModel);
            }
            #endregion
            return returnCalneVoEventFPVFrequencyViewModels;
        }
        /// <summary>
        /// Builds one round view model for each additional round, in input order. Each round has
        /// one race per heat and one race entry per heat entry that resolves to both a driver and a
        /// frequency view model.
        /// </summary>
        public static List<CalneVoRoundViewModel> ConvertRaceViewResponseDataScheduleRoundsToCalneVoRoundViewModels(CalneVoEventViewModel calneVoEventViewModel, List<TorteRex.ScoringEngine.Model.Round> rounds, TorteRex.ScoringEngine.Model.RaceClass raceClass, List<CalneVoDriverViewModel> mutliGPDriverViewModels, List<CalneVoEventFPVFrequencyViewModel> calneVoEventFPVFrequencyViewModels, List<GetAdditionalRoundsResponseDataRound> getAdditionalRoundsResponseDataRounds)
        {
            List<CalneVoRoundViewModel> returnCalneVoRoundViewModels = new List<CalneVoRoundViewModel>();
            // Null additional rounds give an empty list, even when existing rounds are passed in.
            if (getAdditionalRoundsResponseDataRounds == null)
            {
                return returnCalneVoRoundViewModels;
            }
            // A null list of existing rounds is treated as empty, so numbering then starts at 1.
            if (rounds == null)
            {
                rounds = new List<TorteRex.ScoringEngine.Model.Round>();
            }
            // Numbering continues after the existing rounds. With 3 existing rounds, the first
            // additional round gets order number 4.
            long roundOrderNumber = rounds.Count();
            foreach (GetAdditionalRoundsResponseDataRound getAdditionalRoundsResponseDataRound in getAdditionalRoundsResponseDataRounds)
            {
                roundOrderNumber++;
                Model.Enums.RoundType roundType = ConvertCalneVoRoundTypeToModelRoundType(getAdditionalRoundsResponseDataRound.roundType);
                // An existing round with the same order number keeps its TypeOrderNumber. This can
                // only happen when existing order numbers run past their count, for example when
                // they have gaps.
                TorteRex.ScoringEngine.Model.Round round = rounds.Where(x => x.OrderNumber == roundOrderNumber).FirstOrDefault();
                long roundTypeOrderNumber = 0;
                if (round != null)
                {
                    roundTypeOrderNumber = round.TypeOrderNumber;
                }
                else
                {
                    // The type order number counts existing rounds of the same type, plus rounds
                    // of that type already built in this call that don't reuse an existing order
                    // number, plus 1. Example: existing rounds are type A at orders 1 and 2 and
                    // type B at order 3, and two additional A rounds arrive. The first gets order
                    // 4 and type order 2+0+1=3. The second gets order 5 and type order 2+1+1=4.
                    roundTypeOrderNumber = rounds.Where(x => x.Type == roundType).Count() + returnCalneVoRoundViewModels.Where(x => x.RoundType == roundType && !rounds.Select(y => y.OrderNumber).Contains(x.OrderNumber)).Count() + 1;
                }
                CalneVoRoundViewModel calneVoRoundViewModel = new CalneVoRoundViewModel(calneVoEventViewModel, getAdditionalRoundsResponseDataRound, roundType, roundOrderNumber, roundTypeOrderNumber);
                List<CalneVoRaceViewModel> calneVoRaceViewModels = new List<CalneVoRaceViewModel>();
                if (getAdditionalRoundsResponseDataRound.heats != null)
                {
                    long raceOrderNumber = 0;
                    foreach (GetAdditionalRoundsResponseDataRoundHeat getAdditionalRoundsResponseDataRoundHeat in getAdditionalRoundsResponseDataRound.heats)
                    {
                        raceOrderNumber++;
                        // Each heat becomes an elimination race numbered from 1 within its round.
                        // The same number is passed for all three order arguments.
                        CalneVoRaceViewModel calneVoRaceViewModel = new CalneVoRaceViewModel(calneVoRoundViewModel, getAdditionalRoundsResponseDataRoundHeat, Model.Enums.RaceType.Elimination, raceClass, raceOrderNumber, raceOrderNumber, raceOrderNumber);
                        List<CalneVoRaceEntryViewModel> mutliGPRaceEntryViewModels = new List<CalneVoRaceEntryViewModel>();
                        if (getAdditionalRoundsResponseDataRoundHeat.entries != null)
                        {
                            long entryOrderNumber = 0;
                            foreach (GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry in getAdditionalRoundsResponseDataRoundHeat.entries)
                            {
                                // Drivers are matched on EntryID against the entry's raceEntryId,
                                // and frequencies on exact frequency equality.
                                CalneVoDriverViewModel calneVoDriverViewModel = mutliGPDriverViewModels.Where(x => x.EntryID == getAdditionalRoundsResponseDataRoundHeatEntry.raceEntryId).FirstOrDefault();
                                if (calneVoDriverViewModel != null)
                                {
                                    CalneVoEventFPVFrequencyViewModel calneVoEventFPVFrequencyViewModel = calneVoEventFPVFrequencyViewModels.Where(x => x.Frequency == getAdditionalRoundsResponseDataRoundHeatEntry.frequency).FirstOrDefault();
                                    // An entry with no matching driver or no matching frequency
                                    // view model is skipped and does not advance entryOrderNumber,
                                    // so the entries that are kept are numbered 1, 2, 3 without
                                    // gaps. The slot is passed on unchanged.
                                    if (calneVoEventFPVFrequencyViewModel != null)
                                    {
                                        entryOrderNumber++;
                                        CalneVoRaceEntryViewModel calneVoRaceEntryViewModel = new CalneVoRaceEntryViewModel(calneVoRaceViewModel, entryOrderNumber, getAdditionalRoundsResponseDataRoundHeatEntry.slot, calneVoDriverViewModel, calneVoEventFPVFrequencyViewModel);
                                        mutliGPRaceEntryViewModels.Add(calneVoRaceEntryViewModel);
                                    }
                                }
                            }
                        }
                        // The entry collection is set after all of the heat's entries are
                        // processed. A heat with null entries gets an empty collection.
                        calneVoRaceViewModel.CalneVoRaceEntryViewModels = new ObservableCollection<CalneVoRaceEntryViewModel>(mutliGPRaceEntryViewModels);
                        calneVoRaceViewModels.Add(calneVoRaceViewModel);
                    }
                }
                // A round whose heats are null still appears in the result, with an empty race
                // collection.
                calneVoRoundViewModel.CalneVoRaceViewModels = new ObservableCollection<CalneVoRaceViewModel>(calneVoRaceViewModels);
                returnCalneVoRoundViewModels.Add(calneVoRoundViewModel);
            }
            return returnCalneVoRoundViewModels;
        }
    }
}
