/*
 * Exposes the lap-length, lap-limit, after-time-expiry, final-lap and sorting settings of the
 * current race. The value for each depends on the type of the current round. Every getter first
 * takes a non-null value from _currentRaceSelectionRaceViewModel. Failing that, it reads the
 * per-round-type field of _eventRaceClassSetting, or a fixed default when the round or setting is
 * missing. Every setter ignores that selection value and writes straight into the per-round field,
 * stopping early when nothing would change. It then persists through
 * ScoringEngineGlobal.DataManager and raises the property change. A running race is then flagged
 * for recalculation, or broadcasts and re-sorting are triggered, depending on the property.
 */
using CsvHelper;
using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
using TorteRex.DeviceCenter.Service.Client;
using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region LengthLaps

        /// <summary>
        /// Number of laps for the current race. The stored value comes from a round-type-specific
        /// field, and Main rounds can take it from a per-main setting instead. Returns 0 when no
        /// value can be resolved.
        /// </summary>
        public long LengthLaps
        {
            get
            {
                // A race selection value wins over any stored class setting. The ?. chain makes a
                // null selection view model fall through, the same as a null LengthLaps on it. For
                // example, a selection LengthLaps of 10 returns 10 even if the Qualifying setting
                // holds 8.
                if (_currentRaceSelectionRaceViewModel?.LengthLaps is not null)
                {
                    return _currentRaceSelectionRaceViewModel.LengthLaps.Value;
                }

                // Without a current round there is no round type to pick a field by, so 0 is
                // returned instead of reading the setting.
                if (_currentRound is null)
                {
                    return 0;
                }

                if (_eventRaceClassSetting is null)
                {
                    return 0;
                }

                // The round type picks which of the parallel per-round fields on the class setting
                // is read. The other properties here follow the same Practice, Seeding,
                // Qualifying, SuperPole, LastChanceQualifier, Main order.
                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeLengthLaps;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingLengthLaps;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingLengthLaps;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleLengthLaps;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierLengthLaps;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    // Main is the only round type with a second source. A loaded main-specific
                    // setting overrides the class-wide default. With MainLengthLaps 20 and
                    // MainDefaultMainLengthLaps 15, the result is 20 when
                    // _eventRaceClassMainSetting is set and 15 when it is null. The getter does
                    // not reload that field; it uses whatever is currently held.
                    if (_eventRaceClassMainSetting is not null)
                    {
                        return _eventRaceClassMainSetting.MainLengthLaps;
                    }
                    else
                    {
                        return _eventRaceClassSetting.MainDefaultMainLengthLaps;
                    }
                }

                // Reached only for a round type outside the six handled above.
                return 0;
            }

            // The setter never writes to _currentRaceSelectionRaceViewModel. While that view model
            // carries a non-null LengthLaps, the getter keeps returning it, even after a
            // successful write here.
            set
            {
                // With no round or class setting the write is dropped silently. Nothing is
                // persisted, notified or broadcast.
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                // Each case compares before assigning. An unchanged value returns at once, so no
                // persistence, notification, cloud queueing or broadcast happens for a no-op
                // write.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        // For example, setting 12 when PracticeLengthLaps is already 12 returns
                        // here. Setting 14 stores 14 and falls through to the persistence and
                        // broadcast steps below.
                        if (_eventRaceClassSetting.PracticeLengthLaps == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeLengthLaps = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.SeedingLengthLaps == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingLengthLaps = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.QualifyingLengthLaps == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingLengthLaps = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.SuperPoleLengthLaps == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleLengthLaps = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.LastChanceQualifierLengthLaps == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierLengthLaps = value;
                        break;
                    // Unlike the getter, the Main case refreshes the main-specific setting before
                    // deciding where to write. The value therefore lands in whichever record
                    // LoadEventRaceClassMainSetting leaves in _eventRaceClassMainSetting at that
                    // moment.
                    case RoundType.Main:
                        LoadEventRaceClassMainSetting();
                        if (_eventRaceClassMainSetting is not null)
                        {
                            if (_eventRaceClassMainSetting.MainLengthLaps == value)
                            {
                                return;
                            }

                            _eventRaceClassMainSetting.MainLengthLaps = value;
                        }
                        else
                        {
                            // With no main-specific setting loaded, the class-wide default for
                            // mains is updated instead. That default also applies to any main that
                            // has no setting of its own.
                            if (_eventRaceClassSetting.MainDefaultMainLengthLaps == value)
                            {
                                return;
                            }

                            _eventRaceClassSetting.MainDefaultMainLengthLaps = value;
                        }

                        break;
                    // Unknown round types leave every stored value untouched and skip all side
                    // effects.
                    default:
                        return;
                }

                // The class setting is saved whichever field changed, including the case where
                // only the main-specific setting was written.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                // The main-specific setting is saved only when one is loaded. After a Main write
                // this reflects the reload done in that case.
                if (_eventRaceClassMainSetting is not null)
                {
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassMainSetting(_eventRaceClassMainSetting);
                }

                // Bindings are told about the new length only after both records have been handed
                // to DataManager.
                NotifyPropertyChanged(nameof(LengthLaps));

                // The changed race length is queued for the cloud under the selected event's LID.
                // This runs whether or not a race is in progress.
                CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                // Before or after a race, LapsLeft is recomputed at once from the new length, with
                // the private field set before the change notification. During a race it is left
                // alone and the recalculation flag below is set instead.
                if (!IsRaceRunning)
                {
                    _lapsLeft = CalculateLapsLeft();
                    NotifyPropertyChanged(nameof(LapsLeft));
                }

                // The live race state, the full race data, the clock data and the time sync are
                // all re-sent, so connected displays pick up the new length without waiting for
                // another event.
                DeviceCenterBroadcastLiveRaceState();
                BroadcastAllRaceData();
                BroadcastClockData();
                DeviceCenterBroadcastLiveRaceTimeSync();

                // During a running race the change is not applied to results inline. It is logged
                // with a millisecond timestamp to WorkerLog.txt, and _isRecalculateRaceTriggered
                // is raised. The flag is only set to true here; this setter never clears it.
                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: LengthLaps"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }

        #endregion LengthLaps

        #region IsLapLimit

        /// <summary>
        /// Whether a lap limit applies to the current race. It is resolved like LengthLaps: a
        /// selection value first, then the current round type's field. It is false when the round
        /// or the class setting is missing or the round type is not one of the six handled.
        /// </summary>
        public bool IsLapLimit
        {
            get
            {
                // A non-null IsLapLimit on the race selection view model takes precedence over the
                // stored per-round flag.
                if (_currentRaceSelectionRaceViewModel?.IsLapLimit is not null)
                {
                    return _currentRaceSelectionRaceViewModel.IsLapLimit.Value;
                }

                if (_currentRound is null)
                {
                    return false;
                }

                if (_eventRaceClassSetting is null)
                {
                    return false;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.IsPracticeLapLimit;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.IsSeedingLapLimit;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.IsQualifyingLapLimit;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.IsSuperPoleLapLimit;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.IsLastChanceQualifierLapLimit;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    // Main rounds read the class-wide IsMainLapLimit. Unlike LengthLaps, no
                    // main-specific setting is consulted here.
                    return _eventRaceClassSetting.IsMainLapLimit;
                }

                return false;
            }

            // Same guard-compare-assign pattern as LengthLaps, but only the class setting is
            // touched. There is no cloud queueing, LapsLeft update or broadcast.
            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.IsPracticeLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsPracticeLapLimit = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.IsSeedingLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSeedingLapLimit = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.IsQualifyingLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsQualifyingLapLimit = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.IsSuperPoleLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSuperPoleLapLimit = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.IsLastChanceQualifierLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsLastChanceQualifierLapLimit = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.IsMainLapLimit == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsMainLapLimit = value;
                        break;
                    default:
                        return;
                }

                // Saving happens only after a real change; every unchanged or unhandled case has
                // already returned.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(IsLapLimit));

                // While a race runs, the toggle only logs and flags a recalculation. The new flag
                // takes effect when the recalculation runs, not at this point.
                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsLapLimit"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }

        #endregion IsLapLimit

        #region LapLimitCount

        /// <summary>
        /// Lap limit count for the current race. It takes a selection value first, then the
        /// per-round field, and falls back to 5 when nothing can be resolved.
        /// </summary>
        public long LapLimitCount
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.LapLimitCount is not null)
                {
                    return _currentRaceSelectionRaceViewModel.LapLimitCount.Value;
                }

                if (_currentRound is null)
                {
                    // The fallback of 5 is returned for a missing round, a missing class setting
                    // and an unhandled round type alike. A caller cannot tell it apart from a
                    // stored 5.
                    return 5;
                }

                if (_eventRaceClassSetting is null)
                {
                    return 5;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeLapLimitCount;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingLapLimitCount;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingLapLimitCount;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleLapLimitCount;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierLapLimitCount;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.MainLapLimitCount;
                }

                // For example, a round whose type is none of the six listed gets 5 here, even if
                // every stored count is 3.
                return 5;
            }

            // Writes go to the per-round count on the class setting. A selection override, if
            // present, still masks the result in the getter.
            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.PracticeLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeLapLimitCount = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.SeedingLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingLapLimitCount = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.QualifyingLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingLapLimitCount = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.SuperPoleLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleLapLimitCount = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.LastChanceQualifierLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierLapLimitCount = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.MainLapLimitCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainLapLimitCount = value;
                        break;
                    default:
                        return;
                }

                // Saved through DataManager before listeners are notified, so a handler that reads
                // the property back sees the value already in the class setting.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(LapLimitCount));

                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: LapLimitCount"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }
            }
        }

        #endregion LapLimitCount

        #region IsAllowLapsAfterTimeExpires

        /// <summary>
        /// Whether laps are still counted after race time runs out, resolved per round type. Any
        /// non-null selection value wins, and false is the fallback.
        /// </summary>
        public bool IsAllowLapsAfterTimeExpires
        {
            get
            {
                // A non-null value on the race selection view model short-circuits all the
                // round-type lookups below.
                if (_currentRaceSelectionRaceViewModel?.IsAllowLapsAfterTimeExpires is not null)
                {
                    return _currentRaceSelectionRaceViewModel.IsAllowLapsAfterTimeExpires.Value;
                }

                if (_currentRound is null)
                {
                    return false;
                }

                if (_eventRaceClassSetting is null)
                {
                    return false;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires;
                }

                return false;
            }

            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires = value;
                        break;
                    default:
                        return;
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(IsAllowLapsAfterTimeExpires));

                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsAllowLapsAfterTimeExpires"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }

                // Unlike the lap-limit setters, this one re-sends all race data after every real
                // change, whether or not a race is running. The recalculation flag is set first
                // when a race is in progress.
                BroadcastAllRaceData();
            }
        }

        #endregion IsAllowLapsAfterTimeExpires

        #region AllowLapsAfterTimeExpiresCount

        /// <summary>
        /// Count paired with IsAllowLapsAfterTimeExpires, resolved per round type. It falls back to
        /// 2 when the round, the class setting or a matching round type is missing.
        /// </summary>
        public long AllowLapsAfterTimeExpiresCount
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.AllowLapsAfterTimeExpiresCount is not null)
                {
                    return _currentRaceSelectionRaceViewModel.AllowLapsAfterTimeExpiresCount.Value;
                }

                if (_currentRound is null)
                {
                    // The fallback of 2 is used for each unresolved case in this getter. A
                    // selection override is still checked before any of them.
                    return 2;
                }

                if (_eventRaceClassSetting is null)
                {
                    return 2;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount;
                }

                return 2;
            }

            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount = value;
                        break;
                    default:
                        return;
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(AllowLapsAfterTimeExpiresCount));

                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: AllowLapsAfterTimeExpiresCount"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }

                // All race data is broadcast after every real change, so displays see the new
                // allowance even when no race is running and no recalculation is flagged.
                BroadcastAllRaceData();
            }
        }

        #endregion AllowLapsAfterTimeExpiresCount

        #region IsFinalLapAfterLeaderFinishes

        /// <summary>
        /// Whether a final lap is given after the leader finishes, resolved per round type. Unlike
        /// the other boolean settings here, it defaults to true.
        /// </summary>
        public bool IsFinalLapAfterLeaderFinishes
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsFinalLapAfterLeaderFinishes is not null)
                {
                    return _currentRaceSelectionRaceViewModel.IsFinalLapAfterLeaderFinishes.Value;
                }

                if (_currentRound is null)
                {
                    // Missing round or class setting yields true. A race with no resolved setting
                    // therefore behaves as if the option were on.
                    return true;
                }

                if (_eventRaceClassSetting is null)
                {
                    return true;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes;
                }

                return true;
            }

            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes = value;
                        break;
                    default:
                        return;
                }

                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(IsFinalLapAfterLeaderFinishes));

                if (IsRaceRunning)
                {
                    Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: IsFinalLapAfterLeaderFinishes"}" + Environment.NewLine, "WorkerLog.txt");
                    _isRecalculateRaceTriggered = true;
                }

                // Broadcast unconditionally after a real change, after the recalculation flag is
                // set when a race is running.
                BroadcastAllRaceData();
            }
        }

        #endregion IsFinalLapAfterLeaderFinishes

        #region RaceClassSortingType

        /// <summary>
        /// Sorting rule for the current race's entries, resolved per round type. It falls back to
        /// RaceClassSortingType.Position.
        /// </summary>
        public RaceClassSortingType RaceClassSortingType
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.RaceClassSortingType is not null)
                {
                    return _currentRaceSelectionRaceViewModel.RaceClassSortingType.Value;
                }

                if (_currentRound is null)
                {
                    // Position is the fallback for a missing round, a missing class setting and an
                    // unhandled round type.
                    return RaceClassSortingType.Position;
                }

                if (_eventRaceClassSetting is null)
                {
                    return RaceClassSortingType.Position;
                }

                if (_currentRound.Type == RoundType.Practice)
                {
                    return _eventRaceClassSetting.PracticeRaceClassSortingType;
                }
                else if (_currentRound.Type == RoundType.Seeding)
                {
                    return _eventRaceClassSetting.SeedingRaceClassSortingType;
                }
                else if (_currentRound.Type == RoundType.Qualifying)
                {
                    return _eventRaceClassSetting.QualifyingRaceClassSortingType;
                }
                else if (_currentRound.Type == RoundType.SuperPole)
                {
                    return _eventRaceClassSetting.SuperPoleRaceClassSortingType;
                }
                else if (_currentRound.Type == RoundType.LastChanceQualifier)
                {
                    return _eventRaceClassSetting.LastChanceQualifierRaceClassSortingType;
                }
                else if (_currentRound.Type == RoundType.Main)
                {
                    return _eventRaceClassSetting.MainRaceClassSortingType;
                }

                return RaceClassSortingType.Position;
            }

            // A new sort order is applied immediately rather than through the recalculation flag.
            // The setter has no IsRaceRunning branch and never sets _isRecalculateRaceTriggered.
            set
            {
                if (_currentRound is null)
                {
                    return;
                }

                if (_eventRaceClassSetting is null)
                {
                    return;
                }

                // Same early-return rules as the other setters. An unchanged sorting type skips
                // the re-sort and all broadcasts below.
                switch (_currentRound.Type)
                {
                    case RoundType.Practice:
                        if (_eventRaceClassSetting.PracticeRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.PracticeRaceClassSortingType = value;
                        break;
                    case RoundType.Seeding:
                        if (_eventRaceClassSetting.SeedingRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SeedingRaceClassSortingType = value;
                        break;
                    case RoundType.Qualifying:
                        if (_eventRaceClassSetting.QualifyingRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.QualifyingRaceClassSortingType = value;
                        break;
                    case RoundType.SuperPole:
                        if (_eventRaceClassSetting.SuperPoleRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.SuperPoleRaceClassSortingType = value;
                        break;
                    case RoundType.LastChanceQualifier:
                        if (_eventRaceClassSetting.LastChanceQualifierRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.LastChanceQualifierRaceClassSortingType = value;
                        break;
                    case RoundType.Main:
                        if (_eventRaceClassSetting.MainRaceClassSortingType == value)
                        {
                            return;
                        }

                        _eventRaceClassSetting.MainRaceClassSortingType = value;
                        break;
                    default:
                        return;
                }

                // The new sorting type is stored before the re-sort below, which reads it back
                // through this property.
                ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                NotifyPropertyChanged(nameof(RaceClassSortingType));

                // The live entry view models are re-sorted and reassigned right away, with false
                // passed as the flag argument.
                SortAndAssignAndRefreshRaceEntryLiveViewModels(false);

                // Estimated position data for the event and for the series event is reloaded after
                // the re-sort, so both follow the new order.
                LoadEventEstimatedPositionData();
                LoadSeriesEventEstimatedPositionData();

                // The live state, the live entries, the estimated positions and the full race data
                // are sent last, after sorting and the position reload are done.
                DeviceCenterBroadcastLiveRaceState();
                DeviceCenterBroadcastLiveRaceEntries(true, null, false);
                DeviceCenterBroadcastLiveEstimatedPosition(true);
                BroadcastAllRaceData();
            }
        }

        #endregion RaceClassSortingType
    }
}
