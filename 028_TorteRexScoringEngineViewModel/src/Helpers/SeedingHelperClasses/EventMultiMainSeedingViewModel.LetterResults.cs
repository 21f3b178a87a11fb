using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Security.Cryptography;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventMultiMainSeedingViewModel : ViewModelBase
    {

        /// <summary>
        /// Takes the point rule (sort direction and fallback points), the per-position points
        /// table, the configured number of mains, the main races present, and every entry and lap
        /// that may belong to them; highestPositionValue sets how many finishing positions the
        /// position-count tie-breaker covers. It reads _eventRegistration to pick this driver's
        /// entries, and it reads the two letter tie-breaker rule fields to choose how the mains
        /// combine.
        /// </summary>
        private void LoadLetterMultiMainResults(EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, long mainRacesCount, List<Race> mainRaces, List<RaceEntry> allRaceEntries, List<RaceLap> allRaceLaps, long highestPositionValue)
        {
            // Collects this registration's entry from each main numbered 1, 2, 3 or unnumbered, in
            // mainRaces order. Its count is matched against mainRaces.Count below to pick a
            // branch, and several branches replace it with a reordered copy.
            List<RaceEntry> raceEntryMultiMainSorters = new List<RaceEntry>();
            // Turns the rule's sort direction into a factor for the OrderBy(x => x.Points *
            // incrementMultiplier) calls: ascending keeps points as they are so the lowest comes
            // first, and any other direction negates them so the highest comes first. For example,
            // points 3, 5 and 8 order as 3, 5, 8 with the factor 1 and as 8, 5, 3 with -1.
            int incrementMultiplier = eventRoundTypePointRule.SortType == TorteRex.TimingEngine.Enums.SortType.Ascending ? 1 : -1;
            // Digit count of the highest position, used as the fixed width of each count in
            // _sortPositionCountList; for a highest position of 12 this is 2, so a count of 1 is
            // written as "01".
            int numberPad = highestPositionValue.ToString().Length;

            RaceEntry currentRaceEntry = allRaceEntries.Where(x => mainRaces.Select(y => y.LID).Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration!.LID).FirstOrDefault();
            if (currentRaceEntry == null)
            {
                // With no entry in any main, every field keeps its previous value and no result or
                // tie-breaker text is built.
                return;
            }

            if (mainRaces.Count > 0)
            {
                // Largest MultiMainCount among the mains present.
                _multiMainCount = mainRaces.Max(x => x.MultiMainCount);
            }

            // Each pass records the race's identity, finds or builds this registration's entry,
            // fills the per-main sort fields for its main number and adds its lap statistics to
            // the running totals.
            foreach (Race mainRace in mainRaces)
            {
                if (mainRace.MainNumber != null)
                {
                    // Main numbers 1 to 3 map to the single, double and triple race ID and LID
                    // fields; any other number leaves them unchanged, and the same numbers are
                    // skipped again when the entry is placed in its per-main slot.
                    switch (mainRace.MainNumber)
                    {
                        case 1:
                            _singleRaceID = mainRace.ID;
                            _singleRaceLID = mainRace.LID;
                            break;
                        case 2:
                            _doubleRaceID = mainRace.ID;
                            _doubleRaceLID = mainRace.LID;
                            break;
                        case 3:
                            _tripleRaceID = mainRace.ID;
                            _tripleRaceLID = mainRace.LID;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // An unnumbered race counts as the single main, but only its LID is stored;
                    // _singleRaceID keeps whatever it held before.
                    _singleRaceLID = mainRace.LID;
                }

                // This registration's entry in the current race, or null when the driver has none
                // there; with several matches only the first is used.
                RaceEntry? raceEntry = allRaceEntries.Where(x => x.RaceLID == mainRace.LID && x.EventRegistrationLID == _eventRegistration!.LID).FirstOrDefault();

                // Keeps the lowest OrderNumber seen across the mains. The field is only ever
                // lowered here, so its starting value has to be set before the call for the
                // minimum to mean anything.
                if (raceEntry != null && raceEntry.OrderNumber < _bestOrderNumber)
                {
                    _bestOrderNumber = raceEntry.OrderNumber;
                }

                if (mainRace.MainNumber == 1)
                {
                    // Only main number 1 supplies the seed position; if the driver has no entry in
                    // that main, the seed position becomes null.
                    _mainSeedPosition = raceEntry?.SeedPosition;
                }

                // One past the number of entries in this race, the place given to a driver with no
                // final position there. With 8 entries in the race (the driver's own included, if
                // present) the value is 9.
                int position = allRaceEntries.Where(x => x.RaceLID == mainRace.LID).Count() + 1;

                // Points for that fallback place: NoPositionPoints from the rule, replaced by the
                // first table row whose Position equals it. With position 9 and no row for 9, the
                // driver gets NoPositionPoints, which may itself be null.
                decimal? positionPoints = eventRoundTypePointRule.NoPositionPoints;
                EventRoundTypePositionPoint? eventRoundTypePositionPoint = eventRoundTypePositionPoints.Where(x => x.Position == position).FirstOrDefault();
                if (eventRoundTypePositionPoint != null)
                {
                    positionPoints = eventRoundTypePositionPoint.Points;
                }

                if (raceEntry != null)
                {
                    // An existing entry missing either final position is treated as unplaced: both
                    // positions take the fallback place, laps, sectors, splits and time are
                    // zeroed, and points come from that place. This writes to the shared object
                    // from allRaceEntries, so the caller's list sees the change; entries that
                    // already have both positions keep their own points.
                    if (raceEntry.FinalPositionOverall == null || raceEntry.FinalPositionInClass == null)
                    {
                        raceEntry.FinalPositionOverall = position;
                        raceEntry.FinalPositionInClass = position;
                        raceEntry.CompletedLaps = 0;
                        raceEntry.CurrentSectorNumber = 0;
                        raceEntry.SectorTimeSinceLastLap = 0;
                        raceEntry.CurrentSplitNumber = 0;
                        raceEntry.SplitTimeSinceLastLap = 0;
                        raceEntry.CompletedTime = 0;
                        raceEntry.Points = positionPoints;
                    }
                }
                else
                {
                    raceEntry = new RaceEntry();
                    // LID 0 marks the entry as built here, and the lap lookup further down is
                    // skipped for it.
                    raceEntry.LID = 0;
                    raceEntry.RaceLID = mainRace.LID;
                    raceEntry.EventRegistrationLID = currentRaceEntry.EventRegistrationLID;
                    raceEntry.OrderNumber = 0;
                    raceEntry.CarNumber = 0;
                    raceEntry.TransponderRentalColor = null;
                    raceEntry.TransponderRentalNumber = null;
                    raceEntry.TransponderRentalTransponderNumber = null;
                    raceEntry.IsVideoFrequencyChanged = false;
                    raceEntry.VideoFrequency = null;
                    raceEntry.SeedPosition = null;
                    raceEntry.SeedResult = null;
                    raceEntry.IsDisqualified = false;
                    raceEntry.DisqualifiedReason = null;
                    raceEntry.IsDidNotStart = true;
                    raceEntry.IsFalseStart = false;
                    raceEntry.IsDidNotFinish = true;
                    raceEntry.IsStaggeredStartForced = false;
                    raceEntry.StaggeredStartLapType = null;
                    raceEntry.StaggeredStartMicrosecondsUTC = null;
                    raceEntry.DragRaceStartMicrosecondsUTC = null;
                    raceEntry.FinalPositionOverall = position;
                    raceEntry.FinalPositionInClass = position;
                    raceEntry.DialInTime = null;
                    raceEntry.ReactionTime = null;
                    raceEntry.SixtyFootTime = null;
                    raceEntry.MidElapsedTime = null;
                    raceEntry.FinalElapsedTime = null;
                    raceEntry.HoleShotTime = null;
                    raceEntry.CompletedLaps = 0;
                    raceEntry.CurrentSectorNumber = 0;
                    raceEntry.SectorTimeSinceLastLap = 0;
                    raceEntry.CurrentSplitNumber = 0;
                    raceEntry.SplitTimeSinceLastLap = 0;
                    raceEntry.CompletedTime = 0;
                    raceEntry.FastestLap = null;
                    raceEntry.SecondFastestLap = null;
                    raceEntry.ThirdFastestLap = null;
                    raceEntry.AverageLap = null;
                    raceEntry.Top5Average = null;
                    raceEntry.Top10Average = null;
                    raceEntry.Top15Average = null;
                    raceEntry.Top2Consecutive = null;
                    raceEntry.Top3Consecutive = null;
                    raceEntry.StandardDeviation = null;
                    raceEntry.ConsistencyPercent = null;
                    raceEntry.JokerLanePassedCount = 0;
                    raceEntry.FastestSpeedTrapKPH = null;
                    raceEntry.FastestRaceLineKPH = null;
                    raceEntry.LastVoltage = null;
                    raceEntry.LastTemperatureCelcius = null;
                    raceEntry.Points = positionPoints;
                }

                // Chooses the sorting type that decides which finish position feeds the sort
                // fields. The finish-specific type is used when IsUsingFinishRaceClassSorting is
                // true, otherwise the race's own type; a missing flag counts as false, and a
                // missing type falls back to PerClass.
                RaceClassSortingType? raceClassSortingType = (mainRace.IsUsingFinishRaceClassSorting ?? false) ? mainRace.FinishRaceClassSortingType : mainRace.RaceClassSortingType;
                if (raceClassSortingType == null)
                {
                    raceClassSortingType = RaceClassSortingType.PerClass;
                }

                if (raceEntry != null)
                {
                    // Copies this main's entry into the slot for its main number and adds it to
                    // the sorter list. PerClass sorting uses the in-class position and any other
                    // type uses the overall position. The (decimal) casts on Points need a
                    // non-null Points value.
                    switch (mainRace.MainNumber)
                    {
                        case 1:
                            _sortSingleIsDisqualified = raceEntry.IsDisqualified;
                            _sortSingleFinish = raceClassSortingType != RaceClassSortingType.PerClass ? (long)raceEntry.FinalPositionOverall! : (long)raceEntry.FinalPositionInClass!;
                            _sortSingleLaps = raceEntry.CompletedLaps;
                            _sortSingleTime = raceEntry.CompletedTime;
                            _sortSingleIsDidNotStart = raceEntry.IsDidNotStart;
                            _sortSingleIsFalseStart = raceEntry.IsFalseStart;
                            _sortSingleIsDidNotFinish = raceEntry.IsDidNotFinish;
                            _sortSinglePoints = (decimal)raceEntry.Points!;
                            raceEntryMultiMainSorters.Add(raceEntry);
                            break;
                        case 2:
                            _sortDoubleIsDisqualified = raceEntry.IsDisqualified;
                            _sortDoubleFinish = raceClassSortingType != RaceClassSortingType.PerClass ? (long)raceEntry.FinalPositionOverall! : (long)raceEntry.FinalPositionInClass!;
                            _sortDoubleLaps = raceEntry.CompletedLaps;
                            _sortDoubleTime = raceEntry.CompletedTime;
                            _sortDoubleIsDidNotStart = raceEntry.IsDidNotStart;
                            _sortDoubleIsFalseStart = raceEntry.IsFalseStart;
                            _sortDoubleIsDidNotFinish = raceEntry.IsDidNotFinish;
                            _sortDoublePoints = (decimal)raceEntry.Points!;
                            raceEntryMultiMainSorters.Add(raceEntry);
                            break;
                        case 3:
                            _sortTripleIsDisqualified = raceEntry.IsDisqualified;
                            _sortTripleFinish = raceClassSortingType != RaceClassSortingType.PerClass ? (long)raceEntry.FinalPositionOverall! : (long)raceEntry.FinalPositionInClass!;
                            _sortTripleLaps = raceEntry.CompletedLaps;
                            _sortTripleTime = raceEntry.CompletedTime;
                            _sortTripleIsDidNotStart = raceEntry.IsDidNotStart;
                            _sortTripleIsFalseStart = raceEntry.IsFalseStart;
                            _sortTripleIsDidNotFinish = raceEntry.IsDidNotFinish;
                            _sortTriplePoints = (decimal)raceEntry.Points!;
                            raceEntryMultiMainSorters.Add(raceEntry);
                            break;
                        // An unnumbered main fills the single-main slot, matching how its LID was
                        // stored above.
                        case null:
                            _sortSingleIsDisqualified = raceEntry.IsDisqualified;
                            _sortSingleFinish = raceClassSortingType != RaceClassSortingType.PerClass ? (long)raceEntry.FinalPositionOverall! : (long)raceEntry.FinalPositionInClass!;
                            _sortSingleLaps = raceEntry.CompletedLaps;
                            _sortSingleTime = raceEntry.CompletedTime;
                            _sortSingleIsDidNotStart = raceEntry.IsDidNotStart;
                            _sortSingleIsFalseStart = raceEntry.IsFalseStart;
                            _sortSingleIsDidNotFinish = raceEntry.IsDidNotFinish;
                            _sortSinglePoints = (decimal)raceEntry.Points!;
                            raceEntryMultiMainSorters.Add(raceEntry);
                            break;
                        // Entries from mains numbered beyond 3 are left out of the sorter list, so
                        // its count can fall below mainRaces.Count, and then none of the
                        // count-matched branches below runs.
                        default:
                            break;
                    }

                    if (raceEntry.LID != 0)
                    {
                        var raceLaps = allRaceLaps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                        if (raceLaps.Count > 0)
                        {
                            // Adds how many of this entry's laps were recorded in first, second
                            // and third place. These counters are added to, not assigned, so they
                            // carry any value they held before the call.
                            _mainLapsInFirst = _mainLapsInFirst + raceLaps.Where(x => x.Position != null).Where(x => x.Position == 1).Count();
                            _mainLapsInSecond = _mainLapsInSecond + raceLaps.Where(x => x.Position != null).Where(x => x.Position == 2).Count();
                            _mainLapsInThird = _mainLapsInThird + raceLaps.Where(x => x.Position != null).Where(x => x.Position == 3).Count();
                            // Completed laps count toward _mainLaps only when the entry has at
                            // least one lap record.
                            _mainLaps = _mainLaps + raceEntry.CompletedLaps;
                        }
                    }

                    _mainLapsAheadOfNext = _mainLapsAheadOfNext + raceEntry.LapsAheadOfNext;
                    _mainTimeAheadOfNext = _mainTimeAheadOfNext + raceEntry.TimeAheadofNext;
                }
            }

            // Branches on the configured number of mains, then on how many mains are present and
            // how many entries were collected. The two counts must agree (1 and 1, 2 and 2, or 3
            // and 3), or nothing below is set. Configured counts other than 1 to 3 leave every
            // result field unchanged.
            switch (mainRacesCount)
            {
                case 1:
                    // Single-main event: every total and tie-breaker value comes straight from the
                    // one entry. The result text is its points, and the tie-breaker text is the
                    // display helper's race result for its status, laps and time.
                    if (mainRaces.Count == 1 && raceEntryMultiMainSorters.Count == 1)
                    {
                        _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _isSingleFinishUsed = true;
                        _isDoubleFinishUsed = false;
                        _isTripleFinishUsed = false;
                        _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _sortTotalPoints = _sortSinglePoints;
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortBestSinglePosition = raceEntryMultiMainSorters.OrderBy(x => x.FinalPositionOverall).First().FinalPositionOverall!.Value;
                        _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                        _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _result = _sortTotalPoints.ToString();
                        _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                    }
                    break;
                case 2:
                    // Double-main event with only one main present. The status and used-main flags
                    // come from that one entry, and the tie-breaker rule only changes which values
                    // feed the texts.
                    if (mainRaces.Count == 1 && raceEntryMultiMainSorters.Count == 1)
                    {
                        _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _isSingleFinishUsed = true;
                        _isDoubleFinishUsed = false;
                        _isTripleFinishUsed = false;
                        _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _sortTotalPoints = _sortSinglePoints;
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortBestSinglePosition = raceEntryMultiMainSorters.OrderBy(x => x.FinalPositionOverall).First().FinalPositionOverall!.Value;

                        // Most rules here fill the tie-breaker position, laps and time from the
                        // single entry. The bracketed forms lead with the overall position, so an
                        // entry placed 4th gives "[4] " followed by its race result.
                        switch (_letterDoubleMainResultTieBreakerRule)
                        {
                            case LetterDoubleMainResultTieBreakerRule.HighestSinglePositionHigherIsBetter:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterDoubleMainResultTieBreakerRule.MostLapsInLastMainCompleted:
                                _result = _sortTotalPoints.ToString();
                                // Shows total points and finishes, and a value equal to its type's
                                // MaxValue is shown as blank. With total points 12, total finish 5
                                // and double finish 3 the text is "[12] 5, 3"; with the double
                                // finish at long.MaxValue it is "[12] 5". _sortTotalFinish and
                                // _sortDoubleFinish are not assigned in this branch, so they show
                                // what they held before.
                                _tieBreaker = "[" + (_sortTotalPoints == Decimal.MaxValue ? string.Empty : _sortTotalPoints.ToString()) + "] " + (_sortTotalFinish == long.MaxValue ? string.Empty : _sortTotalFinish.ToString()) + (_sortDoubleFinish == long.MaxValue ? string.Empty : (", " + _sortDoubleFinish.ToString()));
                                break;
                            case LetterDoubleMainResultTieBreakerRule.ShortestFastestLap:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterDoubleMainResultTieBreakerRule.LeastTimeInBest:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                // The result text is the best single result's laps and time, with
                                // every status flag passed as false, so only laps and time shape
                                // it.
                                _result = DisplayHelper.RaceResult(false, _sortBestSingleResultLaps, _sortBestSingleResultTime, false, false, false, null, true);
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterDoubleMainResultTieBreakerRule.LeastTimeInBestAndWorst:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                // Same as the rule above but using the combined laps and time;
                                // with one main present, both equal that main's values.
                                _result = DisplayHelper.RaceResult(false, _sortBestCombinedResultLaps, _sortBestCombinedResultTime, false, false, false, null, true);
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            // Sets laps and time only. _sortTieBreakerBestPosition is not assigned
                            // for this rule, and the tie-breaker text has no bracketed position.
                            case LetterDoubleMainResultTieBreakerRule.LastMainResultUsed:
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (mainRaces.Count == 2 && raceEntryMultiMainSorters.Count == 2)
                    {

                        // Both mains present. The best single result is the entry with the most
                        // laps, then the least time. For 20 laps in 300 and 20 laps in 295, it is
                        // 20 laps in 295, and the combined result is 40 laps in 595.
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters.Sum(x => x.CompletedLaps);
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters.Sum(x => x.CompletedTime);
                        // Lowest overall finish across the two mains.
                        _sortBestSinglePosition = raceEntryMultiMainSorters.OrderBy(x => x.FinalPositionOverall).First().FinalPositionOverall!.Value;

                        switch (_letterDoubleMainResultTieBreakerRule)
                        {
                            // Main-level status flags are true only when both entries carry them.
                            // Total points add both mains, and the tie-breaker uses the double
                            // main's finish, laps and time, while its status flags come from the
                            // first entry in mainRaces order.
                            case LetterDoubleMainResultTieBreakerRule.HighestSinglePositionHigherIsBetter:
                                _isSingleFinishUsed = true;
                                _isDoubleFinishUsed = true;
                                _isTripleFinishUsed = false;
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                _sortTieBreakerBestPosition = _sortDoubleFinish;
                                _sortTieBreakerLaps = _sortDoubleLaps;
                                _sortTieBreakerTime = _sortDoubleTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            // Total points and total finish add both mains. For finishes 4 and 2,
                            // double-main points 18 and single-main points 10, total points are
                            // 28, the total finish is 6 and the tie-breaker text is "[18] 6, 2".
                            // Values equal to MaxValue are blanked as in the one-main case.
                            case LetterDoubleMainResultTieBreakerRule.MostLapsInLastMainCompleted:
                                _isSingleFinishUsed = true;
                                _isDoubleFinishUsed = true;
                                _isTripleFinishUsed = false;
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _sortTotalFinish = _sortSingleFinish + _sortDoubleFinish;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + (_sortDoublePoints == Decimal.MaxValue ? string.Empty : _sortDoublePoints.ToString()) + "] " + (_sortTotalFinish == long.MaxValue ? string.Empty : _sortTotalFinish.ToString()) + (_sortDoubleFinish == long.MaxValue ? string.Empty : (", " + _sortDoubleFinish.ToString()));
                                break;
                            // Points add _sortSinglePoints and the SortDoublePoints property. The
                            // tie-breaker position is the lower of the two overall finishes, so
                            // finishes 5 and 3 give 3.
                            case LetterDoubleMainResultTieBreakerRule.ShortestFastestLap:

                                _isSingleFinishUsed = true;
                                _isDoubleFinishUsed = true;
                                _isTripleFinishUsed = false;
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + SortDoublePoints;
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                // Reorders by points in the rule's direction, then
                                // non-disqualified first, most laps and least time. Tie-breaker
                                // laps and time come from the new first entry, while the
                                // tie-breaker status flags above were read before this reorder, in
                                // mainRaces order.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.Points * incrementMultiplier).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterDoubleMainResultTieBreakerRule.LeastTimeInBest:

                                // Best result first: non-disqualified, then most laps, then least
                                // time. The main that result came from decides which finish flag
                                // is used, and total points are only that main's points, not a
                                // sum.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

                                // Main number of the best entry's race: 1 marks the single finish
                                // used, 2 marks the double finish, and anything else marks
                                // neither.
                                Race? raceOne = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[0].RaceLID).FirstOrDefault();
                                if (raceOne != null && raceOne.MainNumber == 1)
                                {
                                    _isSingleFinishUsed = true;
                                    _isDoubleFinishUsed = false;
                                }
                                else if (raceOne != null && raceOne.MainNumber == 2)
                                {
                                    _isSingleFinishUsed = false;
                                    _isDoubleFinishUsed = true;
                                }
                                else
                                {
                                    _isSingleFinishUsed = false;
                                    _isDoubleFinishUsed = false;
                                }

                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                // Only the best main's points count here. For mains scoring 10 and
                                // 18 where the 18-point main ran more laps, total points are 18.
                                _sortTotalPoints = (decimal)raceEntryMultiMainSorters[0].Points!;
                                _isTripleFinishUsed = false;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                // A second ordering, by points in the rule's direction, picks the
                                // entry that supplies the tie-breaker status, laps and time; it
                                // can differ from the best-by-laps entry whose points were taken.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.Points * incrementMultiplier).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                _result = DisplayHelper.RaceResult(false, _sortBestSingleResultLaps, _sortBestSingleResultTime, false, false, false, null, true);
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            // Both finishes count, but total points take the first entry as the
                            // list stands, in mainRaces order, because the list is not reordered
                            // before that line. The result text uses the combined laps and time.
                            case LetterDoubleMainResultTieBreakerRule.LeastTimeInBestAndWorst:
                                _isSingleFinishUsed = true;
                                _isDoubleFinishUsed = true;
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = (decimal)raceEntryMultiMainSorters[0].Points!;
                                _isTripleFinishUsed = false;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                // Tie-breaker values come from the first entry after ordering by
                                // points, disqualification, laps and time.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.Points * incrementMultiplier).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                _result = DisplayHelper.RaceResult(false, _sortBestCombinedResultLaps, _sortBestCombinedResultTime, false, false, false, null, true);
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterDoubleMainResultTieBreakerRule.LastMainResultUsed:
                                // Orders by overall finish, lowest first, so index 0 is the
                                // better-placed main; its race decides the used finish flag and
                                // supplies total points.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.FinalPositionOverall).ToList();

                                // With a finish of 2 in main 2 and 5 in main 1, main 2 comes
                                // first: the double finish flag is set and total points are main
                                // 2's points.
                                Race? raceLast = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[0].RaceLID).FirstOrDefault();
                                if (raceLast != null && raceLast.MainNumber == 1)
                                {
                                    _isSingleFinishUsed = true;
                                    _isDoubleFinishUsed = false;
                                }
                                else if (raceLast != null && raceLast.MainNumber == 2)
                                {
                                    _isSingleFinishUsed = false;
                                    _isDoubleFinishUsed = true;
                                }
                                else
                                {
                                    _isSingleFinishUsed = false;
                                    _isDoubleFinishUsed = false;
                                }

                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = (decimal)raceEntryMultiMainSorters[0].Points!;
                                _isTripleFinishUsed = false;

                                // Picks the entry for the tie-breaker. When the finishes differ,
                                // the better finish wins, which is index 0 after the ordering; on
                                // equal finishes more laps wins, then less time, and a full tie
                                // falls back to index 0.
                                if (raceEntryMultiMainSorters[0].FinalPositionOverall != raceEntryMultiMainSorters[1].FinalPositionOverall)
                                {
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].IsDisqualified : raceEntryMultiMainSorters[1].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].CompletedLaps : raceEntryMultiMainSorters[1].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].CompletedTime : raceEntryMultiMainSorters[1].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].IsDidNotStart : raceEntryMultiMainSorters[1].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].IsFalseStart : raceEntryMultiMainSorters[1].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].FinalPositionOverall! < raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[0].IsDidNotFinish : raceEntryMultiMainSorters[1].IsDidNotFinish;
                                }
                                else if (raceEntryMultiMainSorters[0].CompletedLaps > raceEntryMultiMainSorters[1].CompletedLaps)
                                {
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                }
                                else if (raceEntryMultiMainSorters[0].CompletedLaps < raceEntryMultiMainSorters[1].CompletedLaps)
                                {
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[1].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[1].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[1].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[1].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[1].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[1].IsDidNotFinish;
                                }
                                else if (raceEntryMultiMainSorters[0].CompletedTime < raceEntryMultiMainSorters[1].CompletedTime)
                                {
                                    // Equal finishes and equal laps: the shorter completed time
                                    // wins.
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                }
                                else if (raceEntryMultiMainSorters[0].CompletedTime > raceEntryMultiMainSorters[1].CompletedTime)
                                {
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[1].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[1].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[1].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[1].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[1].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[1].IsDidNotFinish;
                                }
                                else
                                {
                                    _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                    _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                    _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                    _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                    _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                    _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                }
                                _result = _sortTotalPoints.ToString();
                                // The tie-breaker text for this rule has no bracketed position.
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case 3:
                    if (mainRaces.Count == 1 && raceEntryMultiMainSorters.Count == 1)
                    {
                        // Triple-main event with one main present. Ordering a one-item list leaves
                        // it unchanged, so every value below comes from that entry.
                        raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.Points * incrementMultiplier).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

                        _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _isSingleFinishUsed = true;
                        _isDoubleFinishUsed = false;
                        _isTripleFinishUsed = false;
                        _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                        _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                        _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                        _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                        _sortTotalPoints = _sortSinglePoints;
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters[0].CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters[0].CompletedTime;

                        // The rule picks the tie-breaker text. HighestSinglePositionHigherIsBetter
                        // adds a bracketed overall position, the next three give only the race
                        // result, and the last two use points or a position-count list.
                        switch (_letterTripleMainResultTieBreakerRule)
                        {
                            case LetterTripleMainResultTieBreakerRule.HighestSinglePositionHigherIsBetter:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.MostLapsInLastMainCompleted:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.ShortestFastestLap:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.LeastTimeInBest:
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters[0].FinalPositionOverall!;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.LastMainResultUsed:
                                _sortTotalPoints = _sortSinglePoints;
                                _result = _sortTotalPoints.ToString();
                                // The tie-breaker is the points of the last main present, which
                                // here is the single main.
                                _sortPointsInLastMain = _sortSinglePoints;
                                _tieBreaker = _sortPointsInLastMain.ToString();
                                break;
                            // Builds two position-count strings over positions 1 to
                            // highestPositionValue. _sortPositionCountList concatenates every
                            // count padded to numberPad digits, and _positionCountListDisplay
                            // shows the first four counts followed by ",...". With
                            // highestPositionValue 10 and one entry finishing 2nd in class, the
                            // sort string is "00", "01" and then eight more "00" pairs, and the
                            // display is "[0,1,0,0,...]".
                            case LetterTripleMainResultTieBreakerRule.MostLapsPositionCountCompare:
                                _sortTotalPoints = _sortSinglePoints;
                                _result = _sortTotalPoints.ToString();
                                _sortPositionCountList = string.Empty;
                                _positionCountListDisplay = "[";
                                for (int position = 0; position < highestPositionValue; position++)
                                {
                                    // Counts use FinalPositionInClass whatever the sorting type,
                                    // and only among this registration's collected entries, so
                                    // each count lies between 0 and the number of mains present.
                                    _sortPositionCountList = _sortPositionCountList + raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString().PadLeft(numberPad, '0');
                                    // Indexes 0 to 3 add their counts to the display, index 4 adds
                                    // ",..." once, and later indexes only extend the sort string.
                                    // When highestPositionValue is 4 or less the ellipsis never
                                    // appears; for 3 with an entry placed 2nd the display is
                                    // "[0,1,0]".
                                    if (position <= 4)
                                    {
                                        if (position == 4)
                                        {
                                            _positionCountListDisplay += ",...";
                                        }
                                        else
                                        {
                                            // A comma goes before every count except the first,
                                            // which is detected by the display still being only
                                            // "[".
                                            if (_positionCountListDisplay.Length > 1)
                                            {
                                                _positionCountListDisplay += ",";
                                            }

                                            _positionCountListDisplay += raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString();
                                        }
                                    }
                                }

                                _positionCountListDisplay += "]";

                                // The tie-breaker text is the display list followed by the triple
                                // finish value. _sortTripleFinish is not assigned when the triple
                                // main is absent, so it keeps its earlier value.
                                _tieBreaker = _positionCountListDisplay + " " + _sortTripleFinish.ToString();
                                break;
                            default:
                                break;
                        }
                    }
                    else if (mainRaces.Count == 2 && raceEntryMultiMainSorters.Count == 2)
                    {
                        // Two mains present. Tie-breaker status flags are true only when both
                        // entries carry them, both finish flags are set, and the best single and
                        // combined results are worked out as in the double-main case.
                        _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                        _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                        _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                        _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                        _isSingleFinishUsed = true;
                        _isDoubleFinishUsed = true;
                        _isTripleFinishUsed = false;
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters.Sum(x => x.CompletedLaps);
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters.Sum(x => x.CompletedTime);

                        switch (_letterTripleMainResultTieBreakerRule)
                        {
                            case LetterTripleMainResultTieBreakerRule.HighestSinglePositionHigherIsBetter:
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                // Total points take the smaller of the two mains' points, not
                                // their sum; for 10 and 18 that is 10. The tie-breaker position is
                                // the lower of the two overall finishes.
                                _sortTotalPoints = _sortSinglePoints < _sortDoublePoints ? _sortSinglePoints : _sortDoublePoints;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                // The best-by-laps entry (non-disqualified, most laps, least time)
                                // then supplies the tie-breaker status, laps and time, replacing
                                // the both-mains flags set above.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified;
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.MostLapsInLastMainCompleted:
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                // Tie-breaker position, laps and time are sums over both mains, so
                                // finishes 3 and 6 give a position of 9.
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! + raceEntryMultiMainSorters[1].FinalPositionOverall!);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps + raceEntryMultiMainSorters[1].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime + raceEntryMultiMainSorters[1].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            // This rule and LeastTimeInBest compute the same sums as the rule
                            // above.
                            case LetterTripleMainResultTieBreakerRule.ShortestFastestLap:
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! + raceEntryMultiMainSorters[1].FinalPositionOverall!);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps + raceEntryMultiMainSorters[1].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime + raceEntryMultiMainSorters[1].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.LeastTimeInBest:
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! + raceEntryMultiMainSorters[1].FinalPositionOverall!);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps + raceEntryMultiMainSorters[1].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime + raceEntryMultiMainSorters[1].CompletedTime;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.LastMainResultUsed:
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _result = _sortTotalPoints.ToString();
                                // The tie-breaker is the double main's points, the last main
                                // present.
                                _sortPointsInLastMain = _sortDoublePoints;
                                _tieBreaker = _sortPointsInLastMain.ToString();
                                break;
                            // Same position-count lists as in the one-main case, now counting two
                            // entries. With in-class finishes 1 and 1 and highestPositionValue 5
                            // or more, the display is "[2,0,0,0,...]".
                            case LetterTripleMainResultTieBreakerRule.MostLapsPositionCountCompare:
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints;
                                _result = _sortTotalPoints.ToString();
                                _sortPositionCountList = string.Empty;
                                _positionCountListDisplay = "[";
                                for (int position = 0; position < highestPositionValue; position++)
                                {
                                    _sortPositionCountList = _sortPositionCountList + raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString().PadLeft(numberPad, '0');
                                    if (position <= 4)
                                    {
                                        if (position == 4)
                                        {
                                            _positionCountListDisplay += ",...";
                                        }
                                        else
                                        {
                                            if (_positionCountListDisplay.Length > 1)
                                            {
                                                _positionCountListDisplay += ",";
                                            }

                                            _positionCountListDisplay += raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString();
                                        }
                                    }
                                }

                                _positionCountListDisplay += "]";

                                _tieBreaker = _positionCountListDisplay + " " + _sortTripleFinish.ToString();
                                break;
                            default:
                                break;
                        }
                    }
                    else if (mainRaces.Count == 3 && raceEntryMultiMainSorters.Count == 3)
                    {
                        // All three mains present: best single and combined results as before, now
                        // over three entries.
                        _sortBestSingleResultLaps = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedLaps;
                        _sortBestSingleResultTime = raceEntryMultiMainSorters.OrderByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).First().CompletedTime;
                        _sortBestCombinedResultLaps = raceEntryMultiMainSorters.Sum(x => x.CompletedLaps);
                        _sortBestCombinedResultTime = raceEntryMultiMainSorters.Sum(x => x.CompletedTime);

                        switch (_letterTripleMainResultTieBreakerRule)
                        {
                            case LetterTripleMainResultTieBreakerRule.HighestSinglePositionHigherIsBetter:
                                // Orders non-disqualified entries first, then by points in the
                                // rule's direction, then most laps and least time. The first two
                                // rows are the mains that count, and the third is dropped.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Points * incrementMultiplier).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                // Main-level status flags are true only when all three entries
                                // carry them.
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified && raceEntryMultiMainSorters[2].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart && raceEntryMultiMainSorters[2].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart && raceEntryMultiMainSorters[2].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish && raceEntryMultiMainSorters[2].IsDidNotFinish;
                                // For each of the two kept entries, the race's main number sets
                                // its finish flag. These flags are only ever set to true here,
                                // never cleared, so any flag that was already true before the call
                                // stays true.
                                Race? raceOne = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[0].RaceLID).FirstOrDefault();
                                if (raceOne != null && raceOne.MainNumber != null && (raceOne.MainNumber == 1 || raceOne.MainNumber == 2 || raceOne.MainNumber == 3))
                                {
                                    switch (raceOne.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                // Points of the two kept mains are added to _sortTotalPoints,
                                // which this branch does not reset first. Starting from 0 with no
                                // disqualifications and points 3, 5 and 8, ascending order keeps 3
                                // and 5 for a total of 8, and descending order keeps 8 and 5 for a
                                // total of 13.
                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[0].Points!;
                                Race? raceTwo = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[1].RaceLID).FirstOrDefault();
                                if (raceTwo != null && raceTwo.MainNumber != null && (raceTwo.MainNumber == 1 || raceTwo.MainNumber == 2 || raceTwo.MainNumber == 3))
                                {
                                    switch (raceTwo.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[1].Points!;

                                // Reordered by overall finish, so index 0 holds the lowest finish
                                // of all three and the tie-breaker position is that finish.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.FinalPositionOverall).ThenBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);

                                // Gathers the entries of the used mains in main-number order by
                                // looking up each main by its number; a main with no numbered race
                                // or no entry is skipped.
                                List<RaceEntry> multiMainOrdered = new List<RaceEntry>();
                                if (_isSingleFinishUsed)
                                {
                                    Race? singleMainRace = mainRaces.Where(x => x.MainNumber == 1).FirstOrDefault();
                                    if (singleMainRace != null)
                                    {
                                        RaceEntry? singleMainRaceEntry = raceEntryMultiMainSorters.Where(x => x.RaceLID == singleMainRace.LID).FirstOrDefault();
                                        if (singleMainRaceEntry != null)
                                        {
                                            multiMainOrdered.Add(singleMainRaceEntry);
                                        }
                                    }
                                }
                                if (_isDoubleFinishUsed)
                                {
                                    Race? singleMainRace = mainRaces.Where(x => x.MainNumber == 2).FirstOrDefault();
                                    if (singleMainRace != null)
                                    {
                                        RaceEntry? singleMainRaceEntry = raceEntryMultiMainSorters.Where(x => x.RaceLID == singleMainRace.LID).FirstOrDefault();
                                        if (singleMainRaceEntry != null)
                                        {
                                            multiMainOrdered.Add(singleMainRaceEntry);
                                        }
                                    }
                                }
                                if (_isTripleFinishUsed)
                                {
                                    Race? singleMainRace = mainRaces.Where(x => x.MainNumber == 3).FirstOrDefault();
                                    if (singleMainRace != null)
                                    {
                                        RaceEntry? singleMainRaceEntry = raceEntryMultiMainSorters.Where(x => x.RaceLID == singleMainRace.LID).FirstOrDefault();
                                        if (singleMainRaceEntry != null)
                                        {
                                            multiMainOrdered.Add(singleMainRaceEntry);
                                        }
                                    }
                                }
                                // The best used main first (non-disqualified, most laps, least
                                // time) gives the first tie-breaker and the next one gives the
                                // second. Reading index 1 needs at least two entries in this list.
                                multiMainOrdered = multiMainOrdered.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();

                                _sortTieBreakerIsDisqualified = multiMainOrdered[0].IsDisqualified;
                                _sortTieBreakerLaps = multiMainOrdered[0].CompletedLaps;
                                _sortTieBreakerTime = multiMainOrdered[0].CompletedTime;
                                _sortTieBreakerIsDidNotStart = multiMainOrdered[0].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = multiMainOrdered[0].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = multiMainOrdered[0].IsDidNotFinish;
                                // Only this rule fills the second tie-breaker laps and time.
                                _sortTieBreaker2Laps = multiMainOrdered[1].CompletedLaps;
                                _sortTieBreaker2Time = multiMainOrdered[1].CompletedTime;

                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = "[" + _sortTieBreakerBestPosition.ToString() + "] " + DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.MostLapsInLastMainCompleted:
                                // Keeps the two best mains by the same ordering as the rule above,
                                // marks their finishes used and adds their points to
                                // _sortTotalPoints.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Points * incrementMultiplier).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified && raceEntryMultiMainSorters[2].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart && raceEntryMultiMainSorters[2].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart && raceEntryMultiMainSorters[2].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish && raceEntryMultiMainSorters[2].IsDidNotFinish;

                                Race? raceOwn = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[0].RaceLID).FirstOrDefault();
                                if (raceOwn != null && raceOwn.MainNumber != null && (raceOwn.MainNumber == 1 || raceOwn.MainNumber == 2 || raceOwn.MainNumber == 3))
                                {
                                    switch (raceOwn.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[0].Points!;


                                Race? raceOther = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[1].RaceLID).FirstOrDefault();
                                if (raceOther != null && raceOther.MainNumber != null && (raceOther.MainNumber == 1 || raceOther.MainNumber == 2 || raceOther.MainNumber == 3))
                                {
                                    switch (raceOther.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[1].Points!;
                                // Tie-breaker status flags need both kept entries, the position is
                                // the lower of their finishes, and laps and time are their sums;
                                // for 20 and 18 laps the tie-breaker laps are 38.
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps + raceEntryMultiMainSorters[1].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime + raceEntryMultiMainSorters[1].CompletedTime;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.LeastTimeInBest:
                                // Same choice of the two kept mains and the same point total as
                                // the rule above.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenBy(x => x.Points * incrementMultiplier).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified && raceEntryMultiMainSorters[2].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart && raceEntryMultiMainSorters[2].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart && raceEntryMultiMainSorters[2].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish && raceEntryMultiMainSorters[2].IsDidNotFinish;

                                Race? raceFirst = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[0].RaceLID).FirstOrDefault();
                                if (raceFirst != null && raceFirst.MainNumber != null && (raceFirst.MainNumber == 1 || raceFirst.MainNumber == 2 || raceFirst.MainNumber == 3))
                                {
                                    switch (raceFirst.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[0].Points!;

                                Race? raceSecond = mainRaces.Where(x => x.LID == raceEntryMultiMainSorters[1].RaceLID).FirstOrDefault();
                                if (raceSecond != null && raceSecond.MainNumber != null && (raceSecond.MainNumber == 1 || raceSecond.MainNumber == 2 || raceSecond.MainNumber == 3))
                                {
                                    switch (raceSecond.MainNumber)
                                    {
                                        case 1:
                                            _isSingleFinishUsed = true;
                                            break;
                                        case 2:
                                            _isDoubleFinishUsed = true;
                                            break;
                                        case 3:
                                            _isTripleFinishUsed = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                _sortTotalPoints = _sortTotalPoints + (decimal)raceEntryMultiMainSorters[1].Points!;
                                // Then reordered by laps alone (non-disqualified, most laps, least
                                // time), so the tie-breaker sums use the two best-by-laps mains,
                                // which can differ from the two mains whose points were kept.
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified;
                                _sortTieBreakerBestPosition = (decimal)(raceEntryMultiMainSorters[0].FinalPositionOverall! >= raceEntryMultiMainSorters[1].FinalPositionOverall! ? raceEntryMultiMainSorters[1].FinalPositionOverall! : raceEntryMultiMainSorters[0].FinalPositionOverall);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters[0].CompletedLaps + raceEntryMultiMainSorters[1].CompletedLaps;
                                _sortTieBreakerTime = raceEntryMultiMainSorters[0].CompletedTime + raceEntryMultiMainSorters[1].CompletedTime;
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart;
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart;
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish;
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            case LetterTripleMainResultTieBreakerRule.ShortestFastestLap:
                                // Every main counts: all three finish flags are set, and total
                                // points sum all three, with Enumerable.Sum skipping null Points.
                                _isSingleFinishUsed = true;
                                _isDoubleFinishUsed = true;
                                _isTripleFinishUsed = true;
                                _isDisqualified = raceEntryMultiMainSorters[0].IsDisqualified && raceEntryMultiMainSorters[1].IsDisqualified && raceEntryMultiMainSorters[2].IsDisqualified;
                                _isDidNotStart = raceEntryMultiMainSorters[0].IsDidNotStart && raceEntryMultiMainSorters[1].IsDidNotStart && raceEntryMultiMainSorters[2].IsDidNotStart;
                                _isFalseStart = raceEntryMultiMainSorters[0].IsFalseStart && raceEntryMultiMainSorters[1].IsFalseStart && raceEntryMultiMainSorters[2].IsFalseStart;
                                _isDidNotFinish = raceEntryMultiMainSorters[0].IsDidNotFinish && raceEntryMultiMainSorters[1].IsDidNotFinish && raceEntryMultiMainSorters[2].IsDidNotFinish;
                                _sortTotalPoints = (decimal)raceEntryMultiMainSorters.Sum(x => x.Points);
                                raceEntryMultiMainSorters = raceEntryMultiMainSorters.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).ToList();
                                // Tie-breaker status flags are true when any main carries them,
                                // and laps and time are sums over all three.
                                _sortTieBreakerIsDisqualified = raceEntryMultiMainSorters.Where(x => x.IsDisqualified).Any();
                                // Here _sortTieBreakerBestPosition holds the smallest points value
                                // among the three mains, not a finish position; for points 3, 5
                                // and 8 it is 3.
                                _sortTieBreakerBestPosition = (decimal)raceEntryMultiMainSorters.Min(x => x.Points);
                                _sortTieBreakerLaps = raceEntryMultiMainSorters.Sum(x => x.CompletedLaps);
                                _sortTieBreakerTime = raceEntryMultiMainSorters.Sum(x => x.CompletedTime);
                                _sortTieBreakerIsDidNotStart = raceEntryMultiMainSorters.Where(x => x.IsDidNotStart).Any();
                                _sortTieBreakerIsFalseStart = raceEntryMultiMainSorters.Where(x => x.IsFalseStart).Any();
                                _sortTieBreakerIsDidNotFinish = raceEntryMultiMainSorters.Where(x => x.IsDidNotFinish).Any();
                                _result = _sortTotalPoints.ToString();
                                _tieBreaker = DisplayHelper.RaceResult(_sortTieBreakerIsDisqualified, _sortTieBreakerLaps, _sortTieBreakerTime, _sortTieBreakerIsDidNotStart, _sortTieBreakerIsFalseStart, _sortTieBreakerIsDidNotFinish, null, true);
                                break;
                            // Total points sum all three mains, and the tie-breaker is the triple
                            // main's points.
                            case LetterTripleMainResultTieBreakerRule.LastMainResultUsed:
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints + _sortTriplePoints;
                                _result = _sortTotalPoints.ToString();
                                _sortPointsInLastMain = _sortTriplePoints;
                                _tieBreaker = _sortPointsInLastMain.ToString();
                                break;
                            // Position-count lists over all three entries. With in-class finishes
                            // 1, 1 and 3 and highestPositionValue 5, the sort string (pad width 1)
                            // is "20100" and the display is "[2,0,1,0,...]".
                            case LetterTripleMainResultTieBreakerRule.MostLapsPositionCountCompare:
                                _sortTotalPoints = _sortSinglePoints + _sortDoublePoints + _sortTriplePoints;
                                _result = _sortTotalPoints.ToString();
                                _sortPositionCountList = string.Empty;
                                _positionCountListDisplay = "[";
                                for (int position = 0; position < highestPositionValue; position++)
                                {
                                    _sortPositionCountList = _sortPositionCountList + raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString().PadLeft(numberPad, '0');
                                    if (position <= 4)
                                    {
                                        if (position == 4)
                                        {
                                            _positionCountListDisplay += ",...";
                                        }
                                        else
                                        {
                                            if (_positionCountListDisplay.Length > 1)
                                            {
                                                _positionCountListDisplay += ",";
                                            }

                                            _positionCountListDisplay += raceEntryMultiMainSorters.Where(x => x.FinalPositionInClass == position + 1).Count().ToString();
                                        }
                                    }
                                }

                                _positionCountListDisplay += "]";

                                // The tie-breaker text ends with the triple finish, which in this
                                // branch was set from the triple main's entry.
                                _tieBreaker = _positionCountListDisplay + " " + _sortTripleFinish.ToString();
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
