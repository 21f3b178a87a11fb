/*
 * Part of the race view model that ranks its live race entries. The pace method assigns positions
 * to a list that has already been ordered, giving tied entries a shared position. Both bump-up
 * methods replace the shared _raceEntryLiveViewModels collection with a newly sorted one. The
 * order comes either from the event's double-main or triple-main tie-breaker rule, or from the
 * class's ladder final seeding setting. After each replacement they raise the
 * RaceEntryLiveViewModels change notification and refresh the flyout view source, so bound views
 * pick up the new collection instance. Errors in the bump-up methods are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using TorteRex.DeviceCenter.MultiLoopTiming.Module;
using TorteRex.ScoringEngine.Model.Enums;
using super = TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, Interfaces.IScoringEngineViewModel, Interfaces.IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Walks the list in its existing order and writes a position to each entry, into
        /// FinalPositionOverall for All or FinalPositionInClass for Class. Any other sorting type
        /// writes nothing. An entry that matches the previous entry on every pace key shares its
        /// position. The next entry that differs gets its own ordinal, so positions run 1, 1, 3. An
        /// empty list assigns nothing.
        /// </summary>
        private void AssignRaceEntryLiveViewModelPositionsByPace(List<RaceEntryLiveViewModel> raceEntryLiveViewModels, RaceClassSortingType raceClassSortingType)
        {
            // Ordinal of the current entry within the list, or within the current class in Class
            // mode, counting from 1.
            long number = 0;
            long position = 1;
            // Sort keys of the most recent entry that started a new position; a following entry is
            // compared against these to decide whether it ties.
            long? currentSortDivision = null;
            bool? currentSortDisqualified = null;
            long? currentSortCompletedLaps = null;
            decimal? currentSortCompletedTimeSeconds = null;
            bool? currentSortIsBroken = null;
            bool? currentSortIsDidNotStart = null;
            bool? currentSortStaggeredStartIsNull = null;
            long? currentOrderNumber = null;

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in raceEntryLiveViewModels)
            {
                number++;

                // Only the first entry can reach this branch. Each later pass leaves
                // currentSortStaggeredStartIsNull holding a non-null bool, so the all-null test
                // cannot hold again.
                if (
                    currentSortDivision == null &&
                    currentSortDisqualified == null &&
                    currentSortCompletedLaps == null &&
                    currentSortCompletedTimeSeconds == null &&
                    currentSortIsBroken == null &&
                    currentSortIsDidNotStart == null &&
                    currentSortStaggeredStartIsNull == null &&
                    currentOrderNumber == null
                )
                {
                    currentSortDivision = raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber;
                    currentSortDisqualified = raceEntryLiveViewModel.IsDisqualified;
                    currentSortCompletedLaps = raceEntryLiveViewModel.SortPaceLaps;
                    currentSortCompletedTimeSeconds = raceEntryLiveViewModel.SortPaceTotalTimeSeconds;
                    currentSortIsBroken = raceEntryLiveViewModel.IsBroken;
                    currentSortIsDidNotStart = raceEntryLiveViewModel.IsDidNotStart;
                    // Only whether a staggered start exists is compared, not its value, so any two
                    // entries with a staggered start tie on this key.
                    currentSortStaggeredStartIsNull = raceEntryLiveViewModel.StaggeredStartMicrosecondsUTC == null;
                    currentOrderNumber = raceEntryLiveViewModel.OrderNumber;

                    if (raceClassSortingType == RaceClassSortingType.All)
                    {
                        raceEntryLiveViewModel.FinalPositionOverall = position;
                    }
                    else if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        raceEntryLiveViewModel.FinalPositionInClass = position;
                    }
                }
                else if (
                    currentSortDisqualified == raceEntryLiveViewModel.IsDisqualified &&
                    currentSortCompletedLaps == raceEntryLiveViewModel.SortPaceLaps &&
                    currentSortCompletedTimeSeconds == raceEntryLiveViewModel.SortPaceTotalTimeSeconds &&
                    currentSortIsBroken == raceEntryLiveViewModel.IsBroken &&
                    currentSortIsDidNotStart == raceEntryLiveViewModel.IsDidNotStart &&
                    currentSortStaggeredStartIsNull == (raceEntryLiveViewModel.StaggeredStartMicrosecondsUTC == null) &&
                    currentOrderNumber == raceEntryLiveViewModel.OrderNumber
                )
                {
                    // Tie branch. The keys are compared with lifted equality, where two nulls
                    // count as equal, so entries missing the same pace values still tie. The
                    // division is not one of the tie keys; in All mode a tie can span classes.
                    if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        // In Class mode a new class restarts the numbering, so the first entry of
                        // each class gets position 1 even if its pace matches the last entry of
                        // the previous class.
                        if (currentSortDivision != raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber)
                        {
                            currentSortDivision = raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber;
                            number = 1;
                            position = 1;
                        }
                    }

                    if (raceClassSortingType == RaceClassSortingType.All)
                    {
                        raceEntryLiveViewModel.FinalPositionOverall = position;
                    }
                    else if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        raceEntryLiveViewModel.FinalPositionInClass = position;
                    }
                }
                else
                {
                    // This increment is always replaced by the assignment of number below, so the
                    // new position comes from the ordinal, not from the previous position plus
                    // one.
                    position++;

                    if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        if (currentSortDivision != raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber)
                        {
                            currentSortDivision = raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber;
                            number = 1;
                            position = 1;
                        }
                    }

                    // Skipping over tied entries gives standard competition ranking. For example,
                    // A and B tie and C differs: A gets number 1 and position 1, B gets number 2
                    // and position 1, C gets number 3 and position 3. In Class mode, if C starts a
                    // new class, number was reset to 1 above, so C gets position 1.
                    position = number;
                    currentSortDisqualified = raceEntryLiveViewModel.IsDisqualified;
                    currentSortCompletedLaps = raceEntryLiveViewModel.SortPaceLaps;
                    currentSortCompletedTimeSeconds = raceEntryLiveViewModel.SortPaceTotalTimeSeconds;
                    currentSortIsBroken = raceEntryLiveViewModel.IsBroken;
                    currentSortIsDidNotStart = raceEntryLiveViewModel.IsDidNotStart;
                    currentSortStaggeredStartIsNull = raceEntryLiveViewModel.StaggeredStartMicrosecondsUTC == null;
                    currentOrderNumber = raceEntryLiveViewModel.OrderNumber;

                    if (raceClassSortingType == RaceClassSortingType.All)
                    {
                        raceEntryLiveViewModel.FinalPositionOverall = position;
                    }
                    else if (raceClassSortingType == RaceClassSortingType.Class)
                    {
                        raceEntryLiveViewModel.FinalPositionInClass = position;
                    }
                }
            }
        }

        /// <summary>
        /// Orders the entries by their combined result across the mains of the current letter. It
        /// then numbers them 1..n with no shared positions and writes the same number to both the
        /// overall and in-class position.
        /// </summary>
        private void SortAndAssignRaceEntryLiveViewModelsByBumpUpOrder()
        {
            try
            {
                // The number of races found for the current round, race class and main letter
                // decides whether the double-main rule, the triple-main rule or neither applies.
                var racesActiveForRound = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLIDMainLetter(_currentRound.LID, _currentRaceSelectionRaceViewModel.RaceClassLID, _currentRaceSelectionRaceViewModel.MainLetter);

                // For any count other than 2 or 3, and for a rule value not listed, the existing
                // order is kept and only renumbered below.
                switch (racesActiveForRound.Count)
                {
                    case 2:
                        switch (ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule)
                        {
                            case LetterDoubleMainResultTieBreakerRule.ByComparableTop2:
                                // Points are sorted ascending, so fewer points rank higher.
                                // Tie-breaker laps sort descending, so more laps rank higher, and
                                // a lower time breaks what remains. LINQ ordering is stable, so
                                // entries equal on every key keep their previous relative order.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterDoubleMainResultTieBreakerRule.ByTotalPoints:
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterDoubleMainResultTieBreakerRule.ByBestMainResult:
                                // Ranks first by the laps of each entry's best single result, more
                                // laps first, then by that result's time. Only then do the shared
                                // tie-breaker keys apply.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderByDescending(x => x.EventMultiMainSeedingViewModel.SortBestSingleResultLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortBestSingleResultTime)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterDoubleMainResultTieBreakerRule.ByComparableTops:
                                // Sorts only on points and finish values, with no laps or time
                                // keys, so entries equal on all four keys keep their prior order.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortDoublePoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTotalFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortDoubleFinish)
                                        .ToList());
                                break;

                            case LetterDoubleMainResultTieBreakerRule.ByBestCombinedResult:
                                // Same pattern as the best single result rule, but using the best
                                // combined result laps and time as the leading keys.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderByDescending(x => x.EventMultiMainSeedingViewModel.SortBestCombinedResultLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortBestCombinedResultTime)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterDoubleMainResultTieBreakerRule.ByTotalPositions:
                                // Leads with the best single position ascending, rather than total
                                // points, before the disqualification, laps and time tie-breakers.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortBestSinglePosition)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;
                        }
                        break;

                    // With three races the triple-main rule applies. Each case below sorts on
                    // total points first, then on its own tie-breakers.
                    case 3:
                        switch (ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule)
                        {
                            case LetterTripleMainResultTieBreakerRule.ByComparableTop2:
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerBestFinish)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreaker2Laps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreaker2Time)
                                        .ToList());
                                break;

                            case LetterTripleMainResultTieBreakerRule.ByBestMainResult:
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterTripleMainResultTieBreakerRule.ByComparableTops:
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterTripleMainResultTieBreakerRule.ByTotalPoints:
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerIsDisqualified)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortTieBreakerLaps)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTieBreakerTime)
                                        .ToList());
                                break;

                            case LetterTripleMainResultTieBreakerRule.ByBestCombinedResult:
                                // Total points are tied only by points in the last main; entries
                                // equal on both keep their prior order.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortPointsInLastMain)
                                        .ToList());
                                break;

                            case LetterTripleMainResultTieBreakerRule.ByTotalPositions:
                                // Among equal total points, the position count list sorts
                                // descending before the triple finish value breaks the remaining
                                // ties.
                                _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                                    _raceEntryLiveViewModels
                                        .OrderBy(x => x.EventMultiMainSeedingViewModel.SortTotalPoints)
                                        .ThenByDescending(x => x.EventMultiMainSeedingViewModel.SortPositionCountList)
                                        .ThenBy(x => x.EventMultiMainSeedingViewModel.SortTripleFinish)
                                        .ToList());
                                break;
                        }
                        break;
                }

                // Numbering starts at 1 and rises by one per entry, so unlike the pace method no
                // two entries share a position.
                long number = 1;
                long position = 1;

                // Iterates a snapshot array, so the loop does not depend on the live collection
                // staying unchanged while RefreshPosition and property handlers run.
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Both position properties get the same value because the bump-up order is one
                    // ranking for the whole letter.
                    raceEntryLiveViewModel.FinalPositionOverall = number;
                    raceEntryLiveViewModel.FinalPositionInClass = number;
                    raceEntryLiveViewModel.RefreshPosition();
                    number++;
                    position++;
                }

                // The collection instance was replaced, so views bound to the old instance see the
                // new order only after this notification and the flyout refresh.
                NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
                RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
            }
            catch (Exception ex)
            {
                // Logs the full exception text to ErrorLog.txt under this tag, then rethrows with
                // throw; so callers still receive the original exception and stack trace.
                TorteRex.Logging.Logger.LogAndSend("SortRaceEntryLiveViewModelsByBumpUpOrder", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }

        /// <summary>
        /// Reorders the entries for a ladder main final by the class's seeding setting. It assigns
        /// no positions and leaves that to other code. For any setting other than the two handled,
        /// the order is unchanged, but the notification and flyout refresh still run.
        /// </summary>
        private void SortAndAssignRaceEntryLiveViewModelsByLadderMainFinalBumpUpOrder()
        {
            try
            {
                // In both options, entries whose IsDisqualified is false sort ahead of those where
                // it is true, whatever their laps.
                if (_eventRaceClassSetting.MainLadderFinalSeedingOrder == MainLadderFinalSeedingOrder.ByCompletedLapsThenCurrentPositionThenTime)
                {
                    // Completed laps come first, then current position, then time separates
                    // entries that share both.
                    _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                        _raceEntryLiveViewModels
                            .OrderBy(x => x.IsDisqualified)
                            .ThenByDescending(x => x.SortCompletedLaps)
                            .ThenBy(x => x.Position)
                            .ThenBy(x => x.SortCompletedTime)
                            .ToList());
                }
                else if (_eventRaceClassSetting.MainLadderFinalSeedingOrder == MainLadderFinalSeedingOrder.ByCompletedLapsThenTime)
                {
                    // Current position is not used here, so entries with equal completed laps are
                    // separated by completed time alone.
                    _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(
                        _raceEntryLiveViewModels
                            .OrderBy(x => x.IsDisqualified)
                            .ThenByDescending(x => x.SortCompletedLaps)
                            .ThenBy(x => x.SortCompletedTime)
                            .ToList());
                }

                // Raised even when neither seeding option matched, so bound views refresh either
                // way.
                NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
                RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
            }
            catch (Exception ex)
            {
                // Logs and rethrows in the same way as the bump-up order method, under its own
                // tag.
                TorteRex.Logging.Logger.LogAndSend("SortRaceEntryLiveViewModelsByLadderMainFinalBumpUpOrder", ex.ToString(), "ErrorLog.txt");
                throw;
            }
        }
    }
}
