/*
 * Gives the race view these sorting, staggered-start callout, split enforcement and joker lane
 * settings, all kept in the shared _eventRaceClassSetting object. Getters first take a non-null
 * value from _currentRaceSelectionRaceViewModel, when one is selected. The five sorting settings
 * have one stored value per round type, so the type of _currentRound picks which value is read or
 * written. Each setter writes only to _eventRaceClassSetting and saves it through
 * ScoringEngineGlobal.DataManager. The sorting setters then re-sort, reload estimated positions
 * and rebroadcast the race. The split and joker setters instead mark the running race for
 * recalculation.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Says whether finish sorting by race class applies to the current round. It is read in
        /// three steps: a selection override, then the stored value for the round type, then false.
        /// </summary>
        public bool IsUsingFinishRaceClassSorting
        {
            get
            {
                // A non-null value from the selected race view model wins over the stored setting.
                // The setter never changes this override, so while one is present, setting the
                // property does not change what this getter returns.
                if (_currentRaceSelectionRaceViewModel?.IsUsingFinishRaceClassSorting != null)
                {
                    return _currentRaceSelectionRaceViewModel.IsUsingFinishRaceClassSorting.Value;
                }

                // With no current round there is no round type to pick a stored value by, so the
                // result falls back to false.
                if (_currentRound == null)
                {
                    return false;
                }

                if (_eventRaceClassSetting == null)
                {
                    return false;
                }

                // Each round type has its own stored flag. For example, during a SUPERPOLE round
                // only IsSuperPoleUsingFinishRaceClassSorting is read, and the other five flags
                // are ignored.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        return _eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting;
                    case RoundType.SEEDING:
                        return _eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting;
                    case RoundType.QUALIFYING:
                        return _eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting;
                    case RoundType.SUPERPOLE:
                        return _eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting;
                    case RoundType.LASTCHANCEQUALIFIER:
                        return _eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting;
                    case RoundType.MAIN:
                        return _eventRaceClassSetting.IsMainUsingFinishRaceClassSorting;
                    // Any round type not listed here has no stored flag and reads as false.
                    default:
                        return false;
                }
            }
            // Writes only the flag for the current round type. If there is no round, no setting,
            // or a round type not listed, nothing is saved and no notification is raised.
            set
            {
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        // An unchanged value returns before saving, so setting the same value
                        // again does not trigger the re-sort and broadcasts below.
                        if (_eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting = value;
                        break;
                    case RoundType.SEEDING:
                        if (_eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting = value;
                        break;
                    case RoundType.QUALIFYING:
                        if (_eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting = value;
                        break;
                    case RoundType.SUPERPOLE:
                        if (_eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting = value;
                        break;
                    case RoundType.LASTCHANCEQUALIFIER:
                        if (_eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting = value;
                        break;
                    case RoundType.MAIN:
                        if (_eventRaceClassSetting.IsMainUsingFinishRaceClassSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsMainUsingFinishRaceClassSorting = value;
                        break;
                    default:
                        return;
                }

                // Saves the whole setting object. This applies the change made above for the
                // current round type, and any other pending changes to the same object.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                // The notification is raised after saving, so bindings that read the getter see
                // the saved value. If an override is present, they see the override instead.
                NotifyPropertyChanged(nameof(IsUsingFinishRaceClassSorting));

                // Live entries are re-sorted at once only while a race runs. When no race is
                // running, the new value is used the next time sorting happens.
                if (IsRaceRunning)
                {
                    SortAndAssignAndRefreshRaceEntryLiveViewModels();
                }

                // Estimated positions for the event and for the series depend on the sort order,
                // so both are reloaded after every real change, whether or not the race is
                // running.
                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                // Pushes the updated race state, live entries and estimated positions to the
                // device center, then broadcasts all race data. The value passed to the
                // estimated-position broadcast is kept as given.
                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries();
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        /// <summary>
        /// Says which race-class sorting type finish sorting uses. It falls back from the selection
        /// override to the stored value for the round type, then to Overall.
        /// </summary>
        public RaceClassSortingType FinishRaceClassSortingType
        {
            get
            {
                // A non-null override from the selected race is returned unchanged. A value
                // written by the setter only shows up here once no override is present.
                if (_currentRaceSelectionRaceViewModel?.FinishRaceClassSortingType != null)
                {
                    return _currentRaceSelectionRaceViewModel.FinishRaceClassSortingType.Value;
                }

                // Overall is the default here, both with no current round and with no loaded
                // setting.
                if (_currentRound == null)
                {
                    return RaceClassSortingType.Overall;
                }

                if (_eventRaceClassSetting == null)
                {
                    return RaceClassSortingType.Overall;
                }

                // Picks the stored type for the round. For example, a MAIN round reads
                // MainFinishRaceClassSortingType, and an unlisted round type gets Overall.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        return _eventRaceClassSetting.PracticeFinishRaceClassSortingType;
                    case RoundType.SEEDING:
                        return _eventRaceClassSetting.SeedingFinishRaceClassSortingType;
                    case RoundType.QUALIFYING:
                        return _eventRaceClassSetting.QualifyingFinishRaceClassSortingType;
                    case RoundType.SUPERPOLE:
                        return _eventRaceClassSetting.SuperPoleFinishRaceClassSortingType;
                    case RoundType.LASTCHANCEQUALIFIER:
                        return _eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType;
                    case RoundType.MAIN:
                        return _eventRaceClassSetting.MainFinishRaceClassSortingType;
                    default:
                        return RaceClassSortingType.Overall;
                }
            }
            // Has the same guards as the other sorting setters: no round, no setting, an unlisted
            // round type, or an unchanged value all return without saving or broadcasting.
            set
            {
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                // Only the field that matches the current round type is changed. Values stored for
                // other round types stay the same, even if they differ.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        if (_eventRaceClassSetting.PracticeFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeFinishRaceClassSortingType = value;
                        break;
                    case RoundType.SEEDING:
                        if (_eventRaceClassSetting.SeedingFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingFinishRaceClassSortingType = value;
                        break;
                    case RoundType.QUALIFYING:
                        if (_eventRaceClassSetting.QualifyingFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingFinishRaceClassSortingType = value;
                        break;
                    case RoundType.SUPERPOLE:
                        if (_eventRaceClassSetting.SuperPoleFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleFinishRaceClassSortingType = value;
                        break;
                    case RoundType.LASTCHANCEQUALIFIER:
                        if (_eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType = value;
                        break;
                    case RoundType.MAIN:
                        if (_eventRaceClassSetting.MainFinishRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainFinishRaceClassSortingType = value;
                        break;
                    default:
                        return;
                }

                // Saving, notifying, re-sorting while running, reloading estimated positions and
                // broadcasting follow the same order as in the other sorting setters, so every
                // client gets the new order.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(FinishRaceClassSortingType));

                // The call that sorts live entries, assigns their positions and refreshes them
                // runs only while the race is running.
                if (IsRaceRunning)
                {
                    SortAndAssignAndRefreshRaceEntryLiveViewModels();
                }

                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries();
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        /// <summary>
        /// Gives the sorting type for live results. It is read from the selection override, then
        /// the stored value for the round type, with Position as the default.
        /// </summary>
        public SortingType SortingType
        {
            get
            {
                // The selected race can force its own sorting type. The value written below is
                // stored but hidden while that override is non-null.
                if (_currentRaceSelectionRaceViewModel?.SortingType != null)
                {
                    return _currentRaceSelectionRaceViewModel.SortingType.Value;
                }

                // Position is returned when there is no round or no setting, so bindings still get
                // a valid enum value before a round is loaded.
                if (_currentRound == null)
                {
                    return SortingType.Position;
                }

                if (_eventRaceClassSetting == null)
                {
                    return SortingType.Position;
                }

                // Six round types each keep their own sorting type. For example, a QUALIFYING
                // round reads QualifyingSortingType, and an unlisted type gets Position.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        return _eventRaceClassSetting.PracticeSortingType;
                    case RoundType.SEEDING:
                        return _eventRaceClassSetting.SeedingSortingType;
                    case RoundType.QUALIFYING:
                        return _eventRaceClassSetting.QualifyingSortingType;
                    case RoundType.SUPERPOLE:
                        return _eventRaceClassSetting.SuperPoleSortingType;
                    case RoundType.LASTCHANCEQUALIFIER:
                        return _eventRaceClassSetting.LastChanceQualifierSortingType;
                    case RoundType.MAIN:
                        return _eventRaceClassSetting.MainSortingType;
                    default:
                        return SortingType.Position;
                }
            }
            // Writes the sorting type for the current round type only. It does nothing when there
            // is no round, no setting, or a round type that is not listed.
            set
            {
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        // For example, if the round is PRACTICE and PracticeSortingType already
                        // equals the value, this returns, and nothing is saved or broadcast.
                        if (_eventRaceClassSetting.PracticeSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeSortingType = value;
                        break;
                    case RoundType.SEEDING:
                        if (_eventRaceClassSetting.SeedingSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingSortingType = value;
                        break;
                    case RoundType.QUALIFYING:
                        if (_eventRaceClassSetting.QualifyingSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingSortingType = value;
                        break;
                    case RoundType.SUPERPOLE:
                        if (_eventRaceClassSetting.SuperPoleSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleSortingType = value;
                        break;
                    case RoundType.LASTCHANCEQUALIFIER:
                        if (_eventRaceClassSetting.LastChanceQualifierSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierSortingType = value;
                        break;
                    case RoundType.MAIN:
                        if (_eventRaceClassSetting.MainSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainSortingType = value;
                        break;
                    default:
                        return;
                }

                // Only a real change gets here, so each call below runs once per actual change of
                // the sorting type.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(SortingType));

                // A running race is re-sorted at once, so live positions match the new sorting
                // type before the broadcasts below send them out.
                if (IsRaceRunning)
                {
                    SortAndAssignAndRefreshRaceEntryLiveViewModels();
                }

                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries();
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        /// <summary>
        /// Says whether finish sorting is used for the current round. It falls back from the
        /// selection override to the stored flag for the round type, then to false.
        /// </summary>
        public bool IsUsingFinishSorting
        {
            get
            {
                // A non-null override from the selected race takes priority over the stored
                // per-round flag.
                if (_currentRaceSelectionRaceViewModel?.IsUsingFinishSorting != null)
                {
                    return _currentRaceSelectionRaceViewModel.IsUsingFinishSorting.Value;
                }

                if (_currentRound == null)
                {
                    return false;
                }

                if (_eventRaceClassSetting == null)
                {
                    return false;
                }

                // The flag is read for the current round type. For example, LASTCHANCEQUALIFIER
                // reads IsLastChanceQualifierUsingFinishSorting, and an unlisted type reads false.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        return _eventRaceClassSetting.IsPracticeUsingFinishSorting;
                    case RoundType.SEEDING:
                        return _eventRaceClassSetting.IsSeedingUsingFinishSorting;
                    case RoundType.QUALIFYING:
                        return _eventRaceClassSetting.IsQualifyingUsingFinishSorting;
                    case RoundType.SUPERPOLE:
                        return _eventRaceClassSetting.IsSuperPoleUsingFinishSorting;
                    case RoundType.LASTCHANCEQUALIFIER:
                        return _eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting;
                    case RoundType.MAIN:
                        return _eventRaceClassSetting.IsMainUsingFinishSorting;
                    default:
                        return false;
                }
            }
            // Changes only the flag for the current round type, with the same guards and early
            // returns as the other sorting setters.
            set
            {
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        if (_eventRaceClassSetting.IsPracticeUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsPracticeUsingFinishSorting = value;
                        break;
                    case RoundType.SEEDING:
                        if (_eventRaceClassSetting.IsSeedingUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSeedingUsingFinishSorting = value;
                        break;
                    case RoundType.QUALIFYING:
                        if (_eventRaceClassSetting.IsQualifyingUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsQualifyingUsingFinishSorting = value;
                        break;
                    case RoundType.SUPERPOLE:
                        if (_eventRaceClassSetting.IsSuperPoleUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSuperPoleUsingFinishSorting = value;
                        break;
                    case RoundType.LASTCHANCEQUALIFIER:
                        if (_eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting = value;
                        break;
                    case RoundType.MAIN:
                        if (_eventRaceClassSetting.IsMainUsingFinishSorting == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsMainUsingFinishSorting = value;
                        break;
                    default:
                        return;
                }

                // Saves the setting before notifying, so the stored and shown values agree when
                // listeners react.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(IsUsingFinishSorting));

                // Turning finish sorting on or off while a race runs re-sorts the live entries at
                // once, instead of waiting for the next sort.
                if (IsRaceRunning)
                {
                    SortAndAssignAndRefreshRaceEntryLiveViewModels();
                }

                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries();
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        /// <summary>
        /// Gives the sorting type used when finish sorting is on. It is read from the selection
        /// override, then the stored value for the round type, with Position as the default.
        /// </summary>
        public SortingType FinishSortingType
        {
            get
            {
                // The override from the selected race is used as is. No check is made against the
                // round type here.
                if (_currentRaceSelectionRaceViewModel?.FinishSortingType != null)
                {
                    return _currentRaceSelectionRaceViewModel.FinishSortingType.Value;
                }

                if (_currentRound == null)
                {
                    return SortingType.Position;
                }

                if (_eventRaceClassSetting == null)
                {
                    return SortingType.Position;
                }

                // For example, a SEEDING round returns SeedingFinishSortingType. Round types not
                // listed return Position.
                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        return _eventRaceClassSetting.PracticeFinishSortingType;
                    case RoundType.SEEDING:
                        return _eventRaceClassSetting.SeedingFinishSortingType;
                    case RoundType.QUALIFYING:
                        return _eventRaceClassSetting.QualifyingFinishSortingType;
                    case RoundType.SUPERPOLE:
                        return _eventRaceClassSetting.SuperPoleFinishSortingType;
                    case RoundType.LASTCHANCEQUALIFIER:
                        return _eventRaceClassSetting.LastChanceQualifierFinishSortingType;
                    case RoundType.MAIN:
                        return _eventRaceClassSetting.MainFinishSortingType;
                    default:
                        return SortingType.Position;
                }
            }
            // Writes the finish sorting type for the current round type. No round, no setting, an
            // unlisted type, or an unchanged value each return without side effects.
            set
            {
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.PRACTICE:
                        if (_eventRaceClassSetting.PracticeFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeFinishSortingType = value;
                        break;
                    case RoundType.SEEDING:
                        if (_eventRaceClassSetting.SeedingFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingFinishSortingType = value;
                        break;
                    case RoundType.QUALIFYING:
                        if (_eventRaceClassSetting.QualifyingFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingFinishSortingType = value;
                        break;
                    case RoundType.SUPERPOLE:
                        if (_eventRaceClassSetting.SuperPoleFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleFinishSortingType = value;
                        break;
                    case RoundType.LASTCHANCEQUALIFIER:
                        if (_eventRaceClassSetting.LastChanceQualifierFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierFinishSortingType = value;
                        break;
                    case RoundType.MAIN:
                        if (_eventRaceClassSetting.MainFinishSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainFinishSortingType = value;
                        break;
                    default:
                        return;
                }

                // After a change, the save, notification, optional re-sort, estimated-position
                // reloads and broadcasts run in the same order as in the other sorting setters.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(FinishSortingType));

                // The re-sort runs only while the race is running. The reloads and broadcasts
                // below run in every case.
                if (IsRaceRunning)
                {
                    SortAndAssignAndRefreshRaceEntryLiveViewModels();
                }

                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries();
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        /// <summary>
        /// Whether the staggered start callout is announced. This value is not split by round type
        /// and has no selection override. It reads _eventRaceClassSetting directly, so that setting
        /// must be loaded before this is read or written.
        /// </summary>
        public bool IsStaggeredStartCalloutAnnounced
        {
            get
            {
                return _eventRaceClassSetting.IsStaggeredStartCalloutAnnounced;
            }
            // Saves and notifies only on a real change. Unlike the sorting setters, nothing is
            // re-sorted or broadcast.
            set
            {
                if (_eventRaceClassSetting.IsStaggeredStartCalloutAnnounced != value)
                {
                    _eventRaceClassSetting.IsStaggeredStartCalloutAnnounced = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsStaggeredStartCalloutAnnounced));
                }
            }
        }

        /// <summary>
        /// Delay in seconds before the start for the staggered start callout. It is kept as a
        /// decimal on the shared setting and is not checked against any range here.
        /// </summary>
        public decimal StaggeredStartCalloutDelayBeforeStartSeconds
        {
            get
            {
                return _eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds != value)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(StaggeredStartCalloutDelayBeforeStartSeconds));
                }
            }
        }

        /// <summary>
        /// Audio type for the staggered start callout. It is read straight from the shared setting,
        /// with no override from the selected race.
        /// </summary>
        public StaggeredStartCalloutAudioType StaggeredStartCalloutAudioType
        {
            get
            {
                return _eventRaceClassSetting.StaggeredStartCalloutAudioType;
            }
            set
            {
                if (value != _eventRaceClassSetting.StaggeredStartCalloutAudioType)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutAudioType = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(StaggeredStartCalloutAudioType));
                }
            }
        }

        /// <summary>
        /// Delay in seconds between drivers in the staggered start callout. It is saved on every
        /// real change and not checked against any range here.
        /// </summary>
        public decimal StaggeredStartCalloutDelayBetweenDriversSeconds
        {
            get
            {
                return _eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds != value)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(StaggeredStartCalloutDelayBetweenDriversSeconds));
                }
            }
        }

        /// <summary>
        /// Audio type for the first passing in a staggered start. It is saved and notified on
        /// change only, with no effect on a race that is running.
        /// </summary>
        public StaggeredFirstPassingAudioType StaggeredFirstPassingAudioType
        {
            get
            {
                return _eventRaceClassSetting.StaggeredFirstPassingAudioType;
            }
            set
            {
                if (_eventRaceClassSetting.StaggeredFirstPassingAudioType != value)
                {
                    _eventRaceClassSetting.StaggeredFirstPassingAudioType = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(StaggeredFirstPassingAudioType));
                }
            }
        }

        /// <summary>
        /// How splits are enforced. It takes a selection override first and otherwise the single
        /// stored value, with no split by round type and no null guard on the setting.
        /// </summary>
        public SplitEnforcementType SplitEnforcementType
        {
            get
            {
                // As with the other settings, a non-null override from the selected race hides the
                // value stored on the setting.
                if (_currentRaceSelectionRaceViewModel?.SplitEnforcementType != null)
                {
                    return _currentRaceSelectionRaceViewModel.SplitEnforcementType.Value;
                }

                // Reads _eventRaceClassSetting directly, so that setting must be loaded before
                // this getter runs.
                return _eventRaceClassSetting.SplitEnforcementType;
            }
            // Writes only to the shared setting, then saves and notifies. A change made during a
            // running race also asks for a full recalculation.
            set
            {
                if (_eventRaceClassSetting.SplitEnforcementType != value)
                {
                    _eventRaceClassSetting.SplitEnforcementType = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(SplitEnforcementType));

                    // Changing split enforcement during a race affects results already counted. So
                    // instead of an immediate re-sort, the change is logged to WorkerLog.txt and a
                    // recalculation is requested.
                    if (IsRaceRunning)
                    {
                        Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: SplitEnforcementType"}{Environment.NewLine}", "WorkerLog.txt");
                        // Only sets a flag. The recalculation itself is done later, by whatever
                        // code reads _isRecalculateRaceTriggered. A change made while no race is
                        // running sets no flag.
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Whether sectors are counted only after the holeshot. It takes a selection override
        /// first, otherwise the shared stored value.
        /// </summary>
        public bool IsOnlyCountSectorsAfterHoleshot
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsOnlyCountSectorsAfterHoleshot != null)
                {
                    return _currentRaceSelectionRaceViewModel.IsOnlyCountSectorsAfterHoleshot.Value;
                }

                // Reads the single stored value and does not look at the round type.
                return _eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot;
            }
            set
            {
                if (_eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot != value)
                {
                    _eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsOnlyCountSectorsAfterHoleshot));

                    // Changing which sectors count alters the lap data of a running race, so the
                    // change is logged and the race is flagged for recalculation rather than
                    // re-sorted here.
                    if (IsRaceRunning)
                    {
                        Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsOnlyCountSectorsAfterHoleshot"}{Environment.NewLine}", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Split settings shown for the race. They come from the selected race only once that race
        /// is complete; otherwise they come from this view model's own collection.
        /// </summary>
        public ObservableCollection< RaceSplitSettingLiveViewModel > RaceSplitSettingLiveViewModels { 
            get
            {
                // Needs IsComplete to be exactly true. A selection that is still loading, or whose
                // IsComplete is false or null, falls through to the local collection.
                if(_currentRaceSelectionRaceViewModel?.IsComplete == true)
                {
                    return _currentRaceSelectionRaceViewModel.RaceSplitSettingLiveViewModels;
                }

                return _raceSplitSettingLiveViewModels;
            }
            // The setter always replaces the local collection, even when a completed selection is
            // being shown. In that case the getter keeps returning the selection's collection.
            set
            {
                // A reference comparison: assigning the same collection instance again raises no
                // notification, even if its contents have changed.
                if (_raceSplitSettingLiveViewModels != value)
                {
                    _raceSplitSettingLiveViewModels = value;

                    NotifyPropertyChanged(nameof(RaceSplitSettingLiveViewModels));
                }
            }
        }

        /// <summary>
        /// Whether a joker lane pass counts immediately. It takes a selection override first,
        /// otherwise the stored value.
        /// </summary>
        public bool IsJokerLaneCountedImmediately
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsJokerLaneCountedImmediately != null)
                {
                    return _currentRaceSelectionRaceViewModel.IsJokerLaneCountedImmediately.Value;
                }

                // Reads the single stored value, with no choice by round type and no null guard on
                // the setting.
                return _eventRaceClassSetting.IsJokerLaneCountedImmediately;
            }
            set
            {
                if (_eventRaceClassSetting.IsJokerLaneCountedImmediately != value)
                {
                    _eventRaceClassSetting.IsJokerLaneCountedImmediately = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(IsJokerLaneCountedImmediately));

                    // Changing when joker passes count affects results already counted, so a
                    // running race is logged and flagged for recalculation. Outside a race, only
                    // the save and notification happen.
                    if (IsRaceRunning)
                    {
                        Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsJokerLaneCountedImmediately"}{Environment.NewLine}", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Maximum number of joker lane counts allowed per lap, stored as a long. It is read from a
        /// selection override first, otherwise from the shared setting.
        /// </summary>
        public long JokerLaneMaximumCountsPerLap
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.JokerLaneMaximumCountsPerLap != null)
                {
                    return _currentRaceSelectionRaceViewModel.JokerLaneMaximumCountsPerLap.Value;
                }

                return _eventRaceClassSetting.JokerLaneMaximumCountsPerLap;
            }
            set
            {
                // Has no range check: zero or a negative value is stored and saved as given.
                if (_eventRaceClassSetting.JokerLaneMaximumCountsPerLap != value)
                {
                    _eventRaceClassSetting.JokerLaneMaximumCountsPerLap = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged(nameof(JokerLaneMaximumCountsPerLap));

                    // As with the other counting settings, a change during a running race is
                    // logged to WorkerLog.txt and the race is marked for recalculation, instead of
                    // being re-sorted at once.
                    if (IsRaceRunning)
                    {
                        Logging.Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: JokerLaneMaximumCountsPerLap"}{Environment.NewLine}", "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
    }
}
