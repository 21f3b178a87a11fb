/*
 * Holds the bindable state of the race screen's flyouts: race adjustments, lineup, timeline,
 * estimated positions, driver analysis and announcements, plus the top-qualifier text and the next
 * race. Most properties are backed by a field and call NotifyPropertyChanged only when the new
 * value differs from the stored one. A few setters then refresh dependent state: the lineup
 * back-to-lap, the filtered timeline, the top-N estimated-position list, the event and series
 * estimated data, and the driver analysis. The Enabled and column-visibility flags are computed on
 * every read from the current round, the selected race, the live entries, the class setting and
 * the globally selected event. These computed flags raise no notification of their own in this
 * part of the class.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{
    /// <summary>
    /// Computed on every read, with no setter or notification here. It is true only when a round
    /// and a race are selected and the live entry list holds at least one entry, so a null or empty
    /// entry list disables the flyout.
    /// </summary>
    public bool IsRaceAdjustmentFlyoutEnabled
    {
        get
        {
            // The null test on the entry list comes before Count, so an unset list returns false
            // instead of throwing a NullReferenceException.
            if (this._currentRound == null || _currentRaceSelectionRaceViewModel == null || _raceEntryLiveViewModels == null || _raceEntryLiveViewModels.Count == 0)
            {
                return false;
            }
            return true;
        }
    }

    public bool IsRaceAdjustmentFlyoutVisible
    {
        get
        {
            return _isRaceAdjustmentFlyoutVisible;
        }
        set
        {
            if (_isRaceAdjustmentFlyoutVisible != value)
            {
                _isRaceAdjustmentFlyoutVisible = value;
                NotifyPropertyChanged("IsRaceAdjustmentFlyoutVisible");
            }
        }
    }

    /// <summary>
    /// The entry that an adjustment applies to. Setting it touches nothing else, so the adjustment
    /// inputs below keep their values when another entry is picked.
    /// </summary>
    public RaceEntryLiveViewModel SelectedRaceAdjustmentsRaceEntryLiveViewModel
    {
        get
        {
            return _selectedRaceAdjustmentsRaceEntryLiveViewModel;
        }
        set
        {
            if (_selectedRaceAdjustmentsRaceEntryLiveViewModel != value)
            {
                _selectedRaceAdjustmentsRaceEntryLiveViewModel = value;
                NotifyPropertyChanged("SelectedRaceAdjustmentsRaceEntryLiveViewModel");
            }
        }
    }

    /// <summary>
    /// Chooses the kind of adjustment field. AdjustmentLongNumber, AdjustmentDecimalNumber and
    /// AdjustmentNotes are stored separately, and none of them is cleared when the type changes.
    /// </summary>
    public AdjustmentFieldType AdjustmentFieldType
    {
        get
        {
            return _adjustmentFieldType;
        }
        set
        {
            if (_adjustmentFieldType != value)
            {
                _adjustmentFieldType = value;
                NotifyPropertyChanged("AdjustmentFieldType");
            }
        }
    }

    /// <summary>
    /// Whole-number adjustment input. No range is enforced here, so zero and negative values are
    /// stored as given.
    /// </summary>
    public long AdjustmentLongNumber
    {
        get
        {
            return _adjustmentLongNumber;
        }
        set
        {
            if (_adjustmentLongNumber != value)
            {
                _adjustmentLongNumber = value;
                NotifyPropertyChanged("AdjustmentLongNumber");
            }
        }
    }

    /// <summary>
    /// Decimal equality compares value, not scale. Setting 1.00 after 1.0 is therefore treated as
    /// no change and raises no notification.
    /// </summary>
    public decimal AdjustmentDecimalNumber
    {
        get
        {
            return _adjustmentDecimalNumber;
        }
        set
        {
            if (_adjustmentDecimalNumber != value)
            {
                _adjustmentDecimalNumber = value;
                NotifyPropertyChanged("AdjustmentDecimalNumber");
            }
        }
    }

    /// <summary>
    /// String != compares content. Assigning an equal string from another instance is ignored,
    /// while null and an empty string count as different values.
    /// </summary>
    public string AdjustmentNotes
    {
        get
        {
            return _adjustmentNotes;
        }
        set
        {
            if (_adjustmentNotes != value)
            {
                _adjustmentNotes = value;
                NotifyPropertyChanged("AdjustmentNotes");
            }
        }
    }

    /// <summary>
    /// The existing adjustment currently highlighted in the list. It is kept apart from the entry
    /// chosen in SelectedRaceAdjustmentsRaceEntryLiveViewModel, and neither setter updates the
    /// other.
    /// </summary>
    public RaceAdjustmentViewModel SelectedRaceAdjustmentViewModel
    {
        get
        {
            return _selectedRaceAdjustmentViewModel;
        }
        set
        {
            if (_selectedRaceAdjustmentViewModel != value)
            {
                _selectedRaceAdjustmentViewModel = value;
                NotifyPropertyChanged("SelectedRaceAdjustmentViewModel");
            }
        }
    }

    /// <summary>
    /// Import path stored exactly as given. Nothing here checks that the file exists or is
    /// readable.
    /// </summary>
    public string ImportRaceAdjustmentsFilePath
    {
        get
        {
            return _importRaceAdjustmentsFilePath;
        }
        set
        {
            if (_importRaceAdjustmentsFilePath != value)
            {
                _importRaceAdjustmentsFilePath = value;
                NotifyPropertyChanged("ImportRaceAdjustmentsFilePath");
            }
        }
    }

    /// <summary>
    /// Uses the same test as IsRaceAdjustmentFlyoutEnabled: a round, a race and a non-empty live
    /// entry list are all required.
    /// </summary>
    public bool IsRaceLineupFlyoutEnabled
    {
        get
        {
            if (this._currentRound == null || _currentRaceSelectionRaceViewModel == null || _raceEntryLiveViewModels == null || _raceEntryLiveViewModels.Count == 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Opening the lineup flyout recomputes BackToLap through GetBackToLap, so it starts from a
    /// fresh value on every open. Closing the flyout leaves BackToLap as it was.
    /// </summary>
    public bool IsRaceLineupFlyoutVisible
    {
        get
        {
            return _isRaceLineupFlyoutVisible;
        }
        set
        {
            if (_isRaceLineupFlyoutVisible != value)
            {
                _isRaceLineupFlyoutVisible = value;
                NotifyPropertyChanged("IsRaceLineupFlyoutVisible");
                // This runs after the visibility notification, so a listener on
                // IsRaceLineupFlyoutVisible still sees the old BackToLap. BackToLap then raises
                // its own notification only if GetBackToLap returns a different number.
                if (value)
                {
                    BackToLap = GetBackToLap();
                }
            }
        }
    }

    /// <summary>
    /// Lap number edited in the lineup flyout. It is overwritten from GetBackToLap each time the
    /// flyout opens, so a value set while the flyout was closed does not survive the next open.
    /// </summary>
    public int BackToLap
    {
        get
        {
            return _backToLap;
        }
        set
        {
            if (_backToLap != value)
            {
                _backToLap = value;
                NotifyPropertyChanged("BackToLap");
            }
        }
    }

    /// <summary>
    /// Only replacing the whole collection goes through this notification. Adds and removes inside
    /// the same ObservableCollection are reported by the collection itself.
    /// </summary>
    public ObservableCollection<RaceEntryLineupViewModel> RaceEntryLineupViewModels
    {
        get
        {
            return _raceEntryLineupViewModels;
        }
        set
        {
            if (_raceEntryLineupViewModels != value)
            {
                _raceEntryLineupViewModels = value;
                NotifyPropertyChanged("RaceEntryLineupViewModels");
            }
        }
    }

    /// <summary>
    /// Unlike the adjustment and lineup checks, this one needs no entries. Example: with a round
    /// and race selected and _raceEntryLiveViewModels non-null with Count 0, this gives true while
    /// the other two flags give false.
    /// </summary>
    public bool IsRaceTimelineFlyoutEnabled
    {
        get
        {
            if (this._currentRound == null || _currentRaceSelectionRaceViewModel == null || _raceEntryLiveViewModels == null)
            {
                return false;
            }
            return true;
        }
    }

    public bool IsRaceTimelineFlyoutVisible
    {
        get
        {
            return _isRaceTimelineFlyoutVisible;
        }
        set
        {
            if (_isRaceTimelineFlyoutVisible != value)
            {
                _isRaceTimelineFlyoutVisible = value;
                NotifyPropertyChanged("IsRaceTimelineFlyoutVisible");
            }
        }
    }

    /// <summary>
    /// DateTime != compares ticks only. Two values with equal ticks but different Kind count as
    /// equal, and the second assignment raises no notification.
    /// </summary>
    public DateTime RaceTimelineFromDateTime
    {
        get { return _raceTimelineFromDateTime; }
        set
        {
            if (_raceTimelineFromDateTime != value)
            {
                _raceTimelineFromDateTime = value;
                NotifyPropertyChanged("RaceTimelineFromDateTime");
            }
        }
    }

    /// <summary>
    /// Pending change of the start time in microseconds. It is a signed long, so it can hold a
    /// negative shift, and this setter only stores it without applying it anywhere.
    /// </summary>
    public long StartMicrosecondsUTCChange
    {
        get { return _startMicrosecondsUTCChange; }
        set
        {
            if (_startMicrosecondsUTCChange != value)
            {
                _startMicrosecondsUTCChange = value;
                NotifyPropertyChanged("StartMicrosecondsUTCChange");
            }
        }
    }

    /// <summary>
    /// Changing the filter rebuilds FilteredRaceTimelineRecordLiveViewModels at once through
    /// RefreshFilteredRaceTimelineRecordLiveViewModels. Assigning the filter that is already set
    /// skips the rebuild.
    /// </summary>
    public RaceTimelineFilterType RaceTimelineFilterType
    {
        get { return _raceTimelineFilterType; }
        set
        {
            if (_raceTimelineFilterType != value)
            {
                _raceTimelineFilterType = value;
                NotifyPropertyChanged("RaceTimelineFilterType");
                // This runs after the notification, so listeners on RaceTimelineFilterType fire
                // before the filtered list has been refreshed.
                RefreshFilteredRaceTimelineRecordLiveViewModels();
            }
        }
    }

    /// <summary>
    /// Stored flag only; nothing in this setter scrolls or refreshes the timeline.
    /// </summary>
    public bool IsTimeLineScrollLock
    {
        get { return _isTimeLineScrollLock; }
        set
        {
            if (_isTimeLineScrollLock != value)
            {
                _isTimeLineScrollLock = value;
                NotifyPropertyChanged("IsTimeLineScrollLock");
            }
        }
    }

    /// <summary>
    /// The list the timeline shows. It is rebuilt when the filter changes, and assigning a new
    /// collection here notifies so that bindings switch to it.
    /// </summary>
    public ObservableCollection<RaceTimelineRecordLiveViewModel> FilteredRaceTimelineRecordLiveViewModels
    {
        get { return _filteredRaceTimelineRecordLiveViewModels; }
        set
        {
            if (_filteredRaceTimelineRecordLiveViewModels != value)
            {
                _filteredRaceTimelineRecordLiveViewModels = value;
                NotifyPropertyChanged("FilteredRaceTimelineRecordLiveViewModels");
            }
        }
    }

    /// <summary>
    /// Unlike the other flyout Enabled flags, this one is a stored value set from outside rather
    /// than computed from the current selection.
    /// </summary>
    public bool IsEstimatedPositionFlyoutEnabled
    {
        get
        {
            return _isEstimatedPositionFlyoutEnabled;
        }
        set
        {
            if (_isEstimatedPositionFlyoutEnabled != value)
            {
                _isEstimatedPositionFlyoutEnabled = value;
                NotifyPropertyChanged("IsEstimatedPositionFlyoutEnabled");
            }
        }
    }

    public bool IsEstimatedPositionFlyoutVisible
    {
        get
        {
            return _isEstimatedPositionFlyoutVisible;
        }
        set
        {
            if (_isEstimatedPositionFlyoutVisible != value)
            {
                _isEstimatedPositionFlyoutVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionFlyoutVisible");
            }
        }
    }

    /// <summary>
    /// Selected tab of the estimated-position flyout. No range check is made, so any index is
    /// stored as given.
    /// </summary>
    public int EstimatedPositionTabIndex
    {
        get
        {
            return _estimatedPositionTabIndex;
        }
        set
        {
            if (_estimatedPositionTabIndex != value)
            {
                _estimatedPositionTabIndex = value;
                NotifyPropertyChanged("EstimatedPositionTabIndex");
            }
        }
    }

    /// <summary>
    /// Stored flag; nothing in this file derives it from the round or the event.
    /// </summary>
    public bool IsEstimatedPositionRaceTabVisible
    {
        get
        {
            return _isEstimatedPositionRaceTabVisible;
        }
        set
        {
            if (_isEstimatedPositionRaceTabVisible != value)
            {
                _isEstimatedPositionRaceTabVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionRaceTabVisible");
            }
        }
    }

    /// <summary>
    /// True for lettered heats in any event, and for seeding rounds only in PointsChampionship
    /// events. Practice, qualifying-seed, prelim and any unlisted round types give false. Example:
    /// a Seeding round gives false in a Series event and true in a PointsChampionship event.
    /// </summary>
    public bool IsEstimatedFinalPositionVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            switch (this._currentRound.Type)
            {
                case RoundType.FreePractice:
                case RoundType.QualifyingSeed:
                    return false;
                case RoundType.Seeding:
                    return ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship;
                case RoundType.PrelimA:
                case RoundType.PrelimB:
                case RoundType.PrelimC:
                case RoundType.PrelimD:
                case RoundType.PrelimE:
                case RoundType.PrelimF:
                    return false;
                case RoundType.LetteredHeat:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Classes offered as filters for the event estimated positions. Replacing this list does not
    /// change or clear SelectedEventEQPRaceClass.
    /// </summary>
    public ObservableCollection<RaceClass> EventEQPRaceClasses
    {
        get
        {
            return _eventEQPRaceClasses;
        }
        set
        {
            if (_eventEQPRaceClasses != value)
            {
                _eventEQPRaceClasses = value;
                NotifyPropertyChanged("EventEQPRaceClasses");
            }
        }
    }

    /// <summary>
    /// Choosing a class rebuilds EventEQPViewModels for that class's LID, keeping the current top
    /// count. Setting the class to null leaves EventEQPViewModels as it was.
    /// </summary>
    public RaceClass SelectedEventEQPRaceClass
    {
        get
        {
            return _selectedEventEQPRaceClass;
        }
        set
        {
            if (_selectedEventEQPRaceClass != value)
            {
                _selectedEventEQPRaceClass = value;
                NotifyPropertyChanged("SelectedEventEQPRaceClass");
                if (_selectedEventEQPRaceClass != null)
                {
                    // Reads the backing field _eventEQPViewModels but writes through the
                    // EventEQPViewModels property, not its field, so the result goes through that
                    // property's setter.
                    EventEQPViewModels = TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelper.SetVisibleTopNEventEQPViewModelsForRaceClassLID(_eventEQPViewModels, _selectedEventEQPRaceClass.LID, _estimatedPositionTopCount);
                }
            }
        }
    }

    public bool IsEstimatedPositionFilterVisible
    {
        get
        {
            return _isEstimatedPositionFilterVisible;
        }
        set
        {
            if (_isEstimatedPositionFilterVisible != value)
            {
                _isEstimatedPositionFilterVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionFilterVisible");
            }
        }
    }

    /// <summary>
    /// Changing the count reapplies the same helper call as SelectedEventEQPRaceClass. Example:
    /// with a class selected, changing the count from 10 to 5 calls the helper with that class's
    /// LID and 5. With no class selected, the count is only stored and is used on the next class
    /// choice.
    /// </summary>
    public int EstimatedPositionTopCount
    {
        get
        {
            return _estimatedPositionTopCount;
        }
        set
        {
            if (_estimatedPositionTopCount != value)
            {
                _estimatedPositionTopCount = value;
                NotifyPropertyChanged("EstimatedPositionTopCount");
                if (_selectedEventEQPRaceClass != null)
                {
                    EventEQPViewModels = TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelper.SetVisibleTopNEventEQPViewModelsForRaceClassLID(_eventEQPViewModels, _selectedEventEQPRaceClass.LID, _estimatedPositionTopCount);
                }
            }
        }
    }

    public bool IsEstimatedPositionRoundFilterVisible
    {
        get
        {
            return _isEstimatedPositionRoundFilterVisible;
        }
        set
        {
            if (_isEstimatedPositionRoundFilterVisible != value)
            {
                _isEstimatedPositionRoundFilterVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionRoundFilterVisible");
            }
        }
    }

    /// <summary>
    /// Changing the round filter reloads the event estimated data first and the series estimated
    /// data second. Every real change triggers both loads.
    /// </summary>
    public EstimatedPostionRoundFilterType EstimatedPostionRoundFilterType
    {
        get
        {
            return _estimatedPostionRoundFilterType;
        }
        set
        {
            if (_estimatedPostionRoundFilterType != value)
            {
                _estimatedPostionRoundFilterType = value;
                NotifyPropertyChanged("EstimatedPostionRoundFilterType");
                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();
            }
        }
    }

    /// <summary>
    /// Triggers the same reload as EstimatedPostionRoundFilterType. Changing the filter type and
    /// then this count runs each load twice, once for each changed property.
    /// </summary>
    public int EstimatedPostionRoundFilterRoundCount
    {
        get
        {
            return _estimatedPostionRoundFilterRoundCount;
        }
        set
        {
            if (_estimatedPostionRoundFilterRoundCount != value)
            {
                _estimatedPostionRoundFilterRoundCount = value;
                NotifyPropertyChanged("EstimatedPostionRoundFilterRoundCount");
                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();
            }
        }
    }

    /// <summary>
    /// Text explaining how estimated positions are ranked. Event, round and race are checked in
    /// that order and the first missing one is reported, so with no event selected the result is
    /// "No Event Selected" even if the round is also missing.
    /// </summary>
    public string EstimatedPositionSortText
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return "No Event Selected";
            }
            if (this._currentRound == null)
            {
                return "No Round Selected";
            }
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return "No Race Selected";
            }
            switch (this._currentRound.Type)
            {
                // Practice rounds read the class setting's PracticeSortingType. A missing class
                // setting gives "N/A", and a sorting type outside the five named gives "Unknown".
                // Example: BestTop3Consecutive gives "Best Practice Top 3 Consecutive Of Event".
                case RoundType.FreePractice:
                {
                    if (_eventRaceClassSetting == null)
                    {
                        return "N/A";
                    }
                    SortingType practiceSortingType = _eventRaceClassSetting.PracticeSortingType;
                    if (practiceSortingType == SortingType.BestResult)
                    {
                        return "Best Practice Result Of Event";
                    }
                    if (practiceSortingType == SortingType.BestTop2Consecutive)
                    {
                        return "Best Practice Top 2 Consecutive Of Event";
                    }
                    if (practiceSortingType == SortingType.BestTop3Consecutive)
                    {
                        return "Best Practice Top 3 Consecutive Of Event";
                    }
                    if (practiceSortingType == SortingType.BestTop5Average)
                    {
                        return "Best Practice Top 5 Average Of Event";
                    }
                    if (practiceSortingType == SortingType.BestFastestLap)
                    {
                        return "Best Practice Fastest Lap Of Event";
                    }
                    return "Unknown";
                }
                // Uses the same mapping as practice, but reads SeedingSortingType and puts
                // "Seeding" in the text.
                case RoundType.QualifyingSeed:
                {
                    if (_eventRaceClassSetting == null)
                    {
                        return "N/A";
                    }
                    SortingType seedingSortingType = _eventRaceClassSetting.SeedingSortingType;
                    if (seedingSortingType == SortingType.BestResult)
                    {
                        return "Best Seeding Result Of Event";
                    }
                    if (seedingSortingType == SortingType.BestTop2Consecutive)
                    {
                        return "Best Seeding Top 2 Consecutive Of Event";
                    }
                    if (seedingSortingType == SortingType.BestTop3Consecutive)
                    {
                        return "Best Seeding Top 3 Consecutive Of Event";
                    }
                    if (seedingSortingType == SortingType.BestTop5Average)
                    {
                        return "Best Seeding Top 5 Average Of Event";
                    }
                    if (seedingSortingType == SortingType.BestFastestLap)
                    {
                        return "Best Seeding Fastest Lap Of Event";
                    }
                    return "Unknown";
                }
                // Seeding rounds use the event-level rule and read no class setting. Runoff and
                // Series events show the main seeding type, PointsChampionship events show a fixed
                // prefix followed by the tie-breaker rule, and any other event type gives
                // "Unknown".
                case RoundType.Seeding:
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Runoff)
                    {
                        return DisplayHelper.MainSeedingTypeDisplay(ScoringEngineGlobal.SelectedEvent.MainSeedingType);
                    }
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
                    {
                        return "Best Position Total/Tie Breaker " + DisplayHelper.CombinedClassesTieBreakerRuleDisplay(ScoringEngineGlobal.SelectedEvent.CombinedClassesTieBreakerRule);
                    }
                    if (ScoringEngineGlobal.SelectedEvent.Type == EventType.Series)
                    {
                        return DisplayHelper.MainSeedingTypeDisplay(ScoringEngineGlobal.SelectedEvent.MainSeedingType);
                    }
                    return "Unknown";
                // Prelim rounds have no sorting description and give "Unknown".
                case RoundType.PrelimA:
                case RoundType.PrelimB:
                    return "Unknown";
                case RoundType.PrelimC:
                case RoundType.PrelimD:
                    return "Unknown";
                // Lettered heats read the multi-main count of the current race: 2 picks the
                // double-main tie-breaker text, 3 picks the triple-main one, and any other count
                // gives "Unknown". The count is fetched up to twice, once for each test.
                case RoundType.LetteredHeat:
                    if (TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.GetMultiMainCount(_currentRaceSelectionRaceViewModel.RaceLID) == 2)
                    {
                        return DisplayHelper.LetterDoubleMainResultTieBreakerRuleDisplay(ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule);
                    }
                    if (TorteRex.ScoringEngine.ViewModel.Helpers.RaceHelper.GetMultiMainCount(_currentRaceSelectionRaceViewModel.RaceLID) == 3)
                    {
                        return DisplayHelper.LetterTripleMainResultTieBreakerRuleDisplay(ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule);
                    }
                    return "Unknown";
                default:
                    return "Unknown";
            }
        }
    }

    /// <summary>
    /// Shows the best-result ranking column. PointsChampionship events never show it. Practice and
    /// qualifying-seed rounds follow the class setting's practice or seeding sorting type. Seeding
    /// rounds follow the event's main seeding type. Every other round hides it. With no class
    /// setting loaded, practice and qualifying-seed rounds hide it.
    /// </summary>
    public bool IsBestResultVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type == RoundType.FreePractice)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.PracticeSortingType == SortingType.BestResult)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.QualifyingSeed)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.SeedingSortingType == SortingType.BestResult)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.Seeding && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.BestResult)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Makes the same decision as IsBestResultVisible, testing BestTop2Consecutive instead of
    /// BestResult. Each of these five Best* flags tests a single enum value, so at most one of them
    /// can be true for a given round, class setting and event.
    /// </summary>
    public bool IsBestTop2ConsecutiveVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type == RoundType.FreePractice)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.PracticeSortingType == SortingType.BestTop2Consecutive)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.QualifyingSeed)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.SeedingSortingType == SortingType.BestTop2Consecutive)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.Seeding && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.BestTop2Consecutive)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Makes the same decision with BestTop3Consecutive. Example: a FreePractice round whose class
    /// setting has PracticeSortingType BestTop3Consecutive, in a Series event, gives true here and
    /// false for the other four Best* flags.
    /// </summary>
    public bool IsBestTop3ConsecutiveVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type == RoundType.FreePractice)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.PracticeSortingType == SortingType.BestTop3Consecutive)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.QualifyingSeed)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.SeedingSortingType == SortingType.BestTop3Consecutive)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.Seeding && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.BestTop3Consecutive)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Makes the same decision with BestTop5Average. A null class setting hides the column for
    /// practice and qualifying-seed rounds but not for seeding rounds, which read only the event's
    /// main seeding type.
    /// </summary>
    public bool IsBestTop5AverageVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type == RoundType.FreePractice)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.PracticeSortingType == SortingType.BestTop5Average)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.QualifyingSeed)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.SeedingSortingType == SortingType.BestTop5Average)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.Seeding && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.BestTop5Average)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Makes the same decision with BestFastestLap. MainSeedingType also has values such as
    /// BestConsecutiveLap or StandardRoundRobinOne that none of the five Best* flags test, so a
    /// seeding round using one of them shows none of these columns.
    /// </summary>
    public bool IsBestFastestLapVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type == RoundType.FreePractice)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.PracticeSortingType == SortingType.BestFastestLap)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.QualifyingSeed)
            {
                if (_eventRaceClassSetting != null && _eventRaceClassSetting.SeedingSortingType == SortingType.BestFastestLap)
                {
                    return true;
                }
                return false;
            }
            if (this._currentRound.Type == RoundType.Seeding && ScoringEngineGlobal.SelectedEvent.MainSeedingType == MainSeedingType.BestFastestLap)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Only seeding rounds of non-PointsChampionship events can show this column, and only when the
    /// main seeding type is QualifyResult or ConsecutiveResult. All other listed types and any
    /// unlisted one give false. The Best* flags never test those two types, so this column never
    /// shows together with any of them.
    /// </summary>
    public bool IsRoundResultVisible
    {
        get
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return false;
            }
            if (ScoringEngineGlobal.SelectedEvent.Type == EventType.PointsChampionship)
            {
                return false;
            }
            if (this._currentRound == null)
            {
                return false;
            }
            if (this._currentRound.Type != RoundType.Seeding)
            {
                return false;
            }
            switch (ScoringEngineGlobal.SelectedEvent.MainSeedingType)
            {
                case MainSeedingType.QualifyResult:
                case MainSeedingType.ConsecutiveResult:
                    return true;
                case MainSeedingType.BestResult:
                case MainSeedingType.BestTop2Consecutive:
                case MainSeedingType.BestTop3Consecutive:
                case MainSeedingType.BestFastestLap:
                case MainSeedingType.BestTop5Average:
                case MainSeedingType.StandardRoundRobinOne:
                case MainSeedingType.StandardRoundRobinTwo:
                case MainSeedingType.BestConsecutiveLap:
                case MainSeedingType.BestDoubleConsecutiveLap:
                case MainSeedingType.BestTripleConsecutiveLap:
                case MainSeedingType.BestQuadrupleConsecutiveLap:
                case MainSeedingType.BestQuintupleConsecutiveLap:
                    return false;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// First of three series tabs, each made of a visibility flag and a series. Setting either
    /// member of a pair leaves the other unchanged.
    /// </summary>
    public bool IsEstimatedPositionFirstSeriesTabVisible
    {
        get
        {
            return _isEstimatedPositionFirstSeriesTabVisible;
        }
        set
        {
            if (_isEstimatedPositionFirstSeriesTabVisible != value)
            {
                _isEstimatedPositionFirstSeriesTabVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionFirstSeriesTabVisible");
            }
        }
    }

    public TorteRex.ScoringEngine.Model.Series FirstSeriesEstimatedPositionSeries
    {
        get
        {
            return _firstSeriesEstimatedPositionSeries;
        }
        set
        {
            if (_firstSeriesEstimatedPositionSeries != value)
            {
                _firstSeriesEstimatedPositionSeries = value;
                NotifyPropertyChanged("FirstSeriesEstimatedPositionSeries");
            }
        }
    }

    /// <summary>
    /// Second series tab, kept the same way as the first.
    /// </summary>
    public bool IsEstimatedPositionSecondSeriesTabVisible
    {
        get
        {
            return _isEstimatedPositionSecondSeriesTabVisible;
        }
        set
        {
            if (_isEstimatedPositionSecondSeriesTabVisible != value)
            {
                _isEstimatedPositionSecondSeriesTabVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionSecondSeriesTabVisible");
            }
        }
    }

    public TorteRex.ScoringEngine.Model.Series SecondSeriesEstimatedPositionSeries
    {
        get
        {
            return _secondSeriesEstimatedPositionSeries;
        }
        set
        {
            if (_secondSeriesEstimatedPositionSeries != value)
            {
                _secondSeriesEstimatedPositionSeries = value;
                NotifyPropertyChanged("SecondSeriesEstimatedPositionSeries");
            }
        }
    }

    /// <summary>
    /// Third series tab, paired with ThirdSeriesEstimatedPositionSeries in the same way.
    /// </summary>
    public bool IsEstimatedPositionThirdSeriesTabVisible
    {
        get
        {
            return _isEstimatedPositionThirdSeriesTabVisible;
        }
        set
        {
            if (_isEstimatedPositionThirdSeriesTabVisible != value)
            {
                _isEstimatedPositionThirdSeriesTabVisible = value;
                NotifyPropertyChanged("IsEstimatedPositionThirdSeriesTabVisible");
            }
        }
    }

    public TorteRex.ScoringEngine.Model.Series ThirdSeriesEstimatedPositionSeries
    {
        get
        {
            return _thirdSeriesEstimatedPositionSeries;
        }
        set
        {
            if (_thirdSeriesEstimatedPositionSeries != value)
            {
                _thirdSeriesEstimatedPositionSeries = value;
                NotifyPropertyChanged("ThirdSeriesEstimatedPositionSeries");
            }
        }
    }

    /// <summary>
    /// Stored flag. Opening the flyout loads no data here; analysis data is loaded when an entry is
    /// selected below.
    /// </summary>
    public bool IsAnalysisFlyoutVisible
    {
        get
        {
            return _isAnalysisFlyoutVisible;
        }
        set
        {
            if (_isAnalysisFlyoutVisible != value)
            {
                _isAnalysisFlyoutVisible = value;
                NotifyPropertyChanged("IsAnalysisFlyoutVisible");
            }
        }
    }

    /// <summary>
    /// Picking an entry loads analysis for its Driver through LoadAnalysisSelectedDriver. Setting
    /// null, or the entry already selected, loads nothing and keeps the analysis collections
    /// already loaded.
    /// </summary>
    public RaceEntryLiveViewModel SelectedAnalysisRaceEntryLiveViewModel
    {
        get
        {
            return _selectedAnalysisRaceEntryLiveViewModel;
        }
        set
        {
            if (_selectedAnalysisRaceEntryLiveViewModel != value)
            {
                _selectedAnalysisRaceEntryLiveViewModel = value;
                NotifyPropertyChanged("SelectedAnalysisRaceEntryLiveViewModel");
                if (_selectedAnalysisRaceEntryLiveViewModel != null)
                {
                    // This runs after the notification, so listeners on this property fire before
                    // the analysis data has been loaded.
                    LoadAnalysisSelectedDriver(_selectedAnalysisRaceEntryLiveViewModel.Driver);
                }
            }
        }
    }

    /// <summary>
    /// Only whole-collection replacement raises this notification; changes inside the collection
    /// are reported by the ObservableCollection itself.
    /// </summary>
    public ObservableCollection<AnalysisRaceEntryViewModel> AnalysisRaceEntryViewModels
    {
        get
        {
            return _analysisRaceEntryViewModels;
        }
        set
        {
            if (_analysisRaceEntryViewModels != value)
            {
                _analysisRaceEntryViewModels = value;
                NotifyPropertyChanged("AnalysisRaceEntryViewModels");
            }
        }
    }

    public ObservableCollection<AnalysisPracticeSessionViewModel> AnalysisPracticeSessionViewModels
    {
        get
        {
            return _analysisPracticeSessionViewModels;
        }
        set
        {
            if (_analysisPracticeSessionViewModels != value)
            {
                _analysisPracticeSessionViewModels = value;
                NotifyPropertyChanged("AnalysisPracticeSessionViewModels");
            }
        }
    }

    /// <summary>
    /// Stored flag; showing the flyout does not reload RaceAnnouncementViewModels in this setter.
    /// </summary>
    public bool IsAnnouncementsFlyoutVisible
    {
        get
        {
            return _isAnnouncementsFlyoutVisible;
        }
        set
        {
            if (_isAnnouncementsFlyoutVisible != value)
            {
                _isAnnouncementsFlyoutVisible = value;
                NotifyPropertyChanged("IsAnnouncementsFlyoutVisible");
            }
        }
    }

    public ObservableCollection<RaceAnnouncementViewModel> RaceAnnouncementViewModels
    {
        get
        {
            return _raceAnnouncementViewModels;
        }
        set
        {
            if (_raceAnnouncementViewModels != value)
            {
                _raceAnnouncementViewModels = value;
                NotifyPropertyChanged("RaceAnnouncementViewModels");
            }
        }
    }

    /// <summary>
    /// Unlike the other setters, there is no equality guard here. Every assignment notifies, even
    /// one that repeats the current value, so setting true again can trigger a bound reaction a
    /// second time.
    /// </summary>
    public bool RaceBrowserFocus
    {
        get
        {
            return _raceBrowserFocus;
        }
        set
        {
            _raceBrowserFocus = value;
            NotifyPropertyChanged("RaceBrowserFocus");
        }
    }

    /// <summary>
    /// Uses the same unguarded pattern as RaceBrowserFocus: every assignment raises
    /// NotifyPropertyChanged.
    /// </summary>
    public bool AssignDriverSearchLastNameFocus
    {
        get
        {
            return _assignDriverSearchLastNameFocus;
        }
        set
        {
            _assignDriverSearchLastNameFocus = value;
            NotifyPropertyChanged("AssignDriverSearchLastNameFocus");
        }
    }

    /// <summary>
    /// True exactly when TopQualifierDisplay has text, which requires both the qualifier text and
    /// the round-type order text to be non-blank. Like TopQualifierDisplay, it is computed on every
    /// read and has no notification of its own here.
    /// </summary>
    public bool IsTopQualifierVisible
    {
        get
        {
            if (TopQualifierDisplay == null)
            {
                return false;
            }
            if (TopQualifierDisplay != string.Empty)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Builds "text (order)" from two fields, and returns an empty string if either is null, empty
    /// or whitespace only. Example: text "12.5" and order "3" give "12.5 (3)"; text "12.5" with
    /// order " " gives "".
    /// </summary>
    public string TopQualifierDisplay
    {
        get
        {
            if (string.IsNullOrWhiteSpace(_topQualifierText) || string.IsNullOrWhiteSpace(_topQualifierTextRoundTypeOrderNumber))
            {
                return string.Empty;
            }
            return string.Format("{0} ({1})", _topQualifierText, _topQualifierTextRoundTypeOrderNumber);
        }
    }

    /// <summary>
    /// The nullable type keeps "no value" as null, separate from an actual zero.
    /// </summary>
    public long? TopQualifierLong => _topQualifierLong;

    public decimal? TopQualifierDecimal => _topQualifierDecimal;

    public long TopQualifyingNumberOfDrivers => _topQualiyingNumberOfDrivers;

    /// <summary>
    /// Stored in _nextRaceSelectedRaceViewModel. Setting it changes only that field and does not
    /// touch _currentRaceSelectionRaceViewModel.
    /// </summary>
    public RaceSelectionRaceViewModel NextRaceSelectionRaceViewModel
    {
        get
        {
            return _nextRaceSelectedRaceViewModel;
        }
        set
        {
            if (_nextRaceSelectedRaceViewModel != value)
            {
                _nextRaceSelectedRaceViewModel = value;
                NotifyPropertyChanged("NextRaceSelectionRaceViewModel");
            }
        }
    }
}
