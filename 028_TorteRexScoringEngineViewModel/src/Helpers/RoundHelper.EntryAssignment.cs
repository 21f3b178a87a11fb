/*
 * Supports building the races of a new round: reading the previous round's entries, shuffling,
 * checking rental transponder use, ordering split mains and saving their order numbers, building
 * seed display text, and choosing car numbers and FPV frequencies for each new entry. Persisted
 * data is read and written only through ScoringEngineGlobal.DataManager. The number and frequency
 * choosers do not change the "used this race" lists they are given, so a caller filling one race
 * must add each result to those lists before the next call, or every call returns the same value.
 * Main ordering runs after the races exist, because it rewrites their OrderNumber and saves them.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;


namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class RoundHelper
    {
        /// <summary>
        /// Finds the round by its LID, then the active round of the same event whose OrderNumber is
        /// one lower, and returns that round's race entries. A new round with OrderNumber 3 reads
        /// round 2. An empty list comes back when the round is missing, when it is the first round
        /// (OrderNumber 1 or less), or when no active previous round exists.
        /// </summary>
        public static List<RaceEntry> GetLastRoundRaceEntries(long newRoundLID)
        {
            Round nextRound = ScoringEngineGlobal.DataManager.GetRound(newRoundLID);
            if (nextRound != null && nextRound.OrderNumber > 1)
            {
                Round lastRound = ScoringEngineGlobal.DataManager.GetRoundActiveByOrderNumber(nextRound.EventLID, nextRound.OrderNumber - 1);
                if (lastRound != null)
                {
                    return ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(lastRound.LID);
                }
            }
            return new List<RaceEntry>();
        }


        private static void ShuffleList<T>(List<T> driverList)
        {
            // Each call builds its own generator, seeded from the hash of a fresh GUID.
            Random random = new Random(System.Guid.NewGuid().GetHashCode());
            int n = driverList.Count;
            // Fisher–Yates shuffle done in place, walking from the end: slot n is swapped with a
            // random index from 0 to n inclusive. With 3 items, slot 2 swaps with index 0–2, then
            // slot 1 swaps with index 0–1. Lists of 0 or 1 items are left as they are.
            while (n > 1)
            {
                n--;
                int x = random.Next(n + 1);
                T value = driverList[x];
                driverList[x] = driverList[n];
                driverList[n] = value;
            }
        }

        /// <summary>
        /// Counts as a per-race rental only when the colour, number and transponder number are all
        /// set; any single null field means no rental.
        /// </summary>
        private static bool IsRaceEntryUsingPerRaceTransponderRental(RaceEntry raceEntry)
        {
            if (raceEntry.TransponderRentalColor != null && raceEntry.TransponderRentalNumber != null && raceEntry.TransponderRentalTransponderNumber != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same three-field rule as the plain transponder check, applied to the GPS rental fields.
        /// </summary>
        private static bool IsRaceEntryUsingPerRaceGPSTransponderRental(RaceEntry raceEntry)
        {
            if (raceEntry.GPSTransponderRentalColor != null && raceEntry.GPSTransponderRentalNumber != null && raceEntry.GPSTransponderRentalTransponderNumber != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear scan comparing the nullable entry value with the given number, so entries with no
        /// rental transponder never match.
        /// </summary>
        private static bool IsTransponderRentalAlreadyUsedThisRace(long transponderRentalTransponderNumber, List<RaceEntry> raceEntries)
        {
            foreach (RaceEntry raceEntry in raceEntries)
            {
                if (raceEntry.TransponderRentalTransponderNumber == transponderRentalTransponderNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as the plain transponder check, against the GPS rental transponder number.
        /// </summary>
        private static bool IsGPSTransponderRentalAlreadyUsedThisRace(long gpsTransponderRentalTransponderNumber, List<RaceEntry> raceEntries)
        {
            foreach (RaceEntry raceEntry in raceEntries)
            {
                if (raceEntry.GPSTransponderRentalTransponderNumber == gpsTransponderRentalTransponderNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sorts the mains by the chosen splitting mode, may move the A mains, then gives them
        /// consecutive OrderNumbers after the round's existing active races and saves them. The
        /// parameter is reassigned by OrderBy(...).ToList(), so the caller's list keeps its order;
        /// only the Race objects' OrderNumber changes. A mode not matched below leaves the list in
        /// its given order and still renumbers it.
        /// </summary>
        private static void OrderSplitMainsRaces(long eventLID, long roundLID, List<Race> mainsRaces, MainOrderSplitting mainOrderSplitting)
        {
            // The OrderNumber of each class setting gives the class's position in the event and is
            // used as a sort key below.
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);

            if (mainOrderSplitting == MainOrderSplitting.LetterClassOrderFraction)
            {
                // Class order first, then letter descending so later letters run before A, then
                // main number, fraction descending and the odd flag. This branch uses First, so a
                // race whose class has no setting throws here.
                mainsRaces = mainsRaces.OrderBy(x => eventRaceClassSettings.Where(y => y.RaceClassLID == x.RaceClassLID).First().OrderNumber).ThenByDescending(x => x.MainLetter).ThenBy(x => x.MainNumber).ThenByDescending(x => x.MainLadderFraction).ThenBy(x => x.MainLadderIsOdd).ToList();
            }
            else if (mainOrderSplitting == MainOrderSplitting.LetterFraction || mainOrderSplitting == MainOrderSplitting.LetterFractionSplitAMains)
            {
                // Letter leads here and class order is only a later tie key. FirstOrDefault gives
                // a null key for a class without a setting, and OrderBy puts nulls first.
                mainsRaces = mainsRaces.OrderByDescending(x => x.MainLetter).ThenBy(x => x.MainNumber).ThenByDescending(x => x.MainLadderFraction).ThenBy(x => eventRaceClassSettings.Where(y => y.RaceClassLID == x.RaceClassLID).FirstOrDefault()?.OrderNumber).ThenBy(x => x.MainLadderIsOdd).ToList();
            }
            else if (mainOrderSplitting == MainOrderSplitting.NumberClassLetter)
            {
                // Main number leads, so for example every number-1 main of every class runs before
                // any number-2 main, with letters descending inside each class.
                mainsRaces = mainsRaces.OrderBy(x => x.MainNumber).ThenByDescending(x => x.MainLadderFraction).ThenBy(x => eventRaceClassSettings.Where(y => y.RaceClassLID == x.RaceClassLID).FirstOrDefault()?.OrderNumber).ThenByDescending(x => x.MainLetter).ThenBy(x => x.MainLadderIsOdd).ToList();
            }
            else if (mainOrderSplitting == MainOrderSplitting.DragRaceBrackets)
            {
                mainsRaces = BracketHelper.OrderSplitMainsRacesByDragRaceBracketsFinal(mainsRaces, eventRaceClassSettings);
            }

            // All A1, A2 and A3 races are lifted out of the sorted list and put back at fixed
            // places.
            if (mainOrderSplitting == MainOrderSplitting.LetterFractionSplitAMains)
            {
                bool mainAThree = false;
                List<Race> racesMainA1 = mainsRaces.Where(x => x.MainLetter == "A" && x.MainNumber == 1).ToList();
                foreach (Race raceMainA1 in racesMainA1)
                {
                    mainsRaces.Remove(raceMainA1);
                }

                List<Race> racesMainA2 = mainsRaces.Where(x => x.MainLetter == "A" && x.MainNumber == 2).ToList();
                foreach (Race raceMainA2 in racesMainA2)
                {
                    mainsRaces.Remove(raceMainA2);
                }

                List<Race> racesMainA3 = mainsRaces.Where(x => x.MainLetter == "A" && x.MainNumber == 3).ToList();
                if (racesMainA3.Count > 0)
                {
                    // Whether any A3 main exists decides whether A2 goes to the end or to the
                    // middle.
                    mainAThree = true;
                }
                foreach (Race raceMainA3 in racesMainA3)
                {
                    mainsRaces.Remove(raceMainA3);
                }

                // With no A3, the A1 races go to the front and the A2 races to the end.
                if (!mainAThree)
                {
                    int raceA1Insert = -1;
                    foreach (Race raceA1 in racesMainA1)
                    {
                        // Inserting after the index of the previous insert keeps the A1 races in
                        // their sorted order at the head: the first goes to 0, the next to 1, and
                        // so on.
                        mainsRaces.Insert(raceA1Insert + 1, raceA1);
                        raceA1Insert = mainsRaces.IndexOf(raceA1);
                    }
                    foreach (Race raceA2 in racesMainA2)
                    {
                        mainsRaces.Add(raceA2);
                    }
                }
                else
                {
                    int raceA1Insert = -1;
                    foreach (Race raceA1 in racesMainA1)
                    {
                        mainsRaces.Insert(raceA1Insert + 1, raceA1);
                        raceA1Insert = mainsRaces.IndexOf(raceA1);
                    }
                    // With an A3, the A2 races start just after the middle of the list as it now
                    // stands. With 8 races, Count/2 is 4, so the first A2 goes to index 5 and each
                    // further A2 follows it. The A3 races then go to the end.
                    raceA1Insert = mainsRaces.Count / 2;
                    foreach (Race raceA2 in racesMainA2)
                    {
                        mainsRaces.Insert(raceA1Insert + 1, raceA2);
                        raceA1Insert = mainsRaces.IndexOf(raceA2);
                    }
                    foreach (Race raceA3 in racesMainA3)
                    {
                        mainsRaces.Add(raceA3);
                    }
                }
            }

            // Numbering continues after the highest OrderNumber among the round's active races;
            // with none it starts at 0, so the first main gets 1. If the highest is 4, three mains
            // get 5, 6 and 7.
            long racesLastOrderNum = 0;
            List<Race> racesExist = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            if (racesExist.Count() > 0)
            {
                racesLastOrderNum = racesExist.Max(x => x.OrderNumber);
            }
            // All updates share one context and are written by a single SaveChanges at the end.
            using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                long orderNum = racesLastOrderNum;
                foreach (Race main in mainsRaces)
                {
                    orderNum++;
                    main.OrderNumber = orderNum;
                    ScoringEngineGlobal.DataManager.UpdateRace(main, context);
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the text shown as a driver's seeding basis. A null view model gives null.
        /// Practice and qualifying rounds always show detailed results plus the tie-breaker,
        /// whatever the seeding type. For other rounds the seeding type picks the field. Null means
        /// nothing to show: the knockout types, Top30DisplayLetterNumber, a missing registration
        /// date and any unlisted type.
        /// </summary>
        private static string? RenderSeedResultDisplay(RoundType newRoundType, HeatSeedingType headSeedingType, EventSeedingViewModel eventSeedingViewModel)
        {
            if (eventSeedingViewModel == null)
            {
                return null;
            }
            if (newRoundType == RoundType.PracticeRound || newRoundType == RoundType.QualifyingRound)
            {
                return eventSeedingViewModel.ResultsWithDetails + " " + eventSeedingViewModel.TieBreakerDisplay;
            }
            switch (headSeedingType)
            {
                case HeatSeedingType.ConsecutiveTime:
                    {
                        // Timed types show "N/A" when their value is null, empty or only
                        // whitespace.
                        if (!string.IsNullOrWhiteSpace(eventSeedingViewModel.Top2ConsecutiveTime))
                        {
                            return eventSeedingViewModel.Top2ConsecutiveTime;
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.ThreeConsecutiveTime:
                    {
                        if (!string.IsNullOrWhiteSpace(eventSeedingViewModel.Top3ConsecutiveTime))
                        {
                            return eventSeedingViewModel.Top3ConsecutiveTime;
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.FiveLapAverage:
                    {
                        if (!string.IsNullOrWhiteSpace(eventSeedingViewModel.Top5AverageTime))
                        {
                            return eventSeedingViewModel.Top5AverageTime;
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.Results:
                    {
                        if (!string.IsNullOrWhiteSpace(eventSeedingViewModel.Results))
                        {
                            return eventSeedingViewModel.Results;
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.FastestLap:
                    {
                        if (!string.IsNullOrWhiteSpace(eventSeedingViewModel.FastestSingleLap))
                        {
                            return eventSeedingViewModel.FastestSingleLap;
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                // These point-based types show the best points within the single round, followed
                // by the tie-breaker text.
                case HeatSeedingType.SeedByBestSinglePointTieBreakerLapsTimeOfThatRound:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerSingleBestLapsTime:
                case HeatSeedingType.SeedByBestSinglePointTieBreakerMostWinsInHighestPosition:
                case HeatSeedingType.BestPoints:
                    {
                        return eventSeedingViewModel.BestPointsInRound + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                case HeatSeedingType.BestPointsAndRandom:
                    {
                        return eventSeedingViewModel.BestPointsInRound + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                case HeatSeedingType.FewestRaceResultPtsAndRandom:
                    {
                        return eventSeedingViewModel.BestPointsInRound + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                // Total points alone, without tie-breaker text.
                case HeatSeedingType.TotalPoints:
                    {
                        return eventSeedingViewModel.TotalPoints;
                    }
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop3Consecutive:
                case HeatSeedingType.SeedByTotalPointsTieBreakerBestSinglePointThenBestSeedingTop5Average:
                case HeatSeedingType.TotalPointsAndFastestLap:
                    {
                        return eventSeedingViewModel.TotalPoints + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                case HeatSeedingType.FewestRaceResultPts:
                    {
                        return eventSeedingViewModel.TotalPoints + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                // These types use BestPointsInRounds (across rounds) rather than
                // BestPointsInRound.
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerFastestTop3Consecutive:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerBestCombinedLapsTime:
                case HeatSeedingType.SeedByBestTotalPointsTieBreakerIFMARAllClasses:
                case HeatSeedingType.BestPointsFinal:
                    {
                        return eventSeedingViewModel.BestPointsInRounds + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                case HeatSeedingType.BestScoreAndFastestLap:
                    {
                        return eventSeedingViewModel.BestPointsInRounds + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                case HeatSeedingType.BestScoreFast5FinalAndFastestLap:
                    {
                        return eventSeedingViewModel.BestPointsInRounds + " " + eventSeedingViewModel.TieBreakerDisplay;
                    }
                // Knockout seeding types have no per-driver seed text.
                case HeatSeedingType.Three2SixKO:
                    return null;
                case HeatSeedingType.Six2TwelveKO:
                    return null;
                case HeatSeedingType.Twelve2EighteenKO:
                    return null;
                case HeatSeedingType.Eighteen2TwentyFourKO:
                    return null;
                case HeatSeedingType.Twenty4Driver2FortyEightNaturalKO:
                    return null;
                case HeatSeedingType.Transponder2SixtyKO:
                    return null;
                case HeatSeedingType.PillNumber:
                    {
                        if (eventSeedingViewModel.PillNumber != null)
                        {
                            return string.Format("Pill #{0}", eventSeedingViewModel.PillNumber);
                        }
                        else
                        {
                            return "No pill";
                        }
                    }
                case HeatSeedingType.Top30DisplayLetterNumber:
                    {

                        return null;
                    }
                case HeatSeedingType.PriorEventPosition:
                    {
                        // The prior position is shown in ordinal form built by
                        // DisplayHelper.AddOrdinal, with "N/A" when it is unknown.
                        if (eventSeedingViewModel.PriorPosition != null)
                        {
                            return string.Format("{0} in past event", DisplayHelper.AddOrdinal(eventSeedingViewModel.PriorPosition.Value));
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.PriorSeriesPosition:
                    {
                        if (eventSeedingViewModel.PriorPosition != null)
                        {
                            return string.Format("{0} in series", DisplayHelper.AddOrdinal(eventSeedingViewModel.PriorPosition.Value));
                        }
                        else
                        {
                            return "N/A";
                        }
                    }
                case HeatSeedingType.OnlineRegistrationDate:
                    {
                        // A missing registration date yields null rather than "N/A".
                        if (eventSeedingViewModel.OnlineRegistrationDateTime == null)
                        {

                            return null;
                        }
                        else
                        {
                            // Formatted with the application-wide
                            // ScoringEngineGlobal.DateTimeFormatString.
                            return eventSeedingViewModel.OnlineRegistrationDateTime.Value.ToString(ScoringEngineGlobal.DateTimeFormatString);
                        }
                    }
                case HeatSeedingType.LocalRegisteredDate:
                    {
                        if (eventSeedingViewModel.LocalRegisteredDateTime == null)
                        {
                            return null;
                        }
                        else
                        {
                            return eventSeedingViewModel.LocalRegisteredDateTime.Value.ToString(ScoringEngineGlobal.DateTimeFormatString);
                        }
                    }
                case HeatSeedingType.PilotGradeAndRanking:
                    {
                        // The grade, or "N/A" when it is missing, then the driver ability, joined
                        // by a space.
                        return string.Format("{0} {1}", eventSeedingViewModel.FENNELIXFormulaGrade != null ? eventSeedingViewModel.FENNELIXFormulaGrade.ToString() : "N/A", eventSeedingViewModel.DriverAbility);
                    }
                case HeatSeedingType.PilotRanking:
                    {
                        return eventSeedingViewModel.FENNELIXDriverRanking != null ? eventSeedingViewModel.FENNELIXDriverRanking.ToString() : "N/A";
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keeps at most the first 50 characters: a 60-character result comes back as its first 50.
        /// Null, empty and whitespace-only values come back unchanged.
        /// </summary>
        private static string? RestrictSeedResultLength(string? seedResult)
        {
            if (string.IsNullOrWhiteSpace(seedResult))
            {
                return seedResult;
            }
            if (seedResult.Length <= 50)
            {
                return seedResult;
            }
            else
            {
                return seedResult.Substring(0, 50);
            }
        }

        /// <summary>
        /// When keeping numbers, looks up this registration's first entry in the previous round and
        /// tries to reuse its car number. Otherwise, or when the driver had no entry last round,
        /// takes the lowest free number.
        /// </summary>
        private static long AssignCarNumber(bool keepSameCarNumbers, List<RaceEntry> lastRoundRaceEntries, long eventRegistrationForRaceClassLID, List<long> carNumbersUsedThisRace)
        {
            if (keepSameCarNumbers)
            {
                RaceEntry? lastRaceEntryForThisPilot = lastRoundRaceEntries.Where(x => x.EventRegistrationLID == eventRegistrationForRaceClassLID).FirstOrDefault();
                if (lastRaceEntryForThisPilot != null)
                {
                    return DetermineCanKeepCarNumberOrNewCarNumber(carNumbersUsedThisRace, lastRaceEntryForThisPilot.CarNumber);
                }
            }
            return DetermineCanKeepCarNumberOrNewCarNumber(carNumbersUsedThisRace, null);
        }
        /// <summary>
        /// Reuses the previous number if no number is used yet in this race or it is not among the
        /// used ones; otherwise takes the lowest free positive number. With used {1, 2, 4}, a
        /// previous 5 is kept, while a previous 2 gives 3.
        /// </summary>
        private static long DetermineCanKeepCarNumberOrNewCarNumber(List<long> carNumbersUsedThisRace, long? carNumberUsedLastRound)
        {
            if (carNumberUsedLastRound != null)
            {
                if (carNumbersUsedThisRace == null)
                {
                    return carNumberUsedLastRound.Value;
                }
                if (carNumbersUsedThisRace.Count == 0)
                {
                    return carNumberUsedLastRound.Value;
                }
                if (!carNumbersUsedThisRace.Where(x => x == carNumberUsedLastRound).Any())
                {
                    return carNumberUsedLastRound.Value;
                }
            }
            // Counts up from 1 and stops at the first value not in the list. This always ends,
            // because the list is finite.
            long newCarNumber = 1;
            while (true)
            {
                if (!carNumbersUsedThisRace.Where(x => x == newCarNumber).Any())
                {
                    return newCarNumber;
                }
                newCarNumber++;
            }
        }

        /// <summary>
        /// Passes the previous round's video frequency on only when keeping frequencies is on and
        /// the driver had an entry last round; otherwise the first free allowed frequency is
        /// chosen.
        /// </summary>
        private static EventFPVFrequency? AssignEventFPVFrequency(bool keepSameFPVFrequencies, RaceEntry? lastRoundRaceEntry, List<EventFPVFrequency> eventFPVFrequenciesUsedThisRace, List<EventFPVFrequency> eventFPVFrequenciesAllowedInEvent)
        {
            if (keepSameFPVFrequencies && lastRoundRaceEntry != null)
            {
                return AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedThisRace, lastRoundRaceEntry.VideoFrequency, eventFPVFrequenciesAllowedInEvent);
            }
            else
            {
                return AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(eventFPVFrequenciesUsedThisRace, null, eventFPVFrequenciesAllowedInEvent);
            }
        }
        private static EventFPVFrequency? AssignEventFPVFrequencyTryKeepingPriorVideoFrequency(List<EventFPVFrequency> eventFPVFrequenciesUsedThisRace, long? videoFrequencyUsedLastRound, List<EventFPVFrequency> eventFPVFrequenciesAllowedInEvent)
        {
            // Null when either list is missing, so the entry gets no frequency.
            if (eventFPVFrequenciesUsedThisRace == null)
            {
                return null;
            }
            if (eventFPVFrequenciesAllowedInEvent == null)
            {
                return null;
            }
            // Free frequencies are the allowed ones whose Frequency value no used entry has,
            // compared by value and not by object. The allowed list's order is kept. Allowed [1,
            // 2, 3] with 1 used gives [2, 3].
            List<EventFPVFrequency> frequenciesAvailable = eventFPVFrequenciesAllowedInEvent.Where(x => !eventFPVFrequenciesUsedThisRace.Select(y => y.Frequency).Contains(x.Frequency)).ToList();
            if (frequenciesAvailable.Count == 0)
            {
                return null;
            }
            // The previous frequency wins only if it is still free. With free [2, 3], a previous 3
            // returns 3, while a previous 1 or none falls through to 2.
            if (videoFrequencyUsedLastRound != null)
            {
                EventFPVFrequency? eventFPVFrequency = frequenciesAvailable.Where(x => x.Frequency == videoFrequencyUsedLastRound.Value).FirstOrDefault();
                if (eventFPVFrequency != null)
                {
                    return eventFPVFrequency;
                }
            }
            // Fallback is the first free frequency in the allowed list's order.
            return frequenciesAvailable[0];
        }
    }
}
