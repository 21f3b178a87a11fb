/*
 * Keeps a race's timeline and its estimated position lists in step with incoming data. Timeline
 * records sit in a full private list and are mirrored into a filtered, time-ordered collection.
 * Single additions are inserted in place on the UI dispatcher, while refreshes rebuild the
 * filtered collection with the same filter tests. Removing a record asks for its flag to be
 * removed, resets the current flag from the latest remaining manual flag record and marks a
 * recalculation. The EQP and EFP estimated position lists are generated by round and event type,
 * sorted, limited to the selected class, numbered with stacking positions and broadcast.
 */
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using TorteRex.Reporting.Objects.Enums;
using Microsoft.Win32;
using FlagType = TorteRex.TimingEngine.Enums.FlagType;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
    {
        // Manage Race Timeline Record
        public void AddRaceTimelineRecordLiveViewModel(RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel)
        {
            // Add to the private list first
            _raceTimelineRecordLiveViewModels.Add(raceTimelineRecordLiveViewModel);
            // The record is already in the full list here, so an early return only keeps it out of
            // the filtered view; a later refresh applies the same test to it again. Because &&
            // binds tighter than ||, each test reads A || (B && C), so records of any type other
            // than StartTrigger and ChannelNetwork always pass both filters.
            switch (_raceTimelineFilterType)
            {
                // Check set conditions for different tabs
                case RaceTimelineFilterType.StartTriggerOnly:
                    // Only show start triggers
                    if (!(raceTimelineRecordLiveViewModel.IsStartTriggerOnly || raceTimelineRecordLiveViewModel.TimelineRecordType != TimelineRecordType.StartTrigger && raceTimelineRecordLiveViewModel.TimelineRecordType != TimelineRecordType.ChannelNetwork)) return;
                    break;
                // Same shape as the start trigger test, keyed on IsLapCounter instead of
                // IsStartTriggerOnly.
                case RaceTimelineFilterType.LapCounterOnly:
                    // Only show lap counters
                    if (!(raceTimelineRecordLiveViewModel.IsLapCounter || raceTimelineRecordLiveViewModel.TimelineRecordType != TimelineRecordType.StartTrigger && raceTimelineRecordLiveViewModel.TimelineRecordType != TimelineRecordType.ChannelNetwork)) return;
                    break;
                // AllSplits and any unlisted filter value both let the record through; the refresh
                // method leaves the collection untouched for an unlisted value instead.
                case RaceTimelineFilterType.AllSplits:
                default:
                    // No filter, just add all by default
                    break;
            }

            // Insert record in order
            var lastRaceTimelineRecord = FilteredRaceTimelineRecordLiveViewModels
                .Where(x => x.MicrosecondsUTC <= raceTimelineRecordLiveViewModel.MicrosecondsUTC).LastOrDefault();

            // Setting default to negative one to put the new record at the start
            var index = -1;
            // LastOrDefault picks the last item, in collection order, whose time is not later than
            // the new one, so the filtered collection must already be sorted by time. Example:
            // times 10, 20, 30 and a new record at 25 find the item at 20, index 1, and the insert
            // lands at 2. A new record at 5 finds nothing, keeps -1 and goes to index 0. A record
            // with an equal time goes after the existing ones.
            if (lastRaceTimelineRecord != null)
            {
                index = FilteredRaceTimelineRecordLiveViewModels.IndexOf(lastRaceTimelineRecord);
            }

            // Wraping the following actions in a closure to run sequentially
            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                // Invoke runs the insert synchronously on the UI thread, so the bound collection
                // changes there, and the method returns only after the item is in place.
                FilteredRaceTimelineRecordLiveViewModels.Insert(index + 1, raceTimelineRecordLiveViewModel);
            });
        }

        /// <summary>
        /// Removes the record from the full list and, for manual records, also from
        /// RaceTimelineRecordLiveViewModels; the filtered collection is not edited by this method.
        /// FlagType must hold a value, since .Value on a null nullable throws
        /// InvalidOperationException before any flag state is reset.
        /// </summary>
        public void RemoveRaceTimelineRecordLiveViewModel(RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel)
        {
            _raceTimelineRecordLiveViewModels.Remove(raceTimelineRecordLiveViewModel);

            if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimelineRecordType.Manual)
            {
                RaceTimelineRecordLiveViewModels.Remove(raceTimelineRecordLiveViewModel);
            }

            // The removal request carries the record's flag type and timestamp and is sent before
            // the flag state is rebuilt from the records that remain.
            ServiceHelper.SendChildForceFlagRemoveRequest(raceTimelineRecordLiveViewModel.FlagType.Value,
                raceTimelineRecordLiveViewModel.MicrosecondsUTC);

            // After the removal, the latest manual record that still carries a flag sets the
            // current flag state. If none is left, the flag goes back to NONE at the race start
            // time.
            var raceTimelineRecord = _raceTimelineRecordLiveViewModels
                .Where(x => x.TimelineRecordType == TimelineRecordType.Manual && x.FlagType != null)
                .OrderBy(x => x.MicrosecondsUTC).LastOrDefault();

            if (raceTimelineRecord != null)
            {
                // Replays the latest remaining manual flag at its own timestamp.
                ScoringEngineGlobal.OnFlagTypeChange(raceTimelineRecord.FlagType.Value, raceTimelineRecord.MicrosecondsUTC, false);
            }
            else
            {
                // The ! only silences the nullable warning; the race start time must be set here,
                // or .Value throws.
                ScoringEngineGlobal.OnFlagTypeChange(TimingEngine.Enums.FlagType.NONE,
                    _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC!.Value, true);
            }
            Logger.Log($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {"Recalculate Race Triggered: RemoveRaceTimelineRecordLiveViewModel"}{Environment.NewLine}", "WorkerLog.txt");
            // Marks that the race must be recalculated after this removal, matching the log entry
            // written just above.
            _isRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Rebuilds the filtered view from the full list, sorted by time. The Where conditions here
        /// must match the checks in AddRaceTimelineRecordLiveViewModel, or live additions and
        /// refreshes will disagree about what is shown. In both filters, records that are neither
        /// StartTrigger nor ChannelNetwork always pass.
        /// </summary>
        private void RefreshFilteredRaceTimelineRecordLiveViewModels()
        {
            // Each case assigns a brand new collection rather than editing the current one, so
            // items placed by AddRaceTimelineRecordLiveViewModel are dropped and rebuilt from the
            // full list.
            switch (_raceTimelineFilterType)
            {
                case RaceTimelineFilterType.StartTriggerOnly:
                    FilteredRaceTimelineRecordLiveViewModels =
                        new ObservableCollection<RaceTimelineRecordLiveViewModel>(
                            _raceTimelineRecordLiveViewModels
                                .Where(x => x.IsStartTriggerOnly || (x.TimelineRecordType != TimelineRecordType.StartTrigger
                                                    && x.TimelineRecordType != TimelineRecordType.ChannelNetwork))
                                .OrderBy(x => x.MicrosecondsUTC)
                                .ToList());
                    break;
                case RaceTimelineFilterType.LapCounterOnly:
                    FilteredRaceTimelineRecordLiveViewModels =
                        new ObservableCollection<RaceTimelineRecordLiveViewModel>(
                            _raceTimelineRecordLiveViewModels
                                .Where(x => x.IsLapCounter || (x.TimelineRecordType != TimelineRecordType.StartTrigger
                                                    && x.TimelineRecordType != TimelineRecordType.ChannelNetwork)).OrderBy(x => x.MicrosecondsUTC)
                                .ToList());
                    break;
                case RaceTimelineFilterType.AllSplits:
                    // OrderBy is a stable sort, so records with equal timestamps keep their order
                    // from the full list in every case.
                    FilteredRaceTimelineRecordLiveViewModels =
                        new ObservableCollection<RaceTimelineRecordLiveViewModel>(
                            _raceTimelineRecordLiveViewModels.OrderBy(x => x.MicrosecondsUTC));
                    break;
                // An unlisted filter value leaves the current filtered collection exactly as it
                // is.
                default:
                    break;
            }
        }

        /// <summary>
        /// Pushes a new number, display text and drag setting to each timeline record whose
        /// identifiers match the given ones, then rebuilds the filtered view.
        /// </summary>
        public void RefreshRaceTimelineRecordViewModels(long? manualNumber, long? transponderNumber, long? carID, long? videoFrequency, long? laneNumber, string number, string displayText, bool allowDrag)
        {
            // Iterates over a snapshot so the updates are not affected if the list changes during
            // the loop. A record matches only when all four identifiers are equal; two nulls count
            // as equal for nullable longs. A record with a manual number must also carry this one.
            foreach (var raceTimelineRecordLiveViewModel in _raceTimelineRecordLiveViewModels.ToArray())
            {
                // Example: a record with ManualNumber null, TransponderNumber 42 and the other
                // three ids null matches a call with manualNumber 7, transponderNumber 42 and
                // nulls elsewhere. The same record with ManualNumber 5 does not match.
                if ((raceTimelineRecordLiveViewModel.ManualNumber == null || raceTimelineRecordLiveViewModel.ManualNumber == manualNumber)
                    && raceTimelineRecordLiveViewModel.TransponderNumber == transponderNumber
                    && raceTimelineRecordLiveViewModel.CarID == carID
                    && raceTimelineRecordLiveViewModel.VideoFrequency == videoFrequency
                    && raceTimelineRecordLiveViewModel.LaneNumber == laneNumber)
                {
                    // Update everything
                    raceTimelineRecordLiveViewModel.UpdateNumberDisplayAndDragability(number, displayText, allowDrag);
                }
            }

            // The rebuild also re-sorts by time and applies the current filter to the whole list.
            RefreshFilteredRaceTimelineRecordLiveViewModels();
        }
        /// <summary>
        /// Builds the EQP and EFP estimated position lists for the selected event, round and race,
        /// then attaches live entries, sorts, limits, numbers and broadcasts them.
        /// </summary>
        private void LoadEventEstimatedPositionData()
        {
            try
            {
                // With no event, round or race selected, every list is reset to empty, the class
                // selection is cleared and the top count returns to 100 before leaving, so nothing
                // from an earlier selection is shown.
                if (ScoringEngineGlobal.SelectedEvent == null || _currentRound == null ||
                    _currentRaceSelectionRaceViewModel == null)
                {
                    _eventRoundTypePointRule = new EventRoundTypePointRule();
                    _eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
                    _eventEQPRaceClasses = new ObservableCollection<RaceClass>();
                    _selectedEventEQPRaceClass = null;
                    _estimatedPositionTopCount = 100;
                    EventEQPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>();
                    _eventEFPViewModels = new List<EventEstimatedPositionViewModel>();
                    return;
                }

                // Point rule and position points are looked up by event LID and by the type of
                // ScoringEngineGlobal.SelectedRound, not _currentRound; the finals sort below uses
                // both.
                _eventRoundTypePointRule = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRuleByEventLIDRoundType(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedRound.Type);
                _eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLIDRoundType(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedRound.Type);

                EventEQPRaceClasses = new ObservableCollection<RaceClass>(ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID));
                // Selects the class of the current race; if the event has no class with that LID
                // the selection stays null.
                SelectedEventEQPRaceClass = EventEQPRaceClasses.Where(x => x.LID == _currentRaceSelectionRaceViewModel.RaceClassLID).FirstOrDefault();

                // For the first group of round types the event type picks the list: Time_Trial,
                // Rainbow and non-final Heat rounds generate EQP only, a Heat final generates EFP
                // only from the current race, and Grand_Prix empties both. An unlisted event type
                // leaves both lists as they were.
                switch (_currentRound.Type)
                {
                    case RoundType.PracticeQ1: // Practice
                    case RoundType.Final:
                    case RoundType.Q1Q2: // Q1Q2
                    case RoundType.Q2Q3: // Q2Q3
                    case RoundType.Q2: // MGP Q2
                        switch (ScoringEngineGlobal.SelectedEvent.Type)
                        {
                            case EventType.Time_Trial: // Time Trial
                                EventEQPViewModels = EstimatedPositionHelper.GenerateEventEQPViewModels(ScoringEngineGlobal.SelectedEvent.LID, _currentRound.Type, SortingType, _estimatedPostionRoundFilterType, _estimatedPostionRoundFilterRoundCount, _currentRound.LID, null);
                                _eventEFPViewModels = new List<EventEstimatedPositionViewModel>(); ;
                                break;
                            case EventType.Heat: // Heat
                                if (_currentRound.Type == RoundType.Final)
                                {
                                    EventEQPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>(); ;
                                    _eventEFPViewModels = EstimatedPositionHelper.GenerateEventEFPViewModels(_currentRaceSelectionRaceViewModel.RaceLID);
                                }
                                else
                                {
                                    EventEQPViewModels = EstimatedPositionHelper.GenerateEventEQPViewModels(ScoringEngineGlobal.SelectedEvent.LID, _currentRound.Type, SortingType, _estimatedPostionRoundFilterType, _estimatedPostionRoundFilterRoundCount, _currentRound.LID, null);
                                    _eventEFPViewModels = new List<EventEstimatedPositionViewModel>(); ;
                                }
                                break;
                            case EventType.Rainbow: // Rainbow
                                EventEQPViewModels = EstimatedPositionHelper.GenerateEventEQPViewModels(ScoringEngineGlobal.SelectedEvent.LID, _currentRound.Type, SortingType, _estimatedPostionRoundFilterType, _estimatedPostionRoundFilterRoundCount, _currentRound.LID, null);
                                _eventEFPViewModels = new List<EventEstimatedPositionViewModel>(); ;
                                break;
                            case EventType.Grand_Prix: // Grand Prix
                                EventEQPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>(); ;
                                _eventEFPViewModels = new List<EventEstimatedPositionViewModel>(); ;
                                break;
                            default:
                                break;
                        }
                        break;
                    // Seeding runs generate EQP as if for a Final round, plus EFP from the current
                    // race; the EQP list is emptied again further down.
                    case RoundType.SeedingRuns:
                        EventEQPViewModels = EstimatedPositionHelper.GenerateEventEQPViewModels(ScoringEngineGlobal.SelectedEvent.LID, RoundType.Final, SortingType, _estimatedPostionRoundFilterType, _estimatedPostionRoundFilterRoundCount, _currentRound.LID, null);
                        _eventEFPViewModels = EstimatedPositionHelper.GenerateEventEFPViewModels(_currentRaceSelectionRaceViewModel.RaceLID);
                        break;
                    // Any other round type leaves both lists as they were.
                    default:
                        break;
                }

                // Runs while the seeding-run EQP list still holds its generated data, before the
                // clearing step that follows.
                SetTopQualifierDisplay();

                if (_currentRound.Type == RoundType.SeedingRuns)
                {
                    EventEQPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>();
                    // With a single main the EFP list is emptied too, so seeding runs keep EFP
                    // only when MultiMainCount differs from 1.
                    if(_currentRaceSelectionRaceViewModel.MultiMainCount == 1)
                    {
                        _eventEFPViewModels = new List<EventEstimatedPositionViewModel>();
                    }
                }

                // Links live race entries to the entries of both lists before they are sorted.
                EstimatedPositionHelper.AttachLiveRaceEntriesToEQPViewModels(RaceEntryLiveViewModels, _eventEQPViewModels);
                EstimatedPositionHelper.AttachLiveRaceEntriesToEFPViewModels(RaceEntryLiveViewModels, _eventEFPViewModels);

                if (_eventRaceClassSetting != null && _currentRound != null)
                {
                    EventEQPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(_eventEQPViewModels, ScoringEngineGlobal.SelectedEvent.MainSeedingType, _currentRound.Type, _eventRaceClassSetting.PracticeSortingType, _eventRaceClassSetting.SeedingSortingType, true);
                    // Finish sorting applies only when it is enabled and the current race is
                    // complete; otherwise the regular race class sorting is used.
                    var raceClassSortingType = IsUsingFinishRaceClassSorting && CurrentRaceSelectionRaceViewModel?.IsComplete == true ? FinishRaceClassSortingType : RaceClassSortingType;
                    _eventEFPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForFinals(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedRound.Type, raceClassSortingType, ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds, _currentRaceSelectionRaceViewModel.Race, _eventEFPViewModels, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, true);
                }

                // Tells the view to re-read the sort text and column visibility properties now
                // that the lists and round state have changed.
                NotifyPropertyChanged(nameof(EstimatedPositionSortText));
                NotifyPropertyChanged(nameof(IsBestResultVisible));
                NotifyPropertyChanged(nameof(IsBestTop2ConsecutiveVisible));
                NotifyPropertyChanged(nameof(IsBestTop3ConsecutiveVisible));
                NotifyPropertyChanged(nameof(IsBestFastestLapVisible));
                NotifyPropertyChanged(nameof(IsRoundResultVisible));
                NotifyPropertyChanged(nameof(IsEstimatedFinalPositionVisible));

                // The general filter is hidden for main races and for Heat finals; since && binds
                // before ||, the Heat test needs both of its conditions.
                if (IsMain ||
                    ScoringEngineGlobal.SelectedEvent.Type == EventType.Heat &&
                    _currentRound.Type == RoundType.Final)
                {
                    IsEstimatedPositionFilterVisible = false;
                }
                else
                {
                    IsEstimatedPositionFilterVisible = true;
                }

                // The round filter shows for every CRM seeding type, series or not, and for
                // MGP_2_Round_Series; MGP_2_Round and unlisted types hide it.
                switch (ScoringEngineGlobal.SelectedEvent.MainSeedingType)
                {
                    case MainSeedingType.CRM_4_Round_True_3_Out_Of_4:
                    case MainSeedingType.CRM_4_Round_True_4_Out_Of_4:
                    case MainSeedingType.CRM_8_Round_True_6_Out_Of_8:
                    case MainSeedingType.CRM_8_Round_True_7_Out_Of_8:
                    case MainSeedingType.CRM_8_Round_True_8_Out_Of_8:
                        IsEstimatedPositionRoundFilterVisible = true;
                        break;
                    case MainSeedingType.MGP_2_Round_Series:
                    case MainSeedingType.CRM_4_Round_True_3_Out_Of_4_Series:
                    case MainSeedingType.CRM_4_Round_True_4_Out_Of_4_Series:
                    case MainSeedingType.CRM_8_Round_True_6_Out_Of_8_Series:
                    case MainSeedingType.CRM_8_Round_True_7_Out_Of_8_Series:
                    case MainSeedingType.CRM_8_Round_True_8_Out_Of_8_Series:
                        IsEstimatedPositionRoundFilterVisible = true;
                        break;
                    case MainSeedingType.MGP_2_Round:
                    default:
                        IsEstimatedPositionRoundFilterVisible = false;
                        break;
                }

                // Limits the visible EQP entries through the helper using the selected class LID
                // and the top count. _selectedEventEQPRaceClass must be set here; when it is null
                // the exception ends the load and is logged by the catch below.
                EventEQPViewModels = EstimatedPositionHelper.SetVisibleTopNEventEQPViewModelsForRaceClassLID(_eventEQPViewModels, _selectedEventEQPRaceClass.LID, _estimatedPositionTopCount);
                // RaceEFPViewModels gets a new collection built from the list, so any later
                // reassignment of _eventEFPViewModels needs the same copy step to reach it.
                RaceEFPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>(_eventEFPViewModels);

                // Live and start EQP are offered only in a Final round.
                if (_currentRound == null)
                {
                    LiveEQPAvailable = false;
                    StartEQPAvailable = false;
                }
                else if (_currentRound.Type == RoundType.Final)
                {
                    LiveEQPAvailable = true;
                    StartEQPAvailable = true;
                }
                else
                {
                    LiveEQPAvailable = false;
                    StartEQPAvailable = false;
                }

                // Re-sorts and numbers the main lists first, then updates the three series lists
                // in order.
                UpdateEventEstimatedPositions();
                UpdateFirstSeriesEventEstimatedPositions();
                UpdateSecondSeriesEventEstimatedPositions();
                UpdateThirdSeriesEventEstimatedPositions();

                // Broadcast runs last, after every list has been rebuilt and numbered.
                BroadcastRaceDataTQChanges();
            }
            catch (Exception e)
            {
                // Errors are logged and sent, then swallowed, so a failed load keeps whatever
                // lists were assigned before the failure. An exception rethrown by
                // UpdateEventEstimatedPositions is logged there and logged again here.
                Logger.LogAndSend("LoadEstimatedPositionData Error", e.ToString(),
                    "ErrorLog.txt");
            }
        }
        /// <summary>
        /// Re-sorts the existing lists for the current round and event type without regenerating
        /// them, then renumbers stacking positions. Q1Q2 and Q2Q3, which the load handles, fall to
        /// the default case here, so only the numbering runs for them.
        /// </summary>
        private void UpdateEventEstimatedPositions()
        {
            try
            {
                if (_currentRound == null)
                    return;
                switch (_currentRound.Type)
                {
                    case RoundType.PracticeQ1: // Practice QualificationRound
                    case RoundType.Final:
                    case RoundType.Q2: // MGP Q2
                        switch (ScoringEngineGlobal.SelectedEvent.Type)
                        {
                            case EventType.Time_Trial:
                                // Returning here also skips the stacking position step at the end
                                // of the method.
                                if (_selectedEventEQPRaceClass == null)
                                    return;
                                if (_eventRaceClassSetting != null && _currentRound != null)
                                {
                                    EventEQPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(_eventEQPViewModels, ScoringEngineGlobal.SelectedEvent.MainSeedingType, _currentRound.Type, _eventRaceClassSetting.PracticeSortingType, _eventRaceClassSetting.SeedingSortingType, false);
                                }
                                break;
                            case EventType.Heat:
                                {
                                    if (_currentRound.Type == RoundType.Final)
                                    {
                                        if (ScoringEngineGlobal.SelectedEvent != null && _eventEFPViewModels != null)
                                        {
                                            // A Heat final always sorts with RaceClassSortingType,
                                            // while the seeding-runs case can switch to finish
                                            // sorting; the sorted list is then copied into
                                            // RaceEFPViewModels.
                                            _eventEFPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForFinals(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedRound.Type, RaceClassSortingType, ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds, _currentRaceSelectionRaceViewModel.Race, _eventEFPViewModels, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, false);
                                            RaceEFPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>(_eventEFPViewModels);
                                        }
                                    }
                                    else
                                    {
                                        if (_selectedEventEQPRaceClass == null)
                                            return;
                                        if (_eventRaceClassSetting != null && _currentRound != null)
                                        {
                                            EventEQPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(_eventEQPViewModels, ScoringEngineGlobal.SelectedEvent.MainSeedingType, _currentRound.Type, _eventRaceClassSetting.PracticeSortingType, _eventRaceClassSetting.SeedingSortingType, false);
                                        }
                                    }
                                }
                                break;
                            case EventType.Rainbow:
                                if (_selectedEventEQPRaceClass == null)
                                    return;
                                if (_eventRaceClassSetting != null && _currentRound != null)
                                {
                                    EventEQPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(_eventEQPViewModels, ScoringEngineGlobal.SelectedEvent.MainSeedingType, _currentRound.Type, _eventRaceClassSetting.PracticeSortingType, _eventRaceClassSetting.SeedingSortingType, false);
                                }
                                break;
                            // Grand_Prix lists are not re-sorted; only the numbering below runs.
                            case EventType.Grand_Prix:
                                break;
                            default:
                                break;
                        }
                        break;
                    case RoundType.SeedingRuns: // QRUN
                        if (ScoringEngineGlobal.SelectedEvent != null && _eventEFPViewModels != null)
                        {
                            // Same choice as in the load: finish sorting only when enabled and the
                            // current race is complete.
                            var raceClassSortingType = IsUsingFinishRaceClassSorting && CurrentRaceSelectionRaceViewModel?.IsComplete == true
                                ? FinishRaceClassSortingType : RaceClassSortingType;
                            _eventEFPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForFinals(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedRound.Type, raceClassSortingType, ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds, _currentRaceSelectionRaceViewModel.Race, _eventEFPViewModels, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, false);
                            RaceEFPViewModels = new ObservableCollection<EventEstimatedPositionViewModel>(_eventEFPViewModels);
                        }
                        break;
                    default:
                        break;
                }
                AssignStackingPositionsForEventEstimatedPositions();
            }
            catch (Exception e)
            {
                Logger.LogAndSend("UpdateEstimatedPositions", e.ToString(), "ErrorLog.txt");
                // Rethrows after logging, so the caller sees the failure;
                // LoadEventEstimatedPositionData catches it.
                throw;
            }
        }
        /// <summary>
        /// Numbers the visible entries of each list 1, 2, 3 in list order; hidden entries keep
        /// whatever StackingPosition they had. Example: visible, hidden, visible gives 1,
        /// unchanged, 2. The two lists are numbered independently, each from 1, and a null list is
        /// skipped.
        /// </summary>
        private void AssignStackingPositionsForEventEstimatedPositions()
        {
            var stackingPosition = 1;
            if (_eventEQPViewModels != null)
            {
                foreach (var eventEstimatedPositionViewModel in _eventEQPViewModels)
                {
                    if (eventEstimatedPositionViewModel.IsVisible)
                    {
                        eventEstimatedPositionViewModel.StackingPosition = stackingPosition;
                        stackingPosition += 1;
                    }
                }

                // Raised once after the numbering so bindings on the list re-read it.
                NotifyPropertyChanged(nameof(EventEQPViewModels));
            }

            stackingPosition = 1;
            if (_eventEFPViewModels != null)
            {
                foreach (var eventEstimatedPositionViewModel in _eventEFPViewModels)
                {
                    if (eventEstimatedPositionViewModel.IsVisible)
                    {
                        eventEstimatedPositionViewModel.StackingPosition = stackingPosition;
                        stackingPosition += 1;
                    }
                }

                // The EFP numbering is announced through RaceEFPViewModels, the collection built
                // from this list.
                NotifyPropertyChanged(nameof(RaceEFPViewModels));
            }
        }
        /// <summary>
        /// Loads the three series lists in fixed order: first, second, third.
        /// </summary>
        private void LoadSeriesEventEstimatedPositionData()
        {
            LoadFirstSeriesEventEstimatedPositionData();
            LoadSecondSeriesEventEstimatedPositionData();
            LoadThirdSeriesEventEstimatedPositionData();
        }
    }
}
