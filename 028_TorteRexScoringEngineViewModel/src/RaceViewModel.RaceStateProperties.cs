/*
 * Exposes race-control state and race timing rules to the view as bindable properties, in three
 * kinds. Flags held in private fields compare the incoming value first and notify only on a real
 * change. Pass-throughs read shared ScoringEngineGlobal state, PlanTypeHelper or
 * TimingEngineManager on every get. Settings backed by _eventRaceClassSetting or _raceSetting
 * write through ScoringEngineGlobal.DataManager when they change. The timing-rule properties read
 * a per-race override from _currentRaceSelectionRaceViewModel before the class-wide setting, write
 * only the class-wide setting, and raise _isRecalculateRaceTriggered while a race is running.
 */
using Helpers = TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Helpers;

using TorteRex.Logging;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Visibility of the unknown-transponder list. Like every field-backed flag in this class,
        /// the setter compares before assigning, so setting the current value again raises no
        /// change notification and bound views do not refresh.
        /// </summary>
        public bool IsUnknownTranspondersVisible
        {
            get { return _isUnknownTranspondersVisible; }
            set
            {
                if (value != _isUnknownTranspondersVisible)
                {
                    _isUnknownTranspondersVisible = value;
                    NotifyPropertyChanged(nameof(IsUnknownTranspondersVisible));
                }
            }
        }

        /// <summary>
        /// Read from the process-wide ScoringEngineGlobal on every get rather than stored here. It
        /// has no setter, so a binding sees a new value only when something raises a notification
        /// for this name.
        /// </summary>
        public bool IsPracticeRunning
        {
            get { return ScoringEngineGlobal.IsPracticeRunning; }
        }

        /// <summary>
        /// Notification fires only when the whole collection instance is replaced. Items added to
        /// or removed from the existing collection reach the view through ObservableCollection's
        /// own collection-changed events instead.
        /// </summary>
        public ObservableCollection<UnknownDecoderPassingRecordViewModel> UnknownDecoderPassingRecordViewModels
        {
            get { return _unknownDecoderPassingRecordViewModels; }
            set
            {
                if (_unknownDecoderPassingRecordViewModels != value)
                {
                    _unknownDecoderPassingRecordViewModels = value;
                    NotifyPropertyChanged(nameof(UnknownDecoderPassingRecordViewModels));
                }
            }
        }

        /// <summary>
        /// Plain stored visibility flag for the race-control panel. No other property in this class
        /// reads it or changes with it.
        /// </summary>
        public bool IsRaceControlVisible
        {
            get { return _isRaceControlVisible; }
            set
            {
                if (value != _isRaceControlVisible)
                {
                    _isRaceControlVisible = value;
                    NotifyPropertyChanged(nameof(IsRaceControlVisible));
                }
            }
        }

        /// <summary>
        /// One of a group of button-enable flags (start, queued staggered starts, false start,
        /// finish, next race, false start next race). Each is an independent stored bool with no
        /// coupling between the setters, so any code that moves the race between states must set
        /// every flag it cares about itself.
        /// </summary>
        public bool IsStartEnabled
        {
            get { return _isStartEnabled; }
            set
            {
                if (value != _isStartEnabled)
                {
                    _isStartEnabled = value;
                    NotifyPropertyChanged(nameof(IsStartEnabled));
                }
            }
        }

        /// <summary>
        /// Stored per instance and separate from FlagType further down, which always returns the
        /// global ScoringEngineGlobal.FlagType and ignores this field.
        /// </summary>
        public FlagType StartRaceFlagType
        {
            get { return _startRaceFlagType; }
            set
            {
                if (_startRaceFlagType != value)
                {
                    _startRaceFlagType = value;
                    NotifyPropertyChanged(nameof(StartRaceFlagType));
                }
            }
        }

        /// <summary>
        /// Same compare-then-notify pattern. Staggered-start enabling is tracked apart from
        /// IsStartEnabled, so either button can be enabled without the other.
        /// </summary>
        public bool IsStartQueuedStaggeredStartsEnabled
        {
            get { return _isStartQueuedStaggeredStartsEnabled; }
            set
            {
                if (value != _isStartQueuedStaggeredStartsEnabled)
                {
                    _isStartQueuedStaggeredStartsEnabled = value;
                    NotifyPropertyChanged(nameof(IsStartQueuedStaggeredStartsEnabled));
                }
            }
        }

        /// <summary>
        /// Enable state for the false-start action of the current race. It is independent of
        /// IsFalseStartNextRaceEnabled.
        /// </summary>
        public bool IsFalseStartEnabled
        {
            get { return _isFalseStartEnabled; }
            set
            {
                if (value != _isFalseStartEnabled)
                {
                    _isFalseStartEnabled = value;
                    NotifyPropertyChanged(nameof(IsFalseStartEnabled));
                }
            }
        }

        /// <summary>
        /// Stored enable flag for finishing the race. Nothing here ties it to IsRaceRunning, so it
        /// can disagree with the global running state if callers do not keep the two in step.
        /// </summary>
        public bool IsFinishRaceEnabled
        {
            get { return _isFinishRaceEnabled; }
            set
            {
                if (value != _isFinishRaceEnabled)
                {
                    _isFinishRaceEnabled = value;
                    NotifyPropertyChanged(nameof(IsFinishRaceEnabled));
                }
            }
        }

        /// <summary>
        /// Enable flag for starting the next race. It is a plain stored value like the other button
        /// flags.
        /// </summary>
        public bool IsStartNextRaceEnabled
        {
            get { return _isStartNextRaceEnabled; }
            set
            {
                if (value != _isStartNextRaceEnabled)
                {
                    _isStartNextRaceEnabled = value;
                    NotifyPropertyChanged(nameof(IsStartNextRaceEnabled));
                }
            }
        }

        /// <summary>
        /// Enable flag for the false-start action on the next race. It is stored independently of
        /// IsFalseStartEnabled.
        /// </summary>
        public bool IsFalseStartNextRaceEnabled
        {
            get { return _isFalseStartNextRaceEnabled; }
            set
            {
                if (value != _isFalseStartNextRaceEnabled)
                {
                    _isFalseStartNextRaceEnabled = value;
                    NotifyPropertyChanged(nameof(IsFalseStartNextRaceEnabled));
                }
            }
        }

        /// <summary>
        /// Global pass-through with no setter. Its value is whatever ScoringEngineGlobal holds at
        /// the moment of the read.
        /// </summary>
        public bool IsFlagOptionsVisible
        {
            get { return ScoringEngineGlobal.IsFlagOptionsVisible; }
        }

        /// <summary>
        /// Evaluated fresh on every get through PlanTypeHelper, with nothing cached, so repeated
        /// bindings call the helper each time.
        /// </summary>
        public bool IsLightOptionsAvailable
        {
            get
            {
                return PlanTypeHelper.IsLightOptionsAvailable();
            }
        }

        /// <summary>
        /// Stored enable flag for the caution-flag controls, separate from IsCautionFlagsEnabled's
        /// neighbour IsLightsEnabled.
        /// </summary>
        public bool IsCautionFlagsEnabled
        {
            get { return _isCautionFlagsEnabled; }
            set
            {
                if (value != _isCautionFlagsEnabled)
                {
                    _isCautionFlagsEnabled = value;
                    NotifyPropertyChanged(nameof(IsCautionFlagsEnabled));
                }
            }
        }

        /// <summary>
        /// Stored enable flag for the light controls. The availability check is separate
        /// (IsLightOptionsAvailable), so this can be true while lights are unavailable.
        /// </summary>
        public bool IsLightsEnabled
        {
            get { return _isLightsEnabled; }
            set
            {
                if (value != _isLightsEnabled)
                {
                    _isLightsEnabled = value;
                    NotifyPropertyChanged(nameof(IsLightsEnabled));
                }
            }
        }

        /// <summary>
        /// Visibility of the bump-up controls. The bump-up count itself comes from BumpUpsType.
        /// </summary>
        public bool IsBumpUpsVisible
        {
            get { return _isBumpUpsVisible; }
            set
            {
                if (value != _isBumpUpsVisible)
                {
                    _isBumpUpsVisible = value;
                    NotifyPropertyChanged(nameof(IsBumpUpsVisible));
                }
            }
        }

        /// <summary>
        /// Writes into the in-memory _eventRaceClassSetting and, unlike the countdown and timing
        /// settings below, does not call DataManager.UpdateEventRaceClassSetting. After notifying,
        /// it re-sorts the live race entries so the new seeding order shows immediately. The
        /// re-sort runs after the assignment, so anything it reads from the setting already carries
        /// the new order.
        /// </summary>
        public ScoringEngine.Model.Enums.MainLadderFinalSeedingOrder MainLadderFinalSeedingOrder
        {
            get { return _eventRaceClassSetting.MainLadderFinalSeedingOrder; }
            set
            {
                if (_eventRaceClassSetting.MainLadderFinalSeedingOrder != value)
                {
                    _eventRaceClassSetting.MainLadderFinalSeedingOrder = value;
                    NotifyPropertyChanged(nameof(MainLadderFinalSeedingOrder));

                    SortAndAssignRaceEntryLiveViewModelsByLadderMainFinalBumpUpOrder();
                }
            }
        }

        /// <summary>
        /// Expression-bodied accessors, same compare-then-notify rule as the other flags.
        /// </summary>
        public bool IsGetNextZippyQVisible
        {
            get => _isGetNextZippyQVisible;
            set
            {
                if (_isGetNextZippyQVisible != value)
                {
                    _isGetNextZippyQVisible = value;
                    NotifyPropertyChanged(nameof(IsGetNextZippyQVisible));
                }
            }
        }

        /// <summary>
        /// Visibility of the add-main-race action. It is a plain stored flag.
        /// </summary>
        public bool IsAddMainRaceVisible
        {
            get => _isAddMainRaceVisible;
            set
            {
                if (_isAddMainRaceVisible != value)
                {
                    _isAddMainRaceVisible = value;
                    NotifyPropertyChanged(nameof(IsAddMainRaceVisible));
                }
            }
        }

        /// <summary>
        /// Visibility of the replay buttons. It is stored separately from IsReplaying, which this
        /// setter does not touch.
        /// </summary>
        public bool IsReplayButtonsVisible
        {
            get => _isReplayButtonsVisible;
            set
            {
                if (_isReplayButtonsVisible != value)
                {
                    _isReplayButtonsVisible = value;
                    NotifyPropertyChanged(nameof(IsReplayButtonsVisible));
                }
            }
        }

        /// <summary>
        /// Resolved through a three-step fallback: the main-specific setting wins, then the class's
        /// default for mains, then Count1. For example, with no main setting loaded but a class
        /// setting whose MainDefaultBumpUpsType is Count2, the result is Count2. The property is
        /// read-only, so changes in either setting reach the view only if something notifies
        /// BumpUpsType.
        /// </summary>
        public BumpUpsType BumpUpsType
        {
            get
            {
                if (_eventRaceClassMainSetting != null)
                {
                    return _eventRaceClassMainSetting.BumpUpsType;
                }
                else
                {
                    if (_eventRaceClassSetting != null)
                    {
                        return _eventRaceClassSetting.MainDefaultBumpUpsType;
                    }
                    else
                    {
                        return BumpUpsType.Count1;
                    }
                }
            }
        }

        /// <summary>
        /// Global running state. The timing-rule setters below consult it to decide whether a
        /// change must mark the race for recalculation.
        /// </summary>
        public bool IsRaceRunning
        {
            get { return ScoringEngineGlobal.IsRaceRunning; }
        }

        /// <summary>
        /// Read-only view of _raceState. Other parts of the class change the field and are
        /// responsible for any notification.
        /// </summary>
        public RaceState RaceState
        {
            get { return _raceState; }
        }

        /// <summary>
        /// Because of the null-conditional, a missing round compares null to RoundType.Main, which
        /// is false, so the property is false rather than throwing.
        /// </summary>
        public bool IsMain
        {
            get
            {
                if (_currentRound?.Type == RoundType.Main)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Null when no event is selected, or when the selected event has no CalneVoRaceID.
        /// </summary>
        public long? CalneVoRaceID
        {
            get { return ScoringEngineGlobal.SelectedEvent?.CalneVoRaceID; }
        }


        /// <summary>
        /// Compared by reference, so a different RaceClass object with the same contents still
        /// counts as a change and notifies.
        /// </summary>
        public RaceClass GetNextZippyQRaceClass
        {
            get { return _getNextZippyQRaceClass; }
            set
            {
                if (_getNextZippyQRaceClass != value)
                {
                    _getNextZippyQRaceClass = value;
                    NotifyPropertyChanged(nameof(GetNextZippyQRaceClass));
                }
            }
        }

        /// <summary>
        /// Read-only. _isReplaying is set elsewhere in the class.
        /// </summary>
        public bool IsReplaying
        {
            get { return _isReplaying; }
        }


        /// <summary>
        /// Stored on the currently selected race, not on this view model. With no race selected the
        /// getter gives false and the setter silently does nothing. A real change notifies
        /// IsOfficial first, then stamps or clears the timestamp through the OfficialUTCDateTime
        /// property, so that property raises its own notification too.
        /// </summary>
        public bool IsOfficial
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return false;
                }
                return _currentRaceSelectionRaceViewModel.IsOfficial;
            }
            set
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return;
                }
                else if (_currentRaceSelectionRaceViewModel.IsOfficial != value)
                {
                    _currentRaceSelectionRaceViewModel.IsOfficial = value;
                    NotifyPropertyChanged(nameof(IsOfficial));

                    // Marking official records the current UTC time, and un-marking clears it to
                    // null, so the timestamp exists only while the race is official.
                    OfficialUTCDateTime = value ? DateTime.UtcNow : null;
                }
            }
        }

        /// <summary>
        /// Also lives on the selected race. It is null when no race is selected, and the setter is
        /// a no-op in that case, including when IsOfficial calls it.
        /// </summary>
        public DateTime? OfficialUTCDateTime
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return null;
                }
                return _currentRaceSelectionRaceViewModel.OfficialUTCDateTime;
            }
            set
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return;
                }
                else if (_currentRaceSelectionRaceViewModel.OfficialUTCDateTime != value)
                {
                    _currentRaceSelectionRaceViewModel.OfficialUTCDateTime = value;
                    NotifyPropertyChanged(nameof(OfficialUTCDateTime));
                }
            }
        }

        /// <summary>
        /// Stored on the selected race like the other official fields. The string != comparison is
        /// by value, so assigning an equal string raises no notification.
        /// </summary>
        public string? OfficialSignature
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return null;
                }
                return _currentRaceSelectionRaceViewModel.OfficialSignature;
            }
            set
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return;
                }
                else if (_currentRaceSelectionRaceViewModel.OfficialSignature != value)
                {
                    _currentRaceSelectionRaceViewModel.OfficialSignature = value;
                    NotifyPropertyChanged(nameof(OfficialSignature));
                }
            }
        }

        /// <summary>
        /// Exact float comparison: any bit-level difference notifies, while reassigning the
        /// identical value does not.
        /// </summary>
        public float ScaleX
        {
            get { return _scaleX; }
            set
            {
                if (_scaleX != value)
                {
                    _scaleX = value;
                    NotifyPropertyChanged(nameof(ScaleX));
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of ScaleX, with the same exact-comparison rule.
        /// </summary>
        public float ScaleY
        {
            get { return _scaleY; }
            set
            {
                if (_scaleY != value)
                {
                    _scaleY = value;
                    NotifyPropertyChanged(nameof(ScaleY));
                }
            }
        }

        /// <summary>
        /// Setter-only, so bindings and callers cannot read it through this property. The
        /// timing-rule setters below assign _isRecalculateRaceTriggered directly rather than
        /// through this setter.
        /// </summary>
        public bool IsRecalculateRaceTriggered
        {
            set
            {
                if (_isRecalculateRaceTriggered != value)
                {
                    _isRecalculateRaceTriggered = value;
                    NotifyPropertyChanged(nameof(IsRecalculateRaceTriggered));
                }
            }
        }

        /// <summary>
        /// Always the global current flag from ScoringEngineGlobal, independent of
        /// StartRaceFlagType.
        /// </summary>
        public FlagType FlagType
        {
            get
            {
                return ScoringEngineGlobal.FlagType;
            }
        }

        /// <summary>
        /// Recomputed on every read against the present UTC time in microseconds, so its value
        /// changes over time without any notification.
        /// </summary>
        public bool IsInCaution
        {
            get
            {
                // ToArray copies the live list before the query runs, so the timing engine works
                // on a snapshot. Cast then treats each live record as a
                // RaceTimelineRecordViewModel to build the List type passed in.
                return TimingEngineManager.IsCautionAtGivenMicrosecondsUTC(TimeHelper.MicrosecondsUTCNow, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList());
            }
        }

        /// <summary>
        /// Total caution time in microseconds (1 second = 1,000,000). It is 0 when no race is
        /// selected or no timeline list exists; otherwise the span runs from the selected race's
        /// StartMicrosecondsUTC to EndMicrosecondsUTC over a snapshot of the timeline.
        /// </summary>
        public long TotalCautionMicroseconds
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel == null)
                {
                    return 0;
                }

                if (RaceTimelineRecordLiveViewModels == null)
                {
                    return 0;
                }

                return TimingEngineManager.CalculateTotalCautionMicroseconds(_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC, RaceTimelineRecordLiveViewModels.ToArray().Cast<RaceTimelineRecordViewModel>().ToList(), EndMicrosecondsUTC);
            }
        }

        /// <summary>
        /// A plain List, so only replacing the whole list notifies. Adding records to it raises
        /// nothing, and IsInCaution and TotalCautionMicroseconds are not re-notified from here.
        /// </summary>
        public List<RaceTimelineRecordLiveViewModel> RaceTimelineRecordLiveViewModels
        {
            get { return _raceTimelineRecordLiveViewModels; }
            set
            {
                if (_raceTimelineRecordLiveViewModels != value)
                {
                    _raceTimelineRecordLiveViewModels = value;
                    NotifyPropertyChanged(nameof(RaceTimelineRecordLiveViewModels));
                }
            }
        }

        /// <summary>
        /// Free-text message for the race. Value comparison means assigning the same text again
        /// does not notify.
        /// </summary>
        public string RaceMessage
        {
            get { return _raceMessage; }
            set
            {
                if (_raceMessage != value)
                {
                    _raceMessage = value;
                    NotifyPropertyChanged(nameof(RaceMessage));
                }
            }
        }

        /// <summary>
        /// Visibility of the settings flyout. It is independent of IsSettingsFlyoutTabsEnabled.
        /// </summary>
        public bool IsSettingsFlyoutVisible
        {
            get { return _isSettingsFlyoutVisible; }
            set
            {
                if (_isSettingsFlyoutVisible != value)
                {
                    _isSettingsFlyoutVisible = value;
                    NotifyPropertyChanged(nameof(IsSettingsFlyoutVisible));
                }
            }
        }

        /// <summary>
        /// Reads Overview when no race setting is loaded. A real change notifies first and then
        /// persists the whole _raceSetting through DataManager.UpdateRaceSetting.
        /// </summary>
        public RaceTool ToolWhenRaceSelected
        {
            get
            {
                if (_raceSetting == null)
                {
                    return RaceTool.Overview;
                }
                return _raceSetting.ToolWhenRaceSelected;
            }
            set
            {
                if (_raceSetting.ToolWhenRaceSelected != value)
                {
                    _raceSetting.ToolWhenRaceSelected = value;
                    NotifyPropertyChanged(nameof(ToolWhenRaceSelected));

                    ScoringEngineGlobal.DataManager.UpdateRaceSetting(_raceSetting);
                }
            }
        }

        /// <summary>
        /// Same fallback and persistence as ToolWhenRaceSelected, for the tool shown once a race
        /// starts.
        /// </summary>
        public RaceTool ToolWhenRaceStarted
        {
            get
            {
                if (_raceSetting == null)
                {
                    return RaceTool.Overview;
                }
                return _raceSetting.ToolWhenRaceStarted;
            }
            set
            {
                if (_raceSetting.ToolWhenRaceStarted != value)
                {
                    _raceSetting.ToolWhenRaceStarted = value;
                    NotifyPropertyChanged(nameof(ToolWhenRaceStarted));

                    ScoringEngineGlobal.DataManager.UpdateRaceSetting(_raceSetting);
                }
            }
        }

        /// <summary>
        /// Enable state of the flyout's tabs, stored separately from the flyout's visibility.
        /// </summary>
        public bool IsSettingsFlyoutTabsEnabled
        {
            get { return _isSettingsFlyoutTabsEnabled; }
            set
            {
                if (value != _isSettingsFlyoutTabsEnabled)
                {
                    _isSettingsFlyoutTabsEnabled = value;
                    NotifyPropertyChanged(nameof(IsSettingsFlyoutTabsEnabled));
                }
            }
        }

        /// <summary>
        /// Selected tab index. No range check here, so any int is accepted and stored.
        /// </summary>
        public int TabIndex
        {
            get { return _tabIndex; }
            set
            {
                if (_tabIndex != value)
                {
                    _tabIndex = value;
                    NotifyPropertyChanged(nameof(TabIndex));
                }
            }
        }


        /// <summary>
        /// From here down, each setting setter writes the value into _eventRaceClassSetting,
        /// persists the whole setting through DataManager, and only then notifies. This is the
        /// reverse of the ToolWhen setters, which notify before persisting.
        /// </summary>
        public CountdownAudioType CountdownAudioType
        {
            get { return _eventRaceClassSetting.CountdownAudioType; }
            set
            {
                if (_eventRaceClassSetting.CountdownAudioType != value)
                {
                    _eventRaceClassSetting.CountdownAudioType = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(CountdownAudioType));
                }
            }
        }

        /// <summary>
        /// Number of countdown ticks. It is stored as long with no range check, so zero or negative
        /// values pass straight through to the setting.
        /// </summary>
        public long CountdownTicks
        {
            get { return _eventRaceClassSetting.CountdownTicks; }
            set
            {
                if (_eventRaceClassSetting.CountdownTicks != value)
                {
                    _eventRaceClassSetting.CountdownTicks = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(CountdownTicks));
                }
            }
        }

        /// <summary>
        /// Seconds between countdown ticks, as decimal, so values such as 0.5 are kept exactly.
        /// </summary>
        public decimal CountdownTickDelaySeconds
        {
            get { return _eventRaceClassSetting.CountdownTickDelaySeconds; }
            set
            {
                if (_eventRaceClassSetting.CountdownTickDelaySeconds != value)
                {
                    _eventRaceClassSetting.CountdownTickDelaySeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(CountdownTickDelaySeconds));
                }
            }
        }

        /// <summary>
        /// Chooses between the random range (From/To) and the fixed StartDelaySeconds. Both sets of
        /// values stay stored whichever is chosen.
        /// </summary>
        public bool IsStartDelayRandom
        {
            get { return _eventRaceClassSetting.IsStartDelayRandom; }
            set
            {
                if (_eventRaceClassSetting.IsStartDelayRandom != value)
                {
                    _eventRaceClassSetting.IsStartDelayRandom = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(IsStartDelayRandom));
                }
            }
        }

        /// <summary>
        /// Each end of the random range also notifies the other end. Bindings on both ends then
        /// re-read their values, and through IDataErrorInfo their error text, whenever either
        /// changes. The setter does not enforce From ≤ To: From 5 with To 3 is stored as given.
        /// </summary>
        public decimal StartDelayRandomFromSeconds
        {
            get { return _eventRaceClassSetting.StartDelayRandomFromSeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelayRandomFromSeconds != value)
                {
                    _eventRaceClassSetting.StartDelayRandomFromSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(StartDelayRandomFromSeconds));
                    NotifyPropertyChanged(nameof(StartDelayRandomToSeconds));
                }
            }
        }

        /// <summary>
        /// Mirror of StartDelayRandomFromSeconds. It notifies itself and then its partner.
        /// </summary>
        public decimal StartDelayRandomToSeconds
        {
            get { return _eventRaceClassSetting.StartDelayRandomToSeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelayRandomToSeconds != value)
                {
                    _eventRaceClassSetting.StartDelayRandomToSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(StartDelayRandomToSeconds));
                    NotifyPropertyChanged(nameof(StartDelayRandomFromSeconds));
                }
            }
        }

        /// <summary>
        /// Fixed start delay. It is persisted like the other countdown settings and does not
        /// trigger a recalculation.
        /// </summary>
        public decimal StartDelaySeconds
        {
            get { return _eventRaceClassSetting.StartDelaySeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelaySeconds != value)
                {
                    _eventRaceClassSetting.StartDelaySeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(StartDelaySeconds));
                }
            }
        }

        /// <summary>
        /// The getter prefers the selected race's own LapMode when it is not null and falls back to
        /// the class setting otherwise. The setter only ever writes the class setting, so while a
        /// race override exists a change is persisted and notified, yet the getter keeps returning
        /// the override.
        /// </summary>
        public LapMode LapMode
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.LapMode != null)
                {
                    // The null check above guarantees the nullable holds a value, so the cast to
                    // LapMode cannot fail here.
                    return (LapMode)_currentRaceSelectionRaceViewModel!.LapMode;
                }
                else
                {
                    return _eventRaceClassSetting.LapMode;
                }
            }
            set
            {
                if (_eventRaceClassSetting.LapMode != value)
                {
                    _eventRaceClassSetting.LapMode = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(LapMode));

                    // Changing a scoring rule mid-race marks the race for recalculation. It writes
                    // a line to WorkerLog.txt (bracketed local time to milliseconds, reason,
                    // newline) and sets the backing field. Nothing in these properties clears the
                    // field again.
                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: LapMode", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same override-then-fallback rule as LapMode. For example, with a race override of 4.5
        /// and a class value of 3.0 the getter gives 4.5; setting 3.5 stores and persists 3.5 on
        /// the class, but the getter still returns 4.5.
        /// </summary>
        public decimal MinimumLapTimeSeconds
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.MinimumLapTimeSeconds != null)
                {
                    return (decimal)_currentRaceSelectionRaceViewModel!.MinimumLapTimeSeconds!;
                }
                else
                {
                    return _eventRaceClassSetting.MinimumLapTimeSeconds;
                }
            }
            set
            {
                if (_eventRaceClassSetting.MinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.MinimumLapTimeSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(MinimumLapTimeSeconds));

                    // Only a running race is marked; changes made between races just persist the
                    // new class value.
                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: MinimumLapTimeSeconds", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Upper lap-time bound, with the same override, persist and recalculate behaviour as
        /// MinimumLapTimeSeconds. The setter does not check it against the minimum.
        /// </summary>
        public decimal MaximumLapTimeSeconds
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.MaximumLapTimeSeconds != null)
                {
                    return (decimal)_currentRaceSelectionRaceViewModel!.MaximumLapTimeSeconds!;
                }
                else
                {
                    return _eventRaceClassSetting.MaximumLapTimeSeconds;
                }
            }
            set
            {
                if (_eventRaceClassSetting.MaximumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.MaximumLapTimeSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(MaximumLapTimeSeconds));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: MaximumLapTimeSeconds", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Per-race override first, class setting second. A change while running marks the race for
        /// recalculation like the other timing rules.
        /// </summary>
        public HeadsUpFirstLapType HeadsUpFirstLapType
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.HeadsUpFirstLapType != null)
                {
                    return (HeadsUpFirstLapType)_currentRaceSelectionRaceViewModel!.HeadsUpFirstLapType!;
                }
                else
                {
                    return _eventRaceClassSetting.HeadsUpFirstLapType;
                }
            }
            set
            {
                if (_eventRaceClassSetting.HeadsUpFirstLapType != value)
                {
                    _eventRaceClassSetting.HeadsUpFirstLapType = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(HeadsUpFirstLapType));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: HeadsUpFirstLapType", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Alternative minimum lap time used with the heads-up first-lap rule, resolved and
        /// persisted the same way as MinimumLapTimeSeconds.
        /// </summary>
        public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds != null)
                {
                    return (decimal)_currentRaceSelectionRaceViewModel!.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds!;
                }
                else
                {
                    return _eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
                }
            }
            set
            {
                if (_eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(HeadsUpFirstLapAlternativeMinimumLapTimeSeconds));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: HeadsUpFirstLapAlternativeMinimumLapTimeSeconds", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Boolean rule with the usual pattern: the nullable per-race value wins when set,
        /// otherwise the class value is used, and the setter writes only the class value.
        /// </summary>
        public bool IsHeadsUpHoleShotTimeCalculated
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsHeadsUpHoleShotTimeCalculated != null)
                {
                    return (bool)_currentRaceSelectionRaceViewModel!.IsHeadsUpHoleShotTimeCalculated!;
                }
                else
                {
                    return _eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;
                }
            }
            set
            {
                if (_eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated != value)
                {
                    _eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(IsHeadsUpHoleShotTimeCalculated));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: IsHeadsUpHoleShotTimeCalculated", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Whether the clock pauses during caution. It follows the same resolve, persist and
        /// recalculate steps as the other timing rules.
        /// </summary>
        public bool IsClockPausedUnderCaution
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsClockPausedUnderCaution != null)
                {
                    return (bool)_currentRaceSelectionRaceViewModel!.IsClockPausedUnderCaution!;
                }
                else
                {
                    return _eventRaceClassSetting.IsClockPausedUnderCaution;
                }
            }
            set
            {
                if (_eventRaceClassSetting.IsClockPausedUnderCaution != value)
                {
                    _eventRaceClassSetting.IsClockPausedUnderCaution = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(IsClockPausedUnderCaution));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: IsClockPausedUnderCaution", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Passing rule under a yellow flag, with a per-race override or the class default. A
        /// change during a running race marks it for recalculation.
        /// </summary>
        public bool IsPassingAllowedDuringYellowFlag
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsPassingAllowedDuringYellowFlag != null)
                {
                    return (bool)_currentRaceSelectionRaceViewModel!.IsPassingAllowedDuringYellowFlag!;
                }
                else
                {
                    return _eventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
                }
            }
            set
            {
                if (_eventRaceClassSetting.IsPassingAllowedDuringYellowFlag != value)
                {
                    _eventRaceClassSetting.IsPassingAllowedDuringYellowFlag = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(IsPassingAllowedDuringYellowFlag));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: IsPassingAllowedDuringYellowFlag", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }

        /// <summary>
        /// Red-flag counterpart of IsPassingAllowedDuringYellowFlag, with identical override,
        /// persistence and recalculation handling.
        /// </summary>
        public bool IsPassingAllowedDuringRedFlag
        {
            get
            {
                if (_currentRaceSelectionRaceViewModel?.IsPassingAllowedDuringRedFlag != null)
                {
                    return (bool)_currentRaceSelectionRaceViewModel!.IsPassingAllowedDuringRedFlag!;
                }
                else
                {
                    return _eventRaceClassSetting.IsPassingAllowedDuringRedFlag;
                }
            }
            set
            {
                if (_eventRaceClassSetting.IsPassingAllowedDuringRedFlag != value)
                {
                    _eventRaceClassSetting.IsPassingAllowedDuringRedFlag = value;
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged(nameof(IsPassingAllowedDuringRedFlag));

                    if (IsRaceRunning)
                    {
                        Logger.Log(String.Format("[{0}] {1}{2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered: IsPassingAllowedDuringRedFlag", Environment.NewLine), "WorkerLog.txt");
                        _isRecalculateRaceTriggered = true;
                    }
                }
            }
        }
    }
}
