/*
 * Shows the default settings of the race class selected in a RaceClassViewModel for data binding,
 * and saves each edit at once through ScoringEngineGlobal.DataManager. Each property that mirrors
 * the model reads from and writes to a single RaceClassDefaultSetting object. When a setter sees a
 * changed value, it updates that object, raises PropertyChanged and then calls
 * UpdateRaceClassDefaultSetting. The constructor subscribes to the class view model's ClassChange
 * event. Each class switch therefore reloads the setting, rebuilds the sector split view models
 * and announces every property again. Two commands add a sector above the current highest or
 * delete the highest one, and IDataErrorInfo checks that the random start delay range is not
 * inverted.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo, so bindings with validation enabled query the indexer for each
    /// property by name. Only the two random start delay bounds can ever return a message.
    /// </summary>
    public class RaceClassDefaultSettingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Provides SelectedRaceClass for loading and the ClassChange event that triggers every
        /// reload after construction.
        /// </summary>
        private RaceClassViewModel _raceClassViewModel;

        /// <summary>
        /// The model object that every mirroring property reads and writes. It starts as a blank
        /// instance from Initialize and is replaced by the stored setting on each load, so edits
        /// always go to the class loaded last.
        /// </summary>
        private RaceClassDefaultSetting _raceClassDefaultSetting;

        /// <summary>
        /// Stays null until a class with a selection has been loaded. Each load assigns a new
        /// collection instead of clearing this one, which is why the collection name is announced
        /// again afterwards.
        /// </summary>
        private ObservableCollection<RaceClassDefaultSplitSettingViewModel> _raceClassDefaultSplitSettingViewModels;

        /// <summary>
        /// Holds only the tab selection for the view. It is never passed to the data manager and is
        /// not part of the class setting.
        /// </summary>
        private int _tabIndex;

        /// <summary>
        /// Created on first read of AddSectorCommand, so its handler is attached only once.
        /// </summary>
        private CommandStub _addSectorCommand;

        /// <summary>
        /// Backs RemoveHighestSectorCommand with the same create-on-first-read pattern as the add
        /// command.
        /// </summary>
        private CommandStub _removeHighestSectorCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Raises a notification only when the index really changes. Unlike the setting properties
        /// below, no data manager call follows.
        /// </summary>
        public int TabIndex
        {
            get
            {
                return _tabIndex;
            }

            set
            {
                if (_tabIndex != value)
                {
                    _tabIndex = value;
                    NotifyPropertyChanged("TabIndex");
                }
            }
        }

        /// <summary>
        /// The setting properties from here on share one pattern. Each compares the new value with
        /// the model value, assigns it, raises PropertyChanged, then hands the whole setting object
        /// to the data manager, so a single field edit passes the complete object.
        /// </summary>
        public LapMode LapMode
        {
            get
            {
                // Getters read the current model object directly, with no cached copy, so after a
                // reload they return the new class's values on the next read.
                return _raceClassDefaultSetting.LapMode;
            }

            set
            {
                // An equal value skips everything below, so a binding that writes back the value
                // it just read causes neither a notification nor a data manager call.
                if (_raceClassDefaultSetting.LapMode != value)
                {
                    _raceClassDefaultSetting.LapMode = value;
                    // The notification comes before the update call. If
                    // UpdateRaceClassDefaultSetting throws, the model object and the bound
                    // controls already hold the new value.
                    NotifyPropertyChanged("LapMode");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal MinimumLapTimeSeconds
        {
            get
            {
                return _raceClassDefaultSetting.MinimumLapTimeSeconds;
            }

            set
            {
                // Decimal equality compares value and ignores scale. Setting 30.0 over a stored 30
                // therefore counts as unchanged and skips the update.
                if (_raceClassDefaultSetting.MinimumLapTimeSeconds != value)
                {
                    _raceClassDefaultSetting.MinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal MaximumLapTimeSeconds
        {
            get
            {
                return _raceClassDefaultSetting.MaximumLapTimeSeconds;
            }

            set
            {
                // This value is stored without being compared to MinimumLapTimeSeconds.
                // ValidateProperty cross-checks only the start delay pair.
                if (_raceClassDefaultSetting.MaximumLapTimeSeconds != value)
                {
                    _raceClassDefaultSetting.MaximumLapTimeSeconds = value;
                    NotifyPropertyChanged("MaximumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public HeadsUpFirstLapType HeadsUpFirstLapType
        {
            get
            {
                return _raceClassDefaultSetting.HeadsUpFirstLapType;
            }

            set
            {
                // The enum value is stored as passed, with no check that it is one of the named
                // members.
                if (_raceClassDefaultSetting.HeadsUpFirstLapType != value)
                {
                    _raceClassDefaultSetting.HeadsUpFirstLapType = value;
                    NotifyPropertyChanged("HeadsUpFirstLapType");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds
        {
            get
            {
                return _raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds != value)
                {
                    _raceClassDefaultSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsHeadsUpHoleShotTimeCalculated
        {
            get
            {
                return _raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated;
            }

            set
            {
                // A two-way checkbox binding that writes back the same state is ignored here, so
                // only a real toggle saves.
                if (_raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated != value)
                {
                    _raceClassDefaultSetting.IsHeadsUpHoleShotTimeCalculated = value;
                    NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsClockPausedUnderCaution
        {
            get
            {
                return _raceClassDefaultSetting.IsClockPausedUnderCaution;
            }

            set
            {
                if (_raceClassDefaultSetting.IsClockPausedUnderCaution != value)
                {
                    _raceClassDefaultSetting.IsClockPausedUnderCaution = value;
                    NotifyPropertyChanged("IsClockPausedUnderCaution");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }
        public bool IsPassingAllowedDuringYellowFlag
        {
            get
            {
                return _raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag;
            }

            set
            {
                if (_raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag != value)
                {
                    _raceClassDefaultSetting.IsPassingAllowedDuringYellowFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsPassingAllowedDuringRedFlag
        {
            get
            {
                return _raceClassDefaultSetting.IsPassingAllowedDuringRedFlag;
            }

            set
            {
                if (_raceClassDefaultSetting.IsPassingAllowedDuringRedFlag != value)
                {
                    _raceClassDefaultSetting.IsPassingAllowedDuringRedFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsStaggeredStartFirstLapAllowedInStatistics
        {
            get
            {
                return _raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            }

            set
            {
                if (_raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics != value)
                {
                    _raceClassDefaultSetting.IsStaggeredStartFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsHeadsUpFirstLapAllowedInStatistics
        {
            get
            {
                return _raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics;
            }

            set
            {
                if (_raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics != value)
                {
                    _raceClassDefaultSetting.IsHeadsUpFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsCautionLapsAllowedInStatistics
        {
            get
            {
                return _raceClassDefaultSetting.IsCautionLapsAllowedInStatistics;
            }

            set
            {
                if (_raceClassDefaultSetting.IsCautionLapsAllowedInStatistics != value)
                {
                    _raceClassDefaultSetting.IsCautionLapsAllowedInStatistics = value;
                    NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsBrokenDetectionEnabled
        {
            get
            {
                return _raceClassDefaultSetting.IsBrokenDetectionEnabled;
            }

            set
            {
                if (_raceClassDefaultSetting.IsBrokenDetectionEnabled != value)
                {
                    _raceClassDefaultSetting.IsBrokenDetectionEnabled = value;
                    NotifyPropertyChanged("IsBrokenDetectionEnabled");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal BrokenAfterMultiplier
        {
            get
            {
                return _raceClassDefaultSetting.BrokenAfterMultiplier;
            }

            set
            {
                // Stored as entered. No lower or upper bound is applied here or in
                // ValidateProperty.
                if (_raceClassDefaultSetting.BrokenAfterMultiplier != value)
                {
                    _raceClassDefaultSetting.BrokenAfterMultiplier = value;
                    NotifyPropertyChanged("BrokenAfterMultiplier");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsAutoCompleteEnabled
        {
            get
            {
                return _raceClassDefaultSetting.IsAutoCompleteEnabled;
            }

            set
            {
                if (_raceClassDefaultSetting.IsAutoCompleteEnabled != value)
                {
                    _raceClassDefaultSetting.IsAutoCompleteEnabled = value;
                    NotifyPropertyChanged("IsAutoCompleteEnabled");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsAutoIsDidNotStart
        {
            get
            {
                return _raceClassDefaultSetting.IsAutoIsDidNotStart;
            }

            set
            {
                if (_raceClassDefaultSetting.IsAutoIsDidNotStart != value)
                {
                    _raceClassDefaultSetting.IsAutoIsDidNotStart = value;
                    NotifyPropertyChanged("IsAutoIsDidNotStart");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsAutoIsDidNotFinish
        {
            get
            {
                return _raceClassDefaultSetting.IsAutoIsDidNotFinish;
            }

            set
            {
                if (_raceClassDefaultSetting.IsAutoIsDidNotFinish != value)
                {
                    _raceClassDefaultSetting.IsAutoIsDidNotFinish = value;
                    NotifyPropertyChanged("IsAutoIsDidNotFinish");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public CountdownAudioType CountdownAudioType
        {
            get
            {
                return _raceClassDefaultSetting.CountdownAudioType;
            }

            set
            {
                if (_raceClassDefaultSetting.CountdownAudioType != value)
                {
                    _raceClassDefaultSetting.CountdownAudioType = value;
                    NotifyPropertyChanged("CountdownAudioType");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public long CountdownTicks
        {
            get
            {
                return _raceClassDefaultSetting.CountdownTicks;
            }

            set
            {
                // Held as a whole number (long), while the tick delay below is a decimal number of
                // seconds.
                if (_raceClassDefaultSetting.CountdownTicks != value)
                {
                    _raceClassDefaultSetting.CountdownTicks = value;
                    NotifyPropertyChanged("CountdownTicks");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal CountdownTickDelaySeconds
        {
            get
            {
                return _raceClassDefaultSetting.CountdownTickDelaySeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.CountdownTickDelaySeconds != value)
                {
                    _raceClassDefaultSetting.CountdownTickDelaySeconds = value;
                    NotifyPropertyChanged("CountdownTickDelaySeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsStartDelayRandom
        {
            get
            {
                return _raceClassDefaultSetting.IsStartDelayRandom;
            }

            set
            {
                // Toggling this flag leaves the From, To and fixed delay values as they are. Each
                // stays stored as last set.
                if (_raceClassDefaultSetting.IsStartDelayRandom != value)
                {
                    _raceClassDefaultSetting.IsStartDelayRandom = value;
                    NotifyPropertyChanged("IsStartDelayRandom");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal StartDelayRandomFromSeconds
        {
            get
            {
                return _raceClassDefaultSetting.StartDelayRandomFromSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.StartDelayRandomFromSeconds != value)
                {
                    _raceClassDefaultSetting.StartDelayRandomFromSeconds = value;
                    NotifyPropertyChanged("StartDelayRandomFromSeconds");
                    // Also announces the To bound, because that bound's validation result depends
                    // on this value. Example: From 8 and To 5 flag both fields. Lowering From to 4
                    // clears the error shown on To only because this second name is raised.
                    NotifyPropertyChanged("StartDelayRandomToSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal StartDelayRandomToSeconds
        {
            get
            {
                return _raceClassDefaultSetting.StartDelayRandomToSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.StartDelayRandomToSeconds != value)
                {
                    _raceClassDefaultSetting.StartDelayRandomToSeconds = value;
                    NotifyPropertyChanged("StartDelayRandomToSeconds");
                    // Announces From for the same reason in reverse. Raising To from 5 to 10 while
                    // From is 8 must clear the error already shown on the From field.
                    NotifyPropertyChanged("StartDelayRandomFromSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal StartDelaySeconds
        {
            get
            {
                return _raceClassDefaultSetting.StartDelaySeconds;
            }

            set
            {
                // The fixed delay is stored independently of the random From and To range and is
                // not validated against it.
                if (_raceClassDefaultSetting.StartDelaySeconds != value)
                {
                    _raceClassDefaultSetting.StartDelaySeconds = value;
                    NotifyPropertyChanged("StartDelaySeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsStaggeredStartCalloutAnnounced
        {
            get
            {
                return _raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced;
            }

            set
            {
                if (_raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced != value)
                {
                    _raceClassDefaultSetting.IsStaggeredStartCalloutAnnounced = value;
                    NotifyPropertyChanged("IsStaggeredStartCalloutAnnounced");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal StaggeredStartCalloutDelayBeforeStartSeconds
        {
            get
            {
                return _raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds != value)
                {
                    _raceClassDefaultSetting.StaggeredStartCalloutDelayBeforeStartSeconds = value;
                    NotifyPropertyChanged("StaggeredStartCalloutDelayBeforeStartSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public StaggeredStartCalloutAudioType StaggeredStartCalloutAudioType
        {
            get
            {
                return _raceClassDefaultSetting.StaggeredStartCalloutAudioType;
            }

            set
            {
                // The operands are swapped compared with the other setters, which does not change
                // the result of the inequality.
                if (value != _raceClassDefaultSetting.StaggeredStartCalloutAudioType)
                {
                    _raceClassDefaultSetting.StaggeredStartCalloutAudioType = value;
                    NotifyPropertyChanged("StaggeredStartCalloutAudioType");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal StaggeredStartCalloutDelayBetweenDriversSeconds
        {
            get
            {
                return _raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds != value)
                {
                    _raceClassDefaultSetting.StaggeredStartCalloutDelayBetweenDriversSeconds = value;
                    NotifyPropertyChanged("StaggeredStartCalloutDelayBetweenDriversSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public StaggeredFirstPassingAudioType StaggeredFirstPassingAudioType
        {
            get
            {
                return _raceClassDefaultSetting.StaggeredFirstPassingAudioType;
            }

            set
            {
                if (_raceClassDefaultSetting.StaggeredFirstPassingAudioType != value)
                {
                    _raceClassDefaultSetting.StaggeredFirstPassingAudioType = value;
                    NotifyPropertyChanged("StaggeredFirstPassingAudioType");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        /// <summary>
        /// Stored on the setting object itself, apart from the per-sector split records held in
        /// RaceClassDefaultSplitSettingViewModels.
        /// </summary>
        public SplitEnforcementType SplitEnforcementType
        {
            get
            {
                return _raceClassDefaultSetting.SplitEnforcementType;
            }

            set
            {
                if (_raceClassDefaultSetting.SplitEnforcementType != value)
                {
                    _raceClassDefaultSetting.SplitEnforcementType = value;
                    NotifyPropertyChanged("SplitEnforcementType");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsOnlyCountSectorsAfterHoleshot
        {
            get
            {
                return _raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot;
            }

            set
            {
                if (_raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot != value)
                {
                    _raceClassDefaultSetting.IsOnlyCountSectorsAfterHoleshot = value;
                    NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises PropertyChanged only. No data manager call is made, and
        /// the sector commands work on whatever collection this holds when they run.
        /// </summary>
        public ObservableCollection<RaceClassDefaultSplitSettingViewModel> RaceClassDefaultSplitSettingViewModels
        {
            get
            {
                return _raceClassDefaultSplitSettingViewModels;
            }

            set
            {
                if (_raceClassDefaultSplitSettingViewModels != value)
                {
                    _raceClassDefaultSplitSettingViewModels = value;
                    NotifyPropertyChanged("RaceClassDefaultSplitSettingViewModels");
                }
            }
        }

        public bool IsJokerLaneCountedImmediately
        {
            get
            {
                return _raceClassDefaultSetting.IsJokerLaneCountedImmediately;
            }

            set
            {
                if (_raceClassDefaultSetting.IsJokerLaneCountedImmediately != value)
                {
                    _raceClassDefaultSetting.IsJokerLaneCountedImmediately = value;
                    NotifyPropertyChanged("IsJokerLaneCountedImmediately");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public long JokerLaneMaximumCountsPerLap
        {
            get
            {
                return _raceClassDefaultSetting.JokerLaneMaximumCountsPerLap;
            }

            set
            {
                // Held as a long. Zero and negative values are stored as given, since no range
                // check applies.
                if (_raceClassDefaultSetting.JokerLaneMaximumCountsPerLap != value)
                {
                    _raceClassDefaultSetting.JokerLaneMaximumCountsPerLap = value;
                    NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal JokerLaneMinimumLapTimeSeconds
        {
            get
            {
                return _raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds != value)
                {
                    _raceClassDefaultSetting.JokerLaneMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsInvalidAfterJokerLane
        {
            get
            {
                return _raceClassDefaultSetting.IsInvalidAfterJokerLane;
            }

            set
            {
                if (_raceClassDefaultSetting.IsInvalidAfterJokerLane != value)
                {
                    _raceClassDefaultSetting.IsInvalidAfterJokerLane = value;
                    NotifyPropertyChanged("IsInvalidAfterJokerLane");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public long InvalidAfterJokerLaneCount
        {
            get
            {
                return _raceClassDefaultSetting.InvalidAfterJokerLaneCount;
            }

            set
            {
                // Stored whether or not IsInvalidAfterJokerLane is on. The flag and the count are
                // saved and announced separately.
                if (_raceClassDefaultSetting.InvalidAfterJokerLaneCount != value)
                {
                    _raceClassDefaultSetting.InvalidAfterJokerLaneCount = value;
                    NotifyPropertyChanged("InvalidAfterJokerLaneCount");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool AllowJokerLaneLapAsFastestLap
        {
            get
            {
                return _raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap;
            }

            set
            {
                if (_raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap != value)
                {
                    _raceClassDefaultSetting.AllowJokerLaneLapAsFastestLap = value;
                    NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal PitLaneMinimumTimeSeconds
        {
            get
            {
                return _raceClassDefaultSetting.PitLaneMinimumTimeSeconds;
            }

            set
            {
                if (_raceClassDefaultSetting.PitLaneMinimumTimeSeconds != value)
                {
                    _raceClassDefaultSetting.PitLaneMinimumTimeSeconds = value;
                    NotifyPropertyChanged("PitLaneMinimumTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public long PitLaneFinishLineTimeoutSeconds
        {
            get
            {
                return _raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds;
            }

            set
            {
                // Unlike PitLaneMinimumTimeSeconds, this is a whole number of seconds held as a
                // long, so fractional seconds cannot be set.
                if (_raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds != value)
                {
                    _raceClassDefaultSetting.PitLaneFinishLineTimeoutSeconds = value;
                    NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsSpeedTrapMaximumEnabled
        {
            get
            {
                return _raceClassDefaultSetting.IsSpeedTrapMaximumEnabled;
            }

            set
            {
                if (_raceClassDefaultSetting.IsSpeedTrapMaximumEnabled != value)
                {
                    _raceClassDefaultSetting.IsSpeedTrapMaximumEnabled = value;
                    NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal SpeedTrapMaximumSpeedKPH
        {
            get
            {
                return _raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH;
            }

            set
            {
                // Kept whether or not IsSpeedTrapMaximumEnabled is set. The flag and the limit are
                // stored and announced independently.
                if (_raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH != value)
                {
                    _raceClassDefaultSetting.SpeedTrapMaximumSpeedKPH = value;
                    NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public bool IsGPSSpeedDisqualifyEnabled
        {
            get
            {
                return _raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled;
            }

            set
            {
                if (_raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled != value)
                {
                    _raceClassDefaultSetting.IsGPSSpeedDisqualifyEnabled = value;
                    NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        public decimal GPSSpeedDisqualifyKPH
        {
            get
            {
                return _raceClassDefaultSetting.GPSSpeedDisqualifyKPH;
            }

            set
            {
                // Like the speed trap limit, this is stored and announced separately from its
                // enable flag.
                if (_raceClassDefaultSetting.GPSSpeedDisqualifyKPH != value)
                {
                    _raceClassDefaultSetting.GPSSpeedDisqualifyKPH = value;
                    NotifyPropertyChanged("GPSSpeedDisqualifyKPH");

                    ScoringEngineGlobal.DataManager.UpdateRaceClassDefaultSetting(_raceClassDefaultSetting, null);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The order matters. The event subscription comes first. Initialize then gives the setting
        /// a non-null default and sets the tab index. Only after that does the load replace the
        /// default with stored data. Without Initialize, any getter read while no class is selected
        /// would dereference a null setting.
        /// </summary>
        public RaceClassDefaultSettingViewModel(RaceClassViewModel raceClassViewModel)
        {
            _raceClassViewModel = raceClassViewModel;

            _raceClassViewModel.ClassChange += _raceClassViewModel_ClassChange;

            Initialize();
            // Loads once right away, so the view shows the class already selected and not only
            // classes picked later.
            LoadClassDefaultSettings();
        }

        #endregion

        #region Initialize Methods

        /// <summary>
        /// Sets the starting state that every getter relies on before any class is loaded.
        /// </summary>
        private void Initialize()
        {
            _raceClassDefaultSetting = new RaceClassDefaultSetting();

            // The tab starts at 1 when IsRaceClassTimingAvailable returns false, and at 0
            // otherwise. The field is assigned directly, so no PropertyChanged is raised, and
            // NotifyClassDefaultSettings does not list TabIndex.
            _tabIndex = !PlanTypeHelper.IsRaceClassTimingAvailable() ? 1 : 0;
        }

        /// <summary>
        /// With no selected class the block is skipped, and the setting and the split collection
        /// keep what they held before. On the first load that means the blank placeholder and a
        /// null collection. The notifications still fire in either case.
        /// </summary>
        private void LoadClassDefaultSettings()
        {
            if (_raceClassViewModel.SelectedRaceClass != null)
            {
                // Replaces the model object, so every mirroring property now reads and writes the
                // stored setting for this class.
                _raceClassDefaultSetting = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSettingByRaceClassLID(_raceClassViewModel.SelectedRaceClass.LID);

                // Splits are looked up by the setting's LID, so this line must come after the
                // assignment above. The order the data manager returns is kept as is, and both
                // sector commands find the highest sector by value, not by list position.
                List<RaceClassDefaultSplitSetting> raceClassDefaultSplitSettings = ScoringEngineGlobal.DataManager.GetRaceClassDefaultSplitSettingsByRaceClassDefaultSettingLIDOrderBySectorNumber(_raceClassDefaultSetting.LID);

                List<RaceClassDefaultSplitSettingViewModel> raceClassDefaultSplitSettingViewModels = new List<RaceClassDefaultSplitSettingViewModel>();
                foreach (RaceClassDefaultSplitSetting raceClassDefaultSplitSetting in raceClassDefaultSplitSettings)
                {
                    // Each split view model gets this instance together with its own record.
                    RaceClassDefaultSplitSettingViewModel raceClassDefaultSplitSettingViewModel = new RaceClassDefaultSplitSettingViewModel(this, raceClassDefaultSplitSetting);
                    raceClassDefaultSplitSettingViewModels.Add(raceClassDefaultSplitSettingViewModel);
                }

                // A new ObservableCollection replaces the old one instead of being refilled.
                // Bindings pick it up once the collection name is raised in
                // NotifyClassDefaultSettings, rather than through one event per item.
                _raceClassDefaultSplitSettingViewModels = new ObservableCollection<RaceClassDefaultSplitSettingViewModel>(raceClassDefaultSplitSettingViewModels);
            }

            // Runs even when no class is selected, so bound controls read every value again from
            // whichever setting object is current.
            NotifyClassDefaultSettings();
        }

        /// <summary>
        /// Names every property that reads from the setting object, plus the split collection. A
        /// property added to this class must be listed here too, or its control keeps showing the
        /// previous class's value after ClassChange. Because the names are string literals, a
        /// misspelling compiles but refreshes nothing.
        /// </summary>
        private void NotifyClassDefaultSettings()
        {
            NotifyPropertyChanged("CountdownAudioType");
            NotifyPropertyChanged("CountdownTicks");
            NotifyPropertyChanged("CountdownTickDelaySeconds");
            NotifyPropertyChanged("IsStartDelayRandom");
            NotifyPropertyChanged("StartDelayRandomFromSeconds");
            NotifyPropertyChanged("StartDelayRandomToSeconds");
            NotifyPropertyChanged("StartDelaySeconds");

            NotifyPropertyChanged("LapMode");
            NotifyPropertyChanged("MinimumLapTimeSeconds");
            NotifyPropertyChanged("MaximumLapTimeSeconds");

            NotifyPropertyChanged("HeadsUpFirstLapType");
            NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");
            NotifyPropertyChanged("IsClockPausedUnderCaution");
            NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");
            NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");

            NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");

            NotifyPropertyChanged("IsBrokenDetectionEnabled");
            NotifyPropertyChanged("BrokenAfterMultiplier");
            NotifyPropertyChanged("IsAutoCompleteEnabled");
            NotifyPropertyChanged("IsAutoIsDidNotStart");
            NotifyPropertyChanged("IsAutoIsDidNotFinish");

            NotifyPropertyChanged("IsStaggeredStartCalloutAnnounced");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBeforeStartSeconds");
            NotifyPropertyChanged("StaggeredStartCalloutAudioType");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBetweenDriversSeconds");
            NotifyPropertyChanged("StaggeredFirstPassingAudioType");

            NotifyPropertyChanged("SplitEnforcementType");
            NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");
            NotifyPropertyChanged("RaceClassDefaultSplitSettingViewModels");

            NotifyPropertyChanged("IsJokerLaneCountedImmediately");
            NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");
            NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsInvalidAfterJokerLane");
            NotifyPropertyChanged("InvalidAfterJokerLaneCount");
            NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");

            NotifyPropertyChanged("PitLaneMinimumTimeSeconds");
            NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");

            NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
            NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");

            NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
            NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
        }

        #endregion

        #region Commands

        /// <summary>
        /// Built on the first read by a binding. The same instance is returned afterwards, so the
        /// handler is subscribed only once.
        /// </summary>
        public ICommand AddSectorCommand
        {
            get
            {
                if (_addSectorCommand == null)
                {
                    _addSectorCommand = new CommandStub();
                    _addSectorCommand.OnExecuting += addSectorCommand_OnExecuting;
                }

                return _addSectorCommand;
            }
        }

        private void addSectorCommand_OnExecuting(object parameter)
        {
            // A new sector is numbered one above the current highest, and gaps are not refilled.
            // With sectors 1, 2 and 4 the new one is 5. With an empty list it is 1.
            // With no class loaded there is no split collection and no stored setting to add to.
            if (_raceClassDefaultSplitSettingViewModels == null)
                return;

            // Max on an empty sequence of longs throws InvalidOperationException. The count check
            // avoids that and leaves the starting zero in place.
            long maxSectorNumber = 0;
            if (_raceClassDefaultSplitSettingViewModels.Count > 0)
            {
                // Uses the live collection, so sectors added earlier in this session count toward
                // the maximum.
                maxSectorNumber = _raceClassDefaultSplitSettingViewModels.Max(x => x.SectorNumber);
            }

            // The record is created through the data manager before its view model exists, under
            // the current setting's LID, with both numeric arguments at 0. If this call throws,
            // nothing is added to the collection.
            RaceClassDefaultSplitSetting raceClassDefaultSplitSetting = ScoringEngineGlobal.DataManager.CreateRaceClassDefaultSplitSetting(_raceClassDefaultSetting.LID, maxSectorNumber + 1, 0, 0, null);
            RaceClassDefaultSplitSettingViewModel raceClassDefaultSplitSettingViewModel = new RaceClassDefaultSplitSettingViewModel(this, raceClassDefaultSplitSetting);
            // Adds to the same collection the null check looked at. The item appends at the end,
            // which matches its position as the new highest number.
            RaceClassDefaultSplitSettingViewModels.Add(raceClassDefaultSplitSettingViewModel);
        }

        /// <summary>
        /// Built on first read, in the same way as AddSectorCommand.
        /// </summary>
        public ICommand RemoveHighestSectorCommand
        {
            get
            {
                if (_removeHighestSectorCommand == null)
                {
                    _removeHighestSectorCommand = new CommandStub();
                    _removeHighestSectorCommand.OnExecuting += removeHighestSectorCommand_OnExecuting;
                }

                return _removeHighestSectorCommand;
            }
        }

        private void removeHighestSectorCommand_OnExecuting(object parameter)
        {
            // A missing or empty collection has nothing to delete, so the command does nothing.
            if (_raceClassDefaultSplitSettingViewModels == null || _raceClassDefaultSplitSettingViewModels.Count == 0)
                return;

            // Picks by SectorNumber value, not list position: with sectors 1, 2 and 4 it picks 4.
            // If two items share the highest number, OrderByDescending is stable, so the one
            // earlier in the list is picked.
            RaceClassDefaultSplitSettingViewModel toDeleteViewModel = _raceClassDefaultSplitSettingViewModels
                .OrderByDescending(x => x.SectorNumber)
                .FirstOrDefault();

            if (toDeleteViewModel == null)
                return;

            // Only Delete is called here. This method does not remove the item from the collection
            // itself.
            toDeleteViewModel.Delete();
        }

        /// <summary>
        /// Reloads on every ClassChange. The previous class's setting object and split view models
        /// are dropped from this view model and rebuilt from storage.
        /// </summary>
        private void _raceClassViewModel_ClassChange(object sender, EventArgs e)
        {
            LoadClassDefaultSettings();
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns empty, so there is never an object-level error. All checks run per property
        /// through the indexer.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Bindings with validation call this with a property name. It delegates to
        /// ValidateProperty, which is public so other code can run the same check.
        /// </summary>
        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// An empty string means valid. Both bounds test the same condition, so an inverted range
        /// flags both fields with different messages. For example, From 12 and To 10 report on
        /// both, while From 10 and To 10 pass.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string errorMessage = string.Empty;

            // Any other name, including null, matches no case and returns empty, so no other
            // setting is range-checked.
            switch (propertyName)
            {
                case "StartDelayRandomFromSeconds":
                    if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                        errorMessage = "Start delay from must be less than or equal to start delay to.";
                    break;
                case "StartDelayRandomToSeconds":
                    if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                        errorMessage = "Start delay to must be greater than or equal to start delay from.";
                    break;
            }

            return errorMessage;
        }

        #endregion
    }
}
