/*
 * Builds per-round result rows for one registration's seeding view from flat lists of rounds,
 * races and race entries passed in by the caller. Each lookup first narrows the races to those
 * whose RoundLID matches. It then finds the entry belonging to the registration held in
 * _eventRegistration among those races, keeping the first match.
 * CreateEventMainSeedingRoundResultViewModels walks every round and fills a row with the starting
 * position, race, entry, finishing position, points, timing figures and the race leader's figures.
 * When the registration has no usable result, fallback positions and rule-based replacement points
 * stand in.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        /// <summary>
        /// Returns the race in the round that holds this registration's entry. Returns null when
        /// the registration has no entry in any race of that round.
        /// </summary>
        private TorteRex.ScoringEngine.Model.Race GetEventSeedingRoundResultViewModelRaceForRound(long roundLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return null;
            // Race LIDs of the round are collected so entries can be matched by membership. If the
            // round has no races, this list is empty, no entry matches, and the method returns
            // null.
            var allRaceLIDsForRound = allRacesForRound.Select(x => x.LID).ToList();

            // If the registration appears in more than one race of the round, only the first entry
            // in allRaceEntries order is kept.
            var thisRaceEntryForRound = allRaceEntries.Where(x => allRaceLIDsForRound.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
            if (thisRaceEntryForRound == null)
                return null;

            var raceForThisRaceEntry = allRacesForRound.Where(x => x.LID == thisRaceEntryForRound.RaceLID).FirstOrDefault();
            return raceForThisRaceEntry;
        }

        /// <summary>
        /// Uses the same narrowing as the race lookup but returns the entry itself. Returns null
        /// when the registration took no part in the round.
        /// </summary>
        private TorteRex.ScoringEngine.Model.RaceEntry GetEventSeedingRoundResultViewModelRaceEntryForRound(long roundLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return null;
            var allRaceLIDsForRound = allRacesForRound.Select(x => x.LID).ToList();

            return allRaceEntries.Where(x => allRaceLIDsForRound.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
        }

        /// <summary>
        /// Computes a fallback finishing position for a registration that has no placed result in
        /// the round. The candidate is the largest value taken over all races of the round.
        /// </summary>
        private long CalculateSeedingPositionForRoundDidNotRaceOrNoLaps(long roundLID, long raceClassLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            // Starts at 1, so a round with no races, or with no placed entries, yields position 1.
            long result = 1;

            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return result;

            foreach (var raceForRound in allRacesForRound)
            {
                // Each race is handled on its own, and a race with no entries contributes no
                // candidate.
                var allRaceEntriesForRace = allRaceEntries.Where(x => x.RaceLID == raceForRound.LID).ToList();

                if (allRaceEntriesForRace.Count > 0)
                {
                    // Sorting by the nullable FinalPositionOverall puts nulls first. So when any
                    // entry has a position, the last element holds the highest one.
                    allRaceEntriesForRace = allRaceEntriesForRace.OrderBy(x => x.FinalPositionOverall).ToList();

                    // If even the last entry has no position, no entry in this race is placed and
                    // the race adds no candidate.
                    if (allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].FinalPositionOverall.HasValue)
                    {
                        // A last-placed entry with zero laps and zero time is itself a non-runner,
                        // so the fallback shares its position instead of going one past it.
                        if (allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].CompletedLaps == 0 && allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].CompletedTime == 0)
                        {
                            if (result < allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].FinalPositionOverall.Value)
                                result = allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].FinalPositionOverall.Value;
                        }
                        else
                        {
                            // Otherwise the fallback goes one past the last placed finisher.
                            // Example: a race placing 1 to 6 with laps gives 7, and another race
                            // whose last entry at 4 has no laps gives 4. The larger, 7, is
                            // returned.
                            if (result < allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].FinalPositionOverall.Value + 1)
                                result = allRaceEntriesForRace[allRaceEntriesForRace.Count - 1].FinalPositionOverall.Value + 1;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the entry placed first overall in the race where this registration ran during the
        /// round. Returns null when the registration has no entry in the round or no entry in that
        /// race holds position 1.
        /// </summary>
        private TorteRex.ScoringEngine.Model.RaceEntry GetEventSeedingRoundResultViewModelRaceLeaderRaceEntryForRound(long roundLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return null;
            var allRaceLIDsForRound = allRacesForRound.Select(x => x.LID).ToList();

            var thisRaceEntryForRound = allRaceEntries.Where(x => allRaceLIDsForRound.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
            if (thisRaceEntryForRound == null)
                return null;

            var raceForThisRaceEntry = allRacesForRound.Where(x => x.LID == thisRaceEntryForRound.RaceLID).FirstOrDefault();

            var raceLeaderRaceEntry = allRaceEntries.Where(x => x.RaceLID == raceForThisRaceEntry.LID && x.FinalPositionOverall == 1).FirstOrDefault();
            return raceLeaderRaceEntry;
        }

        /// <summary>
        /// Produces one row per round, in allRounds order, for the registration in
        /// _eventRegistration. Each row carries the round, starting position, race and entry,
        /// finishing position, points when the seeding type scores them, timing figures and
        /// race-leader figures.
        /// </summary>
        private List<EventMainSeedingRoundResultViewModel> CreateEventMainSeedingRoundResultViewModels(TorteRex.ScoringEngine.Model.EventRoundTypePointRule eventRoundTypePointRule, List<TorteRex.ScoringEngine.Model.EventRoundTypePositionPoint> eventRoundTypePositionPoints, TorteRex.ScoringEngine.Model.Enums.MainSeedingType mainSeedingType, List<TorteRex.ScoringEngine.Model.RaceEntry> filteredDriverRaceEntries, List<TorteRex.ScoringEngine.Model.Round> allRounds, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries, List<TorteRex.ScoringEngine.Model.EventRegistration> allEventRegistrations, long raceClassLID)
        {
            var result = new List<EventMainSeedingRoundResultViewModel>();
            // If any of the rounds, races or entries lists is empty, no rows are produced at all,
            // not even placeholder rows.
            if (allRounds.Count == 0)
                return result;
            if (allRaces.Count == 0)
                return result;
            if (allRaceEntries.Count == 0)
                return result;

            foreach (var round in allRounds)
            {
                // A fresh row is built for each round, and nothing carries over from one round to
                // the next.
                var eventMainSeedingRoundResultViewModel = new EventMainSeedingRoundResultViewModel();
                eventMainSeedingRoundResultViewModel.Round = round;

                eventMainSeedingRoundResultViewModel.StartingPosition = GetEventMainSeedingRoundResultViewModelStartingPositionForRound(round.LID, allRaces, allRaceEntries);

                eventMainSeedingRoundResultViewModel.Race = GetEventMainSeedingRoundResultViewModelRaceForRound(round.LID, allRaces, allRaceEntries);
                eventMainSeedingRoundResultViewModel.RaceEntry = GetEventMainSeedingRoundResultViewModelRaceEntryForRound(round.LID, allRaces, allRaceEntries);

                // The entry's overall position is used only when both its overall and in-class
                // positions are present and non-zero. Otherwise, including when there is no entry,
                // a fallback position is computed from all races and entries of the round.
                if (eventMainSeedingRoundResultViewModel.RaceEntry != null && eventMainSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall.HasValue && eventMainSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall != 0 && eventMainSeedingRoundResultViewModel.RaceEntry.FinalPositionInClass.HasValue && eventMainSeedingRoundResultViewModel.RaceEntry.FinalPositionInClass != 0)
                    eventMainSeedingRoundResultViewModel.FinishingPosition = eventMainSeedingRoundResultViewModel.RaceEntry.FinalPositionOverall.Value;
                else
                    eventMainSeedingRoundResultViewModel.FinishingPosition = CalculateMainSeedingPositionForRoundDidNotRaceOrNoLaps(round.LID, raceClassLID, allRaces, allRaceEntries);

                // Points are set only for these two seeding types. For any other type the row's
                // Points keeps whatever value a new row starts with.
                if (mainSeedingType == TorteRex.ScoringEngine.Model.Enums.MainSeedingType.FastestLaps || mainSeedingType == TorteRex.ScoringEngine.Model.Enums.MainSeedingType.FinishingOrder)
                {
                    // Points already recorded on the entry take precedence. They are computed here
                    // only when the entry, or its Points, is missing.
                    if (eventMainSeedingRoundResultViewModel.RaceEntry == null || eventMainSeedingRoundResultViewModel.RaceEntry.Points == null)
                    {
                        if (mainSeedingType == TorteRex.ScoringEngine.Model.Enums.MainSeedingType.FastestLaps)
                        {
                            // Fastest-laps seeding gives an unscored result the points for the
                            // last position, counted as the number of registrations in this race
                            // class. With 8 registrations, the position-8 points row is used, or
                            // NoPositionPoints if no such row exists.
                            var allRegistrationsForRaceClassInEvent = allEventRegistrations.Where(x => x.RaceClassLID == raceClassLID).ToList();
                            var eventRoundTypePositionPointForNoPosition = eventRoundTypePositionPoints.Where(x => x.Position == allRegistrationsForRaceClassInEvent.Count()).FirstOrDefault();
                            if (eventRoundTypePositionPointForNoPosition != null)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePositionPointForNoPosition.Points;
                            else
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoPositionPoints;
                        }
                        else if (mainSeedingType == TorteRex.ScoringEngine.Model.Enums.MainSeedingType.FinishingOrder)
                        {
                            // Finishing-order seeding uses the points row matching the finishing
                            // position set above, falling back to NoPositionPoints when no row
                            // matches.
                            var eventRoundTypePositionPointForFinishingPosition = eventRoundTypePositionPoints.Where(x => x.Position == eventMainSeedingRoundResultViewModel.FinishingPosition).FirstOrDefault();
                            if (eventRoundTypePositionPointForFinishingPosition != null)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePositionPointForFinishingPosition.Points;
                            else
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoPositionPoints;
                        }

                        // The replacement rules run in sequence and each overwrites the one
                        // before. With several flags set, did-not-finish outranks did-not-start,
                        // which outranks disqualification, which outranks no laps. The no-laps
                        // rule also covers a missing entry.
                        if (eventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled)
                        {
                            if (eventMainSeedingRoundResultViewModel.RaceEntry == null || eventMainSeedingRoundResultViewModel.RaceEntry.CompletedLaps == 0)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.NoLapsInRaceReplacement;
                        }
                        if (eventRoundTypePointRule.IsDisqualificationReplacementEnabled)
                        {
                            if (eventMainSeedingRoundResultViewModel.RaceEntry != null && eventMainSeedingRoundResultViewModel.RaceEntry.IsDisqualified)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DisqualificationReplacement;
                        }
                        if (eventRoundTypePointRule.IsDidNotStartReplacementEnabled)
                        {
                            if (eventMainSeedingRoundResultViewModel.RaceEntry != null && eventMainSeedingRoundResultViewModel.RaceEntry.IsDidNotStart)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DidNotStartReplacement;
                        }
                        if (eventRoundTypePointRule.IsDidNotFinishReplacementEnabled)
                        {
                            if (eventMainSeedingRoundResultViewModel.RaceEntry != null && eventMainSeedingRoundResultViewModel.RaceEntry.IsDidNotFinish)
                                eventMainSeedingRoundResultViewModel.Points = eventRoundTypePointRule.DidNotFinishReplacement;
                        }
                    }
                    else
                        eventMainSeedingRoundResultViewModel.Points = eventMainSeedingRoundResultViewModel.RaceEntry.Points.Value;
                }

                // With no entry, counts and times are zeroed and the lap-based figures are set to
                // decimal.MaxValue. Under an ascending comparison they therefore rank behind any
                // real lap time.
                if (eventMainSeedingRoundResultViewModel.RaceEntry == null)
                {
                    eventMainSeedingRoundResultViewModel.IsDisqualified = false;
                    eventMainSeedingRoundResultViewModel.CompletedLaps = 0;
                    eventMainSeedingRoundResultViewModel.CompletedTime = 0;
                    eventMainSeedingRoundResultViewModel.CurrentSectorNumber = 0;
                    eventMainSeedingRoundResultViewModel.SectorTimeSinceLastLap = 0;
                    eventMainSeedingRoundResultViewModel.CurrentSplitNumber = 0;
                    eventMainSeedingRoundResultViewModel.SplitTimeSinceLastLap = 0;
                    eventMainSeedingRoundResultViewModel.FastestLap = decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.SecondFastestLap = decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top2Consecutive = decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top3Consecutive = decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top5Average = decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.IsDidNotStart = false;
                    eventMainSeedingRoundResultViewModel.IsFalseStart = false;
                    eventMainSeedingRoundResultViewModel.IsDidNotFinish = false;
                }
                else
                {
                    eventMainSeedingRoundResultViewModel.IsDisqualified = eventMainSeedingRoundResultViewModel.RaceEntry.IsDisqualified;
                    eventMainSeedingRoundResultViewModel.CompletedLaps = eventMainSeedingRoundResultViewModel.RaceEntry.CompletedLaps;
                    eventMainSeedingRoundResultViewModel.CompletedTime = eventMainSeedingRoundResultViewModel.RaceEntry.CompletedTime;
                    eventMainSeedingRoundResultViewModel.CurrentSectorNumber = eventMainSeedingRoundResultViewModel.RaceEntry.CurrentSectorNumber;
                    eventMainSeedingRoundResultViewModel.SectorTimeSinceLastLap = eventMainSeedingRoundResultViewModel.RaceEntry.SectorTimeSinceLastLap;
                    eventMainSeedingRoundResultViewModel.CurrentSplitNumber = eventMainSeedingRoundResultViewModel.RaceEntry.CurrentSplitNumber;
                    eventMainSeedingRoundResultViewModel.SplitTimeSinceLastLap = eventMainSeedingRoundResultViewModel.RaceEntry.SplitTimeSinceLastLap;
                    // Missing timing values on an entry get the same decimal.MaxValue sentinel
                    // used for a missing entry.
                    eventMainSeedingRoundResultViewModel.FastestLap = eventMainSeedingRoundResultViewModel.RaceEntry.FastestLap.HasValue ? eventMainSeedingRoundResultViewModel.RaceEntry.FastestLap.Value : decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.SecondFastestLap = eventMainSeedingRoundResultViewModel.RaceEntry.SecondFastestLap.HasValue ? eventMainSeedingRoundResultViewModel.RaceEntry.SecondFastestLap.Value : decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top2Consecutive = eventMainSeedingRoundResultViewModel.RaceEntry.Top2Consecutive.HasValue ? eventMainSeedingRoundResultViewModel.RaceEntry.Top2Consecutive.Value : decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top3Consecutive = eventMainSeedingRoundResultViewModel.RaceEntry.Top3Consecutive.HasValue ? eventMainSeedingRoundResultViewModel.RaceEntry.Top3Consecutive.Value : decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.Top5Average = eventMainSeedingRoundResultViewModel.RaceEntry.Top5Average.HasValue ? eventMainSeedingRoundResultViewModel.RaceEntry.Top5Average.Value : decimal.MaxValue;
                    eventMainSeedingRoundResultViewModel.IsDidNotStart = eventMainSeedingRoundResultViewModel.RaceEntry.IsDidNotStart;
                    eventMainSeedingRoundResultViewModel.IsFalseStart = eventMainSeedingRoundResultViewModel.RaceEntry.IsFalseStart;
                    eventMainSeedingRoundResultViewModel.IsDidNotFinish = eventMainSeedingRoundResultViewModel.RaceEntry.IsDidNotFinish;
                }

                // Every row starts as not the best round; nothing in this method marks one.
                eventMainSeedingRoundResultViewModel.IsBestRound = false;

                // Leader figures let the row be compared against the winner of the same race.
                // Without a leader they are zero and marked not disqualified.
                var raceLeaderRaceEntry =  GetEventMainSeedingRoundResultViewModelRaceLeaderRaceEntryForRound(round.LID, allRaces, allRaceEntries);
                if (raceLeaderRaceEntry == null)
                {
                    eventMainSeedingRoundResultViewModel.RaceLeaderIsDisqualified = false;
                    eventMainSeedingRoundResultViewModel.RaceLeaderCompletedLaps = 0;
                    eventMainSeedingRoundResultViewModel.RaceLeaderCompletedTime = 0;
                }
                else
                {
                    eventMainSeedingRoundResultViewModel.RaceLeaderIsDisqualified = raceLeaderRaceEntry.IsDisqualified;
                    eventMainSeedingRoundResultViewModel.RaceLeaderCompletedLaps = raceLeaderRaceEntry.CompletedLaps;
                    eventMainSeedingRoundResultViewModel.RaceLeaderCompletedTime = raceLeaderRaceEntry.CompletedTime;
                }

                result.Add(eventMainSeedingRoundResultViewModel);
            }

            return result;
        }

        /// <summary>
        /// Returns the registration's OrderNumber in the round as its starting position. Null or
        /// empty inputs give 1.
        /// </summary>
        private long GetEventMainSeedingRoundResultViewModelStartingPositionForRound(long roundLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            if (allRaces == null) return 1;
            if (allRaces.Count == 0) return 1;
            if (allRaceEntries == null) return 1;
            if (allRaceEntries.Count == 0) return 1;

            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return 1;
            var allRaceLIDsForRound = allRacesForRound.Select(x => x.LID).ToList();

            var thisRaceEntryForRound = allRaceEntries.Where(x => allRaceLIDsForRound.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
            // When the registration has no entry in the round, it starts one past the highest
            // OrderNumber among all entries passed in, not only this round's. Example: a maximum
            // of 10 gives 11.
            if (thisRaceEntryForRound == null)
                return allRaceEntries.Max(x => x.OrderNumber) + 1;

            return thisRaceEntryForRound.OrderNumber;
        }

        /// <summary>
        /// Main-seeding counterpart of the race lookup above, with the same narrowing and
        /// first-match rule. Returns null when the registration has no entry in the round.
        /// </summary>
        private TorteRex.ScoringEngine.Model.Race GetEventMainSeedingRoundResultViewModelRaceForRound(long roundLID, List<TorteRex.ScoringEngine.Model.Race> allRaces, List<TorteRex.ScoringEngine.Model.RaceEntry> allRaceEntries)
        {
            var allRacesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();
            if (allRacesForRound == null)
                return null;
            var allRaceLIDsForRound = allRacesForRound.Select(x => x.LID).ToList();

            var thisRaceEntryForRound = allRaceEntries.Where(x => allRaceLIDsForRound.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
            if (thisRaceEntryForRound == null)
                return null;

            var raceForThisRaceEntry = allRacesForRound.Where(x => x.LID == thisRaceEntryForRound.RaceLID).FirstOrDefault();
            return raceForThisRaceEntry;
        }
    }
}
