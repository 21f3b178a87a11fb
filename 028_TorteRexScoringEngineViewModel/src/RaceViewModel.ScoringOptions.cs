/*
 * Exposes the race's scoring and start options as bindable properties. Each getter resolves its
 * value in layers: first the nullable override on the current race selection, then the class-level
 * setting, with start, transponder and length options also picked per round type. Every setter
 * ignores a value equal to the stored one. On a real change it writes only to the class setting
 * (or, for main-round length, to the main setting), persists through the data manager and raises a
 * property-changed notification. Depending on the option, it then re-evaluates entries, broadcasts
 * race data, or raises the recalculation flag when the race is running.
 */
using System;
using System.Linq;
using TorteRex.TimingEngine.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.ComponentModel;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Collections.Concurrent;
using TorteRex.TimingEngine;
using System.Threading;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.Logging;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel:ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {

        #region Public Properties

        /// <summary>
        /// Resolves from the race-selection override first and then the class setting. Changing it
        /// while the race runs requests a recalculation rather than recalculating here.
        /// </summary>
        public bool IsStaggeredStartFirstLapAllowedInStatistics
        {
            get
            {
                // The override is nullable, so a missing selection and a selection without a value
                // both fall through to the class setting. Example: an override of false with a
                // class setting of true returns false.
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsStaggeredStartFirstLapAllowedInStatistics.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsStaggeredStartFirstLapAllowedInStatistics.Value;
                }
                return _eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            }
            set
            {
                // The equality check means a binding that writes back the current value does not
                // persist, notify or flag anything.
                if (_eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics != value)
                {
                    // Only the class-level value is written. While the race-selection override has
                    // a value, the getter keeps returning that override after this assignment.
                    _eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics = value;

                    // The whole setting object is handed to the data manager, not just this one
                    // field.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");

                    // When no race is running, nothing is flagged; the new value simply takes
                    // effect the next time the getter is read.
                    if (IsRaceRunning == true)
                    {
                        // Writes a line stamped with the local time to the millisecond into
                        // WorkerLog.txt, naming the option that caused the recalculation.
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsStaggeredStartFirstLapAllowedInStatistics"}" + Environment.NewLine, "WorkerLog.txt");
                        // Only a flag is set here; the recalculation itself is left to the code
                        // that reads _isRecalculateRaceTriggered.
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same override-then-class-setting resolution and running-race recalculation rule
        /// as the staggered-start option, applied to the heads-up first lap.
        /// </summary>
        public bool IsHeadsUpFirstLapAllowedInStatistics
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsHeadsUpFirstLapAllowedInStatistics.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsHeadsUpFirstLapAllowedInStatistics.Value;
                }
                return _eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
            }
            set
            {
                // Like the other flags, the setter compares against the class-level value, not the
                // resolved value, so an active override does not affect whether the write happens.
                if (_eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics != value)
                {
                    _eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");

                    if (IsRaceRunning == true)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsHeadsUpFirstLapAllowedInStatistics"}" + Environment.NewLine, "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same layering and recalculation rule for caution laps: override first, then class
        /// setting, flagging a recalculation only during a running race.
        /// </summary>
        public bool IsCautionLapsAllowedInStatistics
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsCautionLapsAllowedInStatistics.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsCautionLapsAllowedInStatistics.Value;
                }
                return _eventRaceClassSetting.IsCautionLapsAllowedInStatistics;
            }
            set
            {
                if (_eventRaceClassSetting.IsCautionLapsAllowedInStatistics != value)
                {
                    _eventRaceClassSetting.IsCautionLapsAllowedInStatistics = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");

                    if (IsRaceRunning == true)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsCautionLapsAllowedInStatistics"}" + Environment.NewLine, "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// No race-selection override is consulted; the getter reads the class setting directly. A
        /// change re-evaluates every entry at once, whether or not the race is running, and does
        /// not raise the recalculation flag.
        /// </summary>
        public bool IsBrokenDetectionEnabled
        {
            get
            {
                return _eventRaceClassSetting.IsBrokenDetectionEnabled;
            }
            set
            {
                if (_eventRaceClassSetting.IsBrokenDetectionEnabled != value)
                {
                    _eventRaceClassSetting.IsBrokenDetectionEnabled = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsBrokenDetectionEnabled");

                    // ToArray copies the entries into a new array, so the loop does not enumerate
                    // the live collection and changes to it during the loop cannot break
                    // enumeration.
                    RaceEntryLiveViewModel[] raceEntries = _raceEntryLiveViewModels.ToArray();

                    foreach(RaceEntryLiveViewModel raceEntryModel in raceEntries)
                    {
                        // Each entry recomputes its own broken state against the updated class
                        // setting.
                        raceEntryModel.DetermineIfBroken();
                    }
                }
            }
        }

        /// <summary>
        /// The multiplier is read straight from the class setting with no override. No range check
        /// is made, so zero or negative values are stored and applied exactly as given.
        /// </summary>
        public decimal BrokenAfterMultiplier
        {
            get
            {
                return _eventRaceClassSetting.BrokenAfterMultiplier;
            }
            set
            {
                if(_eventRaceClassSetting.BrokenAfterMultiplier != value)
                {
                    _eventRaceClassSetting.BrokenAfterMultiplier = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("BrokenAfterMultiplier");

                    // Iterates a snapshot for the same reason as the broken-detection toggle, and
                    // every entry re-evaluates against the new multiplier.
                    RaceEntryLiveViewModel[] raceEntries = _raceEntryLiveViewModels.ToArray();

                    foreach (RaceEntryLiveViewModel raceEntryModel in raceEntries)
                    {
                        raceEntryModel.DetermineIfBroken();
                    }
                }
            }
        }

        /// <summary>
        /// Override first, then class setting. A change during a running race raises the
        /// recalculation flag so completion can be reassessed.
        /// </summary>
        public bool IsAutoCompleteEnabled
        {
            get
            {
                if(_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsAutoCompleteEnabled.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsAutoCompleteEnabled.Value;
                }
                return _eventRaceClassSetting.IsAutoCompleteEnabled;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoCompleteEnabled != value)
                {
                    _eventRaceClassSetting.IsAutoCompleteEnabled = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsAutoCompleteEnabled");

                    if (IsRaceRunning == true)
                    {
                        Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsAutoCompleteEnabled"}" + Environment.NewLine, "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the statistics and auto-complete flags, this option and IsAutoIsDidNotFinish only
        /// persist and notify; no recalculation is requested even while a race is running.
        /// </summary>
        public bool IsAutoIsDidNotStart
        {
            get
            {
                if(_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsAutoIsDidNotStart.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsAutoIsDidNotStart.Value;
                }
                return _eventRaceClassSetting.IsAutoIsDidNotStart;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoIsDidNotStart != value)
                {
                    _eventRaceClassSetting.IsAutoIsDidNotStart = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsAutoIsDidNotStart");
                }
            }
        }

        /// <summary>
        /// Resolved from the override, then the class setting; a real change is persisted and
        /// announced with no further follow-up work.
        /// </summary>
        public bool IsAutoIsDidNotFinish
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsAutoIsDidNotFinish.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsAutoIsDidNotFinish.Value;
                }
                return _eventRaceClassSetting.IsAutoIsDidNotFinish;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoIsDidNotFinish != value)
                {
                    _eventRaceClassSetting.IsAutoIsDidNotFinish = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    NotifyPropertyChanged("IsAutoIsDidNotFinish");
                }
            }
        }

        /// <summary>
        /// Start type is stored separately for each round type in the class setting. The getter's
        /// order is: override; FirstToLast when there is no round or no class setting; the field
        /// matching the round type; and FirstToLast for any other round type.
        /// </summary>
        public StartType StartType
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.StartType.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.StartType.Value;
                }
                // Falling back to FirstToLast here keeps the getter from dereferencing a null
                // round before a round is loaded.
                if (_currentRound == null)
                {
                    return StartType.FirstToLast;
                }
                if (_eventRaceClassSetting == null)
                {
                    return StartType.FirstToLast;
                }
                // Example: with no override and a Seeding round, the result is SeedingStartType; a
                // Main round returns MainStartType.
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeStartType;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingStartType;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingStartType;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleStartType;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierStartType;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.MainStartType;
                }
                // Reached only for round types outside the six handled above.
                return StartType.FirstToLast;
            }
            set
            {
                // A round and a class setting must both exist. Without either, the assignment is
                // dropped silently, with no persistence or notification.
                if(_currentRound == null)
                {
                    return;
                }

                if(_eventRaceClassSetting == null)
                {
                    return;
                }

                // The switch writes only the current round type's field. Each case returns before
                // persisting when the value is unchanged. Example: in a Main round where
                // MainStartType already equals the value, nothing is saved, notified or broadcast.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        {
                            if(_eventRaceClassSetting.PracticeStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.PracticeStartType = value;
                            break;
                        }
                    case RoundType.Seeding:
                        {
                            if (_eventRaceClassSetting.SeedingStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SeedingStartType = value;
                            break;
                        }
                    case RoundType.Qualifying:
                        {
                            if (_eventRaceClassSetting.QualifyingStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.QualifyingStartType = value;
                            break;
                        }
                    case RoundType.SuperPole:
                        {
                            if (_eventRaceClassSetting.SuperPoleStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SuperPoleStartType = value;
                            break;
                        }
                    case RoundType.LastChanceQualifier:
                        {
                            if (_eventRaceClassSetting.LastChanceQualifierStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.LastChanceQualifierStartType = value;
                            break;
                        }
                    case RoundType.Main:
                        {
                            if (_eventRaceClassSetting.MainStartType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.MainStartType = value;
                            break;
                        }
                    // Round types not listed are ignored entirely, so no persistence or broadcast
                    // happens for them.
                    default:
                        {
                            return;
                        }
                }

                // Only reached through a case's break, which means a field actually changed.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged("StartType");

                // Iterates a snapshot of the entries so each can refresh its staggered-start queue
                // checkbox visibility for the new start type.
                RaceEntryLiveViewModel[] raceEntries = _raceEntryLiveViewModels.ToArray();

                foreach (RaceEntryLiveViewModel raceEntryModel in raceEntries)
                {
                    raceEntryModel.RefreshIsQueueStaggeredStartCheckboxVisible();
                }

                // Race data is broadcast on every real change, running or not.
                BroadcastAllRaceData();

                // During a running race, besides raising the recalculation flag, this pushes the
                // live race state, entries, estimated positions and GPS drivers to the device
                // center.
                if (IsRaceRunning == true)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: StartType"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                    DeviceCenterBroadcastLiveRaceState();
                    DeviceCenterBroadcastLiveRaceEntries(true, null, false);
                    DeviceCenterBroadcastLiveEstimatedPosition(true);
                    DeviceCenterBroadcastLiveGPSDrivers();
                }
            }
        }

        /// <summary>
        /// Forced start is stored per round type with the same layering as StartType, but the
        /// fallback is false. The setter persists, notifies and flags a recalculation during a
        /// running race; it performs no broadcasts and no entry refresh.
        /// </summary>
        public bool IsForcedStart
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsForcedStart.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsForcedStart.Value;
                }
                if (_currentRound == null)
                {
                    return false;
                }
                if (_eventRaceClassSetting == null)
                {
                    return false;
                }
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.IsPracticeForcedStart;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.IsSeedingForcedStart;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.IsQualifyingForcedStart;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.IsSuperPoleForcedStart;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.IsLastChanceQualifierForcedStart;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.IsMainForcedStart;
                }
                return false;
            }
            set
            {
                // As with StartType, a missing round or class setting drops the assignment without
                // notification.
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                // Example: in a Qualifying round, only IsQualifyingForcedStart changes; the
                // forced-start flags for other rounds keep their stored values.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        {
                            if (_eventRaceClassSetting.IsPracticeForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsPracticeForcedStart = value;
                            break;
                        }
                    case RoundType.Seeding:
                        {
                            if (_eventRaceClassSetting.IsSeedingForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsSeedingForcedStart = value;
                            break;
                        }
                    case RoundType.Qualifying:
                        {
                            if (_eventRaceClassSetting.IsQualifyingForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsQualifyingForcedStart = value;
                            break;
                        }
                    case RoundType.SuperPole:
                        {
                            if (_eventRaceClassSetting.IsSuperPoleForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsSuperPoleForcedStart = value;
                            break;
                        }
                    case RoundType.LastChanceQualifier:
                        {
                            if (_eventRaceClassSetting.IsLastChanceQualifierForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsLastChanceQualifierForcedStart = value;
                            break;
                        }
                    case RoundType.Main:
                        {
                            if (_eventRaceClassSetting.IsMainForcedStart == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsMainForcedStart = value;
                            break;
                        }
                    // Round types outside the six listed leave every field untouched and skip
                    // persistence.
                    default:
                        {
                            return;
                        }
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged("IsForcedStart");

                if (IsRaceRunning == true)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsForcedStart"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }

        /// <summary>
        /// Resolved per round type in the same order as StartType, falling back to false. A change
        /// is only persisted and announced; it triggers no recalculation and no broadcast, even
        /// during a running race.
        /// </summary>
        public bool IsMultipleTranspondersAllowed
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsMultipleTranspondersAllowed.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.IsMultipleTranspondersAllowed.Value;
                }
                if (_currentRound == null)
                {
                    return false;
                }
                if (_eventRaceClassSetting == null)
                {
                    return false;
                }
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.IsMainMultipleTranspondersAllowed;
                }
                return false;
            }
            set
            {
                // Requires a round and a class setting; otherwise the assignment is silently
                // ignored.
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                // Only the current round type's field is written, and an equal value returns
                // before persisting.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        {
                            if (_eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed = value;
                            break;
                        }
                    case RoundType.Seeding:
                        {
                            if (_eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed = value;
                            break;
                        }
                    case RoundType.Qualifying:
                        {
                            if (_eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed = value;
                            break;
                        }
                    case RoundType.SuperPole:
                        {
                            if (_eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed = value;
                            break;
                        }
                    case RoundType.LastChanceQualifier:
                        {
                            if (_eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed = value;
                            break;
                        }
                    case RoundType.Main:
                        {
                            if (_eventRaceClassSetting.IsMainMultipleTranspondersAllowed == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.IsMainMultipleTranspondersAllowed = value;
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged("IsMultipleTranspondersAllowed");
            }
        }

        /// <summary>
        /// Per-round length type with the same layering, falling back to Time when there is no
        /// round, no class setting or an unlisted round type.
        /// </summary>
        public LengthType LengthType
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.LengthType.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.LengthType.Value;
                }
                if (_currentRound == null)
                {
                    return LengthType.Time;
                }
                if (_eventRaceClassSetting == null)
                {
                    return LengthType.Time;
                }
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeLengthType;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingLengthType;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingLengthType;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleLengthType;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierLengthType;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.MainLengthType;
                }
                return LengthType.Time;
            }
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

                // Writes the current round type's field; an unchanged value returns early, so the
                // lap recalculation and broadcasts below run only on a real change.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        {
                            if (_eventRaceClassSetting.PracticeLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.PracticeLengthType = value;
                            break;
                        }
                    case RoundType.Seeding:
                        {
                            if (_eventRaceClassSetting.SeedingLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SeedingLengthType = value;
                            break;
                        }
                    case RoundType.Qualifying:
                        {
                            if (_eventRaceClassSetting.QualifyingLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.QualifyingLengthType = value;
                            break;
                        }
                    case RoundType.SuperPole:
                        {
                            if (_eventRaceClassSetting.SuperPoleLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SuperPoleLengthType = value;
                            break;
                        }
                    case RoundType.LastChanceQualifier:
                        {
                            if (_eventRaceClassSetting.LastChanceQualifierLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.LastChanceQualifierLengthType = value;
                            break;
                        }
                    case RoundType.Main:
                        {
                            if (_eventRaceClassSetting.MainLengthType == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.MainLengthType = value;
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged("LengthType");

                // Switching to Laps while stopped recomputes _lapsLeft and announces LapsLeft, so
                // the lap count shown before the start matches the new mode. Switching to Time, or
                // switching while running, skips this step.
                if (value == LengthType.Laps && !IsRaceRunning)
                {
                    _lapsLeft = CalculateLapsLeft();
                    NotifyPropertyChanged("LapsLeft");
                }

                // These four broadcasts run on every real change, whether or not the race is
                // running.
                DeviceCenterBroadcastLiveRaceState();
                BroadcastAllRaceData();
                BroadcastClockData();
                DeviceCenterBroadcastLiveRaceTimeSync();

                // A running race additionally gets the recalculation flag after the broadcasts
                // above have already gone out.
                if (IsRaceRunning == true)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: LengthType"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }

        /// <summary>
        /// Race length in seconds, stored per round type. Main rounds read the loaded main setting
        /// when present and otherwise the class-level default. With no round, no class setting or
        /// an unlisted round type the result is 0. Example: a Main round whose main setting holds
        /// 600 returns 600.
        /// </summary>
        public long LengthSeconds
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.LengthSeconds.HasValue)
                {
                    return _currentRaceSelectionRaceViewModel.LengthSeconds.Value;
                }
                if (_currentRound == null)
                {
                    return 0;
                }
                if (_eventRaceClassSetting == null)
                {
                    return 0;
                }
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeLengthSeconds;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingLengthSeconds;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingLengthSeconds;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleLengthSeconds;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    // When no main setting is loaded, Main rounds use MainDefaultMainLengthSeconds
                    // from the class setting.
                    if(_eventRaceClassMainSetting != null)
                    {
                        return _eventRaceClassMainSetting.MainLengthSeconds;
                    }
                    return _eventRaceClassSetting.MainDefaultMainLengthSeconds;
                }
                return 0;
            }
            set
            {
                // A missing round or class setting drops the assignment without persisting,
                // recalculating or broadcasting.
                if (_currentRound == null)
                {
                    return;
                }

                if (_eventRaceClassSetting == null)
                {
                    return;
                }

                // The non-Main cases write the class-level field for their round type and return
                // early when the value is unchanged.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        {
                            if (_eventRaceClassSetting.PracticeLengthSeconds == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.PracticeLengthSeconds = value;
                            break;
                        }
                    case RoundType.Seeding:
                        {
                            if (_eventRaceClassSetting.SeedingLengthSeconds == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SeedingLengthSeconds = value;
                            break;
                        }
                    case RoundType.Qualifying:
                        {
                            if (_eventRaceClassSetting.QualifyingLengthSeconds == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.QualifyingLengthSeconds = value;
                            break;
                        }
                    case RoundType.SuperPole:
                        {
                            if (_eventRaceClassSetting.SuperPoleLengthSeconds == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.SuperPoleLengthSeconds = value;
                            break;
                        }
                    case RoundType.LastChanceQualifier:
                        {
                            if (_eventRaceClassSetting.LastChanceQualifierLengthSeconds == value)
                            {
                                return;
                            }
                            _eventRaceClassSetting.LastChanceQualifierLengthSeconds = value;
                            break;
                        }
                    case RoundType.Main:
                        {
                            // The main setting is loaded before the comparison, so the check and
                            // the write use whatever LoadEventRaceClassMainSetting leaves in
                            // _eventRaceClassMainSetting. If that is null, the class-level default
                            // main length is changed instead.
                            LoadEventRaceClassMainSetting();
                            if (_eventRaceClassMainSetting != null)
                            {
                                if(_eventRaceClassMainSetting.MainLengthSeconds == value)
                                {
                                    return;
                                }
                                _eventRaceClassMainSetting.MainLengthSeconds = value;
                            }
                            else
                            {
                                if (_eventRaceClassSetting.MainDefaultMainLengthSeconds == value)
                                {
                                    return;
                                }
                                _eventRaceClassSetting.MainDefaultMainLengthSeconds = value;
                            }
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }

                // The class setting is always saved at this point. The main setting is saved
                // whenever one is held, including for non-Main rounds where it was loaded earlier.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                if (_eventRaceClassMainSetting != null)
                {
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }

                NotifyPropertyChanged("LengthSeconds");

                // Reads the selected event's LID directly, so ScoringEngineGlobal.SelectedEvent
                // must be non-null whenever a real length change reaches this line.
                CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                // The remaining time is recomputed from the new length, and _lastRaceTimeRemaining
                // is set to the same figure so both hold the new value before TimeElapsed and
                // TimeLeft are announced.
                _raceTimeRemaining = CalculateRaceTimeRemaining();
                _lastRaceTimeRemaining = _raceTimeRemaining;
                NotifyPropertyChanged("TimeElapsed");
                NotifyPropertyChanged("TimeLeft");

                // As with LengthType, race state, race data, clock and time sync are broadcast on
                // every real change, whether or not the race is running.
                DeviceCenterBroadcastLiveRaceState();
                BroadcastAllRaceData();
                BroadcastClockData();
                DeviceCenterBroadcastLiveRaceTimeSync();

                // Only a running race raises the recalculation flag; before the start, the
                // recomputed remaining time above is all that changes.
                if (IsRaceRunning == true)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: LengthSeconds"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }
        #endregion
    }
}
