using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Class Classes view.
    /// </summary>
    public class EventClassesViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private Variables

        /// <summary>
        /// The event view model
        /// </summary>
        private EventViewModel _eventViewModel;

        /// <summary>
        /// The event race class settings visible
        /// </summary>
        private bool _eventRaceClassSettingsVisible;

        /// <summary>
        /// Race class available collection
        /// </summary>
        private ObservableCollection<EventClassAvailableViewModel> _raceClassesAvailable;

        /// <summary>
        /// The is multiple race classes available selected
        /// </summary>
        private bool _isMultipleRaceClassesAvailableSelected;

        /// <summary>
        /// The race classes available selected race class
        /// </summary>
        private EventClassAvailableViewModel _raceClassesAvailableSelectedRaceClass;

        /// <summary>
        /// Race class in event collection
        /// </summary>
        private ObservableCollection<EventClassInEventViewModel> _eventClassInEventViewModels;

        /// <summary>
        /// The selected event class in event view model
        /// </summary>
        private EventClassInEventViewModel _selectedEventClassInEventViewModel;

        /// <summary>
        /// The event race class setting
        /// </summary>
        private EventRaceClassSetting _eventRaceClassSetting;

        /// <summary>
        /// The event class settings split settings collection
        /// </summary>
        private ObservableCollection<EventRaceClassSplitSettingViewModel> _eventRaceClassSplitSettingViewModels;

        /// <summary>
        /// Classes tab index.
        /// </summary>
        private int _tabIndex;

        /// <summary>
        /// The is super pole settings visible
        /// </summary>
        private bool _isSuperPoleSettingsVisible;

        /// <summary>
        /// The is last chance qualifier settings visible
        /// </summary>
        private bool _isLastChanceQualifierSettingsVisible;

        /// <summary>
        /// The event race class selection setting main view models
        /// </summary>
        private ObservableCollection<EventRaceClassSelectionSettingMainViewModel> _eventRaceClassMainSettingViewModels;

        /// <summary>
        /// The add class command
        /// </summary>
        private CommandStub _addClassCommand;

        /// <summary>
        /// The remove class command
        /// </summary>
        private CommandStub _removeClassCommand;

        /// <summary>
        /// The add main command
        /// </summary>
        private CommandStub _addMainCommand;

        /// <summary>
        /// The remove lowest main command
        /// </summary>
        private CommandStub _removeLowestMainCommand;

        /// <summary>
        /// The add sector command
        /// </summary>
        private CommandStub _addSectorCommand;

        /// <summary>
        /// The remove highest sector command
        /// </summary>
        private CommandStub _removeHighestSectorCommand;

        #endregion Private Variables

        #region Public Properties

        public bool EventRaceClassSettingsVisible
        {
            get
            {
                return _eventRaceClassSettingsVisible;
            }
            set
            {
                if (_eventRaceClassSettingsVisible != value)
                {
                    _eventRaceClassSettingsVisible = value;
                    NotifyPropertyChanged("EventRaceClassSettingsVisible");
                }
            }
        }

        public ObservableCollection<EventClassAvailableViewModel> RaceClassesAvailable
        {
            get { return _raceClassesAvailable; }
            set
            {
                if (_raceClassesAvailable != value)
                {
                    _raceClassesAvailable = value;
                    NotifyPropertyChanged("RaceClassesAvailable");
                }
            }
        }

        public bool IsMultipleRaceClassesAvailableSelected
        {
            get
            {
                return _isMultipleRaceClassesAvailableSelected;
            }
            set
            {
                if (_isMultipleRaceClassesAvailableSelected != value)
                {
                    _isMultipleRaceClassesAvailableSelected = value;
                    NotifyPropertyChanged("IsMultipleRaceClassesAvailableSelected");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected class available.
        /// </summary>
        /// <value>The selected class available.</value>
        public EventClassAvailableViewModel RaceClassesAvailableSelectedRaceClass
        {
            get
            {
                return _raceClassesAvailableSelectedRaceClass;
            }
            set
            {
                if (_raceClassesAvailableSelectedRaceClass != value)
                {
                    _raceClassesAvailableSelectedRaceClass = value;
                    NotifyPropertyChanged("RaceClassesAvailableSelectedRaceClass");
                }
            }
        }

        public ObservableCollection<EventClassInEventViewModel> EventClassInEventViewModels
        {
            get
            {
                return _eventClassInEventViewModels;
            }
            set
            {
                if (_eventClassInEventViewModels != value)
                {
                    _eventClassInEventViewModels = value;
                    NotifyPropertyChanged("EventClassInEventViewModels");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected class in event.
        /// </summary>
        /// <value>The selected class in event.</value>
        public EventClassInEventViewModel SelectedEventClassInEventViewModel
        {
            get { return _selectedEventClassInEventViewModel; }
            set
            {
                if (_selectedEventClassInEventViewModel != value)
                {
                    _selectedEventClassInEventViewModel = value;
                    NotifyPropertyChanged("SelectedEventClassInEventViewModel");

                    // Clearing the selection hides the settings panel and leaves the last loaded
                    // setting in place. Selecting a class loads that class's setting before
                    // IsMainTypeEnabled is raised, because that value depends on the selected
                    // class.
                    if (_selectedEventClassInEventViewModel == null)
                    {
                        EventRaceClassSettingsVisible = false;
                    }
                    else
                    {
                        LoadEventClassSettingsMains();
                    }

                    NotifyPropertyChanged("IsMainTypeEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the tab.
        /// </summary>
        /// <value>The index of the tab.</value>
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

        #region /// Event Class Settings

        /// <summary>
        /// Gets or sets the lap mode.
        /// </summary>
        /// <value>The lap mode.</value>
        public LapMode LapMode
        {
            get
            {
                return _eventRaceClassSetting.LapMode;
            }
            set
            {
                // Every setting setter follows the same steps: change only when the value differs,
                // update the setting, notify, save it, then raise the settings-change event for
                // this setting's LID so other screens reload it. Setting the same value does
                // nothing.
                if (_eventRaceClassSetting.LapMode != value)
                {
                    _eventRaceClassSetting.LapMode = value;
                    NotifyPropertyChanged("LapMode");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum lap time seconds.
        /// </summary>
        /// <value>The minimum lap time seconds.</value>
        public decimal MinimumLapTimeSeconds
        {
            get
            {
                return _eventRaceClassSetting.MinimumLapTimeSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.MinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.MinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("MinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum lap time seconds.
        /// </summary>
        /// <value>The maximum lap time seconds.</value>
        public decimal MaximumLapTimeSeconds
        {
            get
            {
                return _eventRaceClassSetting.MaximumLapTimeSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.MaximumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.MaximumLapTimeSeconds = value;
                    NotifyPropertyChanged("MaximumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the heads up first lap.
        /// </summary>
        /// <value>The type of the heads up first lap.</value>
        public TorteRex.TimingEngine.Enums.HeadsUpFirstLapType HeadsUpFirstLapType
        {
            get
            {
                return _eventRaceClassSetting.HeadsUpFirstLapType;
            }
            set
            {
                if (_eventRaceClassSetting.HeadsUpFirstLapType != value)
                {
                    _eventRaceClassSetting.HeadsUpFirstLapType = value;
                    NotifyPropertyChanged("HeadsUpFirstLapType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the heads up first lap alternative minimum lap time seconds.
        /// </summary>
        /// <value>The heads up first lap alternative minimum lap time seconds.</value>
        public decimal HeadsUpFirstLapAlternativeMinimumLapTimeSeconds
        {
            get
            {
                return _eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is calculated heads up hole shot time.
        /// </summary>
        /// <value>The is calculated heads up hole shot time.</value>
        public bool IsHeadsUpHoleShotTimeCalculated
        {
            get
            {
                return _eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated;
            }
            set
            {
                if (_eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated != value)
                {
                    _eventRaceClassSetting.IsHeadsUpHoleShotTimeCalculated = value;
                    NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is clock paused under caution.
        /// </summary>
        /// <value>The is clock paused under caution.</value>
        public bool IsClockPausedUnderCaution
        {
            get
            {
                return _eventRaceClassSetting.IsClockPausedUnderCaution;
            }
            set
            {
                if (_eventRaceClassSetting.IsClockPausedUnderCaution != value)
                {
                    _eventRaceClassSetting.IsClockPausedUnderCaution = value;
                    NotifyPropertyChanged("IsClockPausedUnderCaution");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is passing allowed during yellow flag.
        /// </summary>
        /// <value>The is passing allowed during yellow flag.</value>
        public bool IsPassingAllowedDuringYellowFlag
        {
            get
            {
                return _eventRaceClassSetting.IsPassingAllowedDuringYellowFlag;
            }
            set
            {
                if (_eventRaceClassSetting.IsPassingAllowedDuringYellowFlag != value)
                {
                    _eventRaceClassSetting.IsPassingAllowedDuringYellowFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is passing allowed during red flag.
        /// </summary>
        /// <value>The is passing allowed during red flag.</value>
        public bool IsPassingAllowedDuringRedFlag
        {
            get
            {
                return _eventRaceClassSetting.IsPassingAllowedDuringRedFlag;
            }
            set
            {
                if (_eventRaceClassSetting.IsPassingAllowedDuringRedFlag != value)
                {
                    _eventRaceClassSetting.IsPassingAllowedDuringRedFlag = value;
                    NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is staggered start first lap allowed in statistics.
        /// </summary>
        /// <value>The is staggered start first lap allowed in statistics.</value>
        public bool IsStaggeredStartFirstLapAllowedInStatistics
        {
            get
            {
                return _eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics;
            }
            set
            {
                if (_eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics != value)
                {
                    _eventRaceClassSetting.IsStaggeredStartFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is heads up first lap allowed in statistics.
        /// </summary>
        /// <value>The is heads up first lap allowed in statistics.</value>
        public bool IsHeadsUpFirstLapAllowedInStatistics
        {
            get
            {
                return _eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics;
            }
            set
            {
                if (_eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics != value)
                {
                    _eventRaceClassSetting.IsHeadsUpFirstLapAllowedInStatistics = value;
                    NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is caution laps allowed in statistics.
        /// </summary>
        /// <value>The is caution laps allowed in statistics.</value>
        public bool IsCautionLapsAllowedInStatistics
        {
            get
            {
                return _eventRaceClassSetting.IsCautionLapsAllowedInStatistics;
            }
            set
            {
                if (_eventRaceClassSetting.IsCautionLapsAllowedInStatistics != value)
                {
                    _eventRaceClassSetting.IsCautionLapsAllowedInStatistics = value;
                    NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is broken detection enabled.
        /// </summary>
        /// <value>The is broken detection enabled.</value>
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
                    NotifyPropertyChanged("IsBrokenDetectionEnabled");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the broken after multiplier.
        /// </summary>
        /// <value>The broken after multiplier.</value>
        public decimal BrokenAfterMultiplier
        {
            get
            {
                return _eventRaceClassSetting.BrokenAfterMultiplier;
            }
            set
            {
                if (_eventRaceClassSetting.BrokenAfterMultiplier != value)
                {
                    _eventRaceClassSetting.BrokenAfterMultiplier = value;
                    NotifyPropertyChanged("BrokenAfterMultiplier");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is automatic complete enabled.
        /// </summary>
        /// <value>The is automatic complete enabled.</value>
        public bool IsAutoCompleteEnabled
        {
            get
            {
                return _eventRaceClassSetting.IsAutoCompleteEnabled;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoCompleteEnabled != value)
                {
                    _eventRaceClassSetting.IsAutoCompleteEnabled = value;
                    NotifyPropertyChanged("IsAutoCompleteEnabled");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is automatic is did not start.
        /// </summary>
        /// <value>The is automatic is did not start.</value>
        public bool IsAutoIsDidNotStart
        {
            get
            {
                return _eventRaceClassSetting.IsAutoIsDidNotStart;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoIsDidNotStart != value)
                {
                    _eventRaceClassSetting.IsAutoIsDidNotStart = value;
                    NotifyPropertyChanged("IsAutoIsDidNotStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is automatic is did not finish.
        /// </summary>
        /// <value>The is automatic is did not finish.</value>
        public bool IsAutoIsDidNotFinish
        {
            get
            {
                return _eventRaceClassSetting.IsAutoIsDidNotFinish;
            }
            set
            {
                if (_eventRaceClassSetting.IsAutoIsDidNotFinish != value)
                {
                    _eventRaceClassSetting.IsAutoIsDidNotFinish = value;
                    NotifyPropertyChanged("IsAutoIsDidNotFinish");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice start.
        /// </summary>
        /// <value>The type of the practice start.</value>
        public TorteRex.TimingEngine.Enums.StartType PracticeStartType
        {
            get { return _eventRaceClassSetting.PracticeStartType; }
            set
            {
                if (_eventRaceClassSetting.PracticeStartType != value)
                {
                    _eventRaceClassSetting.PracticeStartType = value;
                    NotifyPropertyChanged("PracticeStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice forced start.
        /// </summary>
        /// <value>The is practice forced start.</value>
        public bool IsPracticeForcedStart
        {
            get { return _eventRaceClassSetting.IsPracticeForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeForcedStart != value)
                {
                    _eventRaceClassSetting.IsPracticeForcedStart = value;
                    NotifyPropertyChanged("IsPracticeForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice multiple transponders allowed.
        /// </summary>
        /// <value>The is practice multiple transponders allowed.</value>
        public bool IsPracticeMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsPracticeMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsPracticeMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice length.
        /// </summary>
        /// <value>The type of the practice length.</value>
        public TorteRex.TimingEngine.Enums.LengthType PracticeLengthType
        {
            get { return _eventRaceClassSetting.PracticeLengthType; }
            set
            {
                if (_eventRaceClassSetting.PracticeLengthType != value)
                {
                    _eventRaceClassSetting.PracticeLengthType = value;
                    NotifyPropertyChanged("PracticeLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the practice number of drivers per race.
        /// </summary>
        /// <value>The practice number of drivers per race.</value>
        public long PracticeNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.PracticeNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.PracticeNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.PracticeNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("PracticeNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the practice length seconds.
        /// </summary>
        /// <value>The practice length seconds.</value>
        public long PracticeLengthSeconds
        {
            get { return _eventRaceClassSetting.PracticeLengthSeconds; }
            set
            {
                if (_eventRaceClassSetting.PracticeLengthSeconds != value)
                {
                    _eventRaceClassSetting.PracticeLengthSeconds = value;
                    NotifyPropertyChanged("PracticeLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    // Changing a session length also queues the event's races for the cloud,
                    // because race length is part of the published race data. This applies to the
                    // seconds and laps of every session and of the main defaults.
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the practice length laps.
        /// </summary>
        /// <value>The practice length laps.</value>
        public long PracticeLengthLaps
        {
            get { return _eventRaceClassSetting.PracticeLengthLaps; }
            set
            {
                if (_eventRaceClassSetting.PracticeLengthLaps != value)
                {
                    _eventRaceClassSetting.PracticeLengthLaps = value;
                    NotifyPropertyChanged("PracticeLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice lap limit.
        /// </summary>
        /// <value>The is practice lap limit.</value>
        public bool IsPracticeLapLimit
        {
            get { return _eventRaceClassSetting.IsPracticeLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeLapLimit != value)
                {
                    _eventRaceClassSetting.IsPracticeLapLimit = value;
                    NotifyPropertyChanged("IsPracticeLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the practice lap limit count.
        /// </summary>
        /// <value>The practice lap limit count.</value>
        public long PracticeLapLimitCount
        {
            get { return _eventRaceClassSetting.PracticeLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.PracticeLapLimitCount != value)
                {
                    _eventRaceClassSetting.PracticeLapLimitCount = value;
                    NotifyPropertyChanged("PracticeLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice allow laps after time expires.
        /// </summary>
        /// <value>The is practice allow laps after time expires.</value>
        public bool IsPracticeAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsPracticeAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsPracticeAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the practice allow laps after time expires count.
        /// </summary>
        /// <value>The practice allow laps after time expires count.</value>
        public long PracticeAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.PracticeAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("PracticeAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice final lap after leader finishes.
        /// </summary>
        /// <value>The is practice final lap after leader finishes.</value>
        public bool IsPracticeFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsPracticeFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsPracticeFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice race class sorting.
        /// </summary>
        /// <value>The type of the practice race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType PracticeRaceClassSortingType
        {
            get { return _eventRaceClassSetting.PracticeRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.PracticeRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.PracticeRaceClassSortingType = value;
                    NotifyPropertyChanged("PracticeRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice using finish race class sorting.
        /// </summary>
        /// <value>The is practice using finish race class sorting.</value>
        public bool IsPracticeUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsPracticeUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsPracticeUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice finish race class sorting.
        /// </summary>
        /// <value>The type of the practice finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType PracticeFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.PracticeFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.PracticeFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.PracticeFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("PracticeFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice sorting.
        /// </summary>
        /// <value>The type of the practice sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType PracticeSortingType
        {
            get { return _eventRaceClassSetting.PracticeSortingType; }
            set
            {
                if (_eventRaceClassSetting.PracticeSortingType != value)
                {
                    _eventRaceClassSetting.PracticeSortingType = value;
                    NotifyPropertyChanged("PracticeSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is practice using finish sorting.
        /// </summary>
        /// <value>The is practice using finish sorting.</value>
        public bool IsPracticeUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsPracticeUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsPracticeUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsPracticeUsingFinishSorting = value;
                    NotifyPropertyChanged("IsPracticeUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the practice finish sorting.
        /// </summary>
        /// <value>The type of the practice finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType PracticeFinishSortingType
        {
            get { return _eventRaceClassSetting.PracticeFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.PracticeFinishSortingType != value)
                {
                    _eventRaceClassSetting.PracticeFinishSortingType = value;
                    NotifyPropertyChanged("PracticeFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding start.
        /// </summary>
        /// <value>The type of the seeding start.</value>
        public TorteRex.TimingEngine.Enums.StartType SeedingStartType
        {
            get { return _eventRaceClassSetting.SeedingStartType; }
            set
            {
                if (_eventRaceClassSetting.SeedingStartType != value)
                {
                    _eventRaceClassSetting.SeedingStartType = value;
                    NotifyPropertyChanged("SeedingStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding forced start.
        /// </summary>
        /// <value>The is seeding forced start.</value>
        public bool IsSeedingForcedStart
        {
            get { return _eventRaceClassSetting.IsSeedingForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingForcedStart != value)
                {
                    _eventRaceClassSetting.IsSeedingForcedStart = value;
                    NotifyPropertyChanged("IsSeedingForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding multiple transponders allowed.
        /// </summary>
        /// <value>The is seeding multiple transponders allowed.</value>
        public bool IsSeedingMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsSeedingMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsSeedingMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding length.
        /// </summary>
        /// <value>The type of the seeding length.</value>
        public TorteRex.TimingEngine.Enums.LengthType SeedingLengthType
        {
            get { return _eventRaceClassSetting.SeedingLengthType; }
            set
            {
                if (_eventRaceClassSetting.SeedingLengthType != value)
                {
                    _eventRaceClassSetting.SeedingLengthType = value;
                    NotifyPropertyChanged("SeedingLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the seeding number of drivers per race.
        /// </summary>
        /// <value>The seeding number of drivers per race.</value>
        public long SeedingNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.SeedingNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.SeedingNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.SeedingNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("SeedingNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the seeding length seconds.
        /// </summary>
        /// <value>The seeding length seconds.</value>
        public long SeedingLengthSeconds
        {
            get { return _eventRaceClassSetting.SeedingLengthSeconds; }
            set
            {
                if (_eventRaceClassSetting.SeedingLengthSeconds != value)
                {
                    _eventRaceClassSetting.SeedingLengthSeconds = value;
                    NotifyPropertyChanged("SeedingLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the seeding length laps.
        /// </summary>
        /// <value>The seeding length laps.</value>
        public long SeedingLengthLaps
        {
            get { return _eventRaceClassSetting.SeedingLengthLaps; }
            set
            {
                if (_eventRaceClassSetting.SeedingLengthLaps != value)
                {
                    _eventRaceClassSetting.SeedingLengthLaps = value;
                    NotifyPropertyChanged("SeedingLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding lap limit.
        /// </summary>
        /// <value>The is seeding lap limit.</value>
        public bool IsSeedingLapLimit
        {
            get { return _eventRaceClassSetting.IsSeedingLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingLapLimit != value)
                {
                    _eventRaceClassSetting.IsSeedingLapLimit = value;
                    NotifyPropertyChanged("IsSeedingLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the seeding lap limit count.
        /// </summary>
        /// <value>The seeding lap limit count.</value>
        public long SeedingLapLimitCount
        {
            get { return _eventRaceClassSetting.SeedingLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.SeedingLapLimitCount != value)
                {
                    _eventRaceClassSetting.SeedingLapLimitCount = value;
                    NotifyPropertyChanged("SeedingLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding allow laps after time expires.
        /// </summary>
        /// <value>The is seeding allow laps after time expires.</value>
        public bool IsSeedingAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsSeedingAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsSeedingAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the seeding allow laps after time expires count.
        /// </summary>
        /// <value>The seeding allow laps after time expires count.</value>
        public long SeedingAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.SeedingAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("SeedingAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding final lap after leader finishes.
        /// </summary>
        /// <value>The is seeding final lap after leader finishes.</value>
        public bool IsSeedingFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsSeedingFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsSeedingFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding race class sorting.
        /// </summary>
        /// <value>The type of the seeding race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType SeedingRaceClassSortingType
        {
            get { return _eventRaceClassSetting.SeedingRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.SeedingRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.SeedingRaceClassSortingType = value;
                    NotifyPropertyChanged("SeedingRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding using finish race class sorting.
        /// </summary>
        /// <value>The is seeding using finish race class sorting.</value>
        public bool IsSeedingUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsSeedingUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsSeedingUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding finish race class sorting.
        /// </summary>
        /// <value>The type of the seeding finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType SeedingFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.SeedingFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.SeedingFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.SeedingFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("SeedingFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding sorting.
        /// </summary>
        /// <value>The type of the seeding sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType SeedingSortingType
        {
            get { return _eventRaceClassSetting.SeedingSortingType; }
            set
            {
                if (_eventRaceClassSetting.SeedingSortingType != value)
                {
                    _eventRaceClassSetting.SeedingSortingType = value;
                    NotifyPropertyChanged("SeedingSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is seeding using finish sorting.
        /// </summary>
        /// <value>The is seeding using finish sorting.</value>
        public bool IsSeedingUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsSeedingUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsSeedingUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsSeedingUsingFinishSorting = value;
                    NotifyPropertyChanged("IsSeedingUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the seeding finish sorting.
        /// </summary>
        /// <value>The type of the seeding finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType SeedingFinishSortingType
        {
            get { return _eventRaceClassSetting.SeedingFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.SeedingFinishSortingType != value)
                {
                    _eventRaceClassSetting.SeedingFinishSortingType = value;
                    NotifyPropertyChanged("SeedingFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying start.
        /// </summary>
        /// <value>The type of the qualifying start.</value>
        public TorteRex.TimingEngine.Enums.StartType QualifyingStartType
        {
            get { return _eventRaceClassSetting.QualifyingStartType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingStartType != value)
                {
                    _eventRaceClassSetting.QualifyingStartType = value;
                    NotifyPropertyChanged("QualifyingStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying forced start.
        /// </summary>
        /// <value>The is qualifying forced start.</value>
        public bool IsQualifyingForcedStart
        {
            get { return _eventRaceClassSetting.IsQualifyingForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingForcedStart != value)
                {
                    _eventRaceClassSetting.IsQualifyingForcedStart = value;
                    NotifyPropertyChanged("IsQualifyingForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying multiple transponders allowed.
        /// </summary>
        /// <value>The is qualifying multiple transponders allowed.</value>
        public bool IsQualifyingMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsQualifyingMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsQualifyingMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying length.
        /// </summary>
        /// <value>The type of the qualifying length.</value>
        public TorteRex.TimingEngine.Enums.LengthType QualifyingLengthType
        {
            get { return _eventRaceClassSetting.QualifyingLengthType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingLengthType != value)
                {
                    _eventRaceClassSetting.QualifyingLengthType = value;
                    NotifyPropertyChanged("QualifyingLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the qualifying number of drivers per race.
        /// </summary>
        /// <value>The qualifying number of drivers per race.</value>
        public long QualifyingNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.QualifyingNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.QualifyingNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.QualifyingNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("QualifyingNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the qualifying length seconds.
        /// </summary>
        /// <value>The qualifying length seconds.</value>
        public long QualifyingLengthSeconds
        {
            get { return _eventRaceClassSetting.QualifyingLengthSeconds; }
            set
            {
                if (_eventRaceClassSetting.QualifyingLengthSeconds != value)
                {
                    _eventRaceClassSetting.QualifyingLengthSeconds = value;
                    NotifyPropertyChanged("QualifyingLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the qualifying length laps.
        /// </summary>
        /// <value>The qualifying length laps.</value>
        public long QualifyingLengthLaps
        {
            get { return _eventRaceClassSetting.QualifyingLengthLaps; }
            set
            {
                if (_eventRaceClassSetting.QualifyingLengthLaps != value)
                {
                    _eventRaceClassSetting.QualifyingLengthLaps = value;
                    NotifyPropertyChanged("QualifyingLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying lap limit.
        /// </summary>
        /// <value>The is qualifying lap limit.</value>
        public bool IsQualifyingLapLimit
        {
            get { return _eventRaceClassSetting.IsQualifyingLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingLapLimit != value)
                {
                    _eventRaceClassSetting.IsQualifyingLapLimit = value;
                    NotifyPropertyChanged("IsQualifyingLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the qualifying lap limit count.
        /// </summary>
        /// <value>The qualifying lap limit count.</value>
        public long QualifyingLapLimitCount
        {
            get { return _eventRaceClassSetting.QualifyingLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.QualifyingLapLimitCount != value)
                {
                    _eventRaceClassSetting.QualifyingLapLimitCount = value;
                    NotifyPropertyChanged("QualifyingLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying allow laps after time expires.
        /// </summary>
        /// <value>The is qualifying allow laps after time expires.</value>
        public bool IsQualifyingAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsQualifyingAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsQualifyingAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the qualifying allow laps after time expires count.
        /// </summary>
        /// <value>The qualifying allow laps after time expires count.</value>
        public long QualifyingAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.QualifyingAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("QualifyingAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying final lap after leader finishes.
        /// </summary>
        /// <value>The is qualifying final lap after leader finishes.</value>
        public bool IsQualifyingFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsQualifyingFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsQualifyingFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying race class sorting.
        /// </summary>
        /// <value>The type of the qualifying race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType QualifyingRaceClassSortingType
        {
            get { return _eventRaceClassSetting.QualifyingRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.QualifyingRaceClassSortingType = value;
                    NotifyPropertyChanged("QualifyingRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying using finish race class sorting.
        /// </summary>
        /// <value>The is qualifying using finish race class sorting.</value>
        public bool IsQualifyingUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsQualifyingUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsQualifyingUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying finish race class sorting.
        /// </summary>
        /// <value>The type of the qualifying finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType QualifyingFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.QualifyingFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.QualifyingFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("QualifyingFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying sorting.
        /// </summary>
        /// <value>The type of the qualifying sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType QualifyingSortingType
        {
            get { return _eventRaceClassSetting.QualifyingSortingType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingSortingType != value)
                {
                    _eventRaceClassSetting.QualifyingSortingType = value;
                    NotifyPropertyChanged("QualifyingSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is qualifying using finish sorting.
        /// </summary>
        /// <value>The is qualifying using finish sorting.</value>
        public bool IsQualifyingUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsQualifyingUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsQualifyingUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsQualifyingUsingFinishSorting = value;
                    NotifyPropertyChanged("IsQualifyingUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the qualifying finish sorting.
        /// </summary>
        /// <value>The type of the qualifying finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType QualifyingFinishSortingType
        {
            get { return _eventRaceClassSetting.QualifyingFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.QualifyingFinishSortingType != value)
                {
                    _eventRaceClassSetting.QualifyingFinishSortingType = value;
                    NotifyPropertyChanged("QualifyingFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is super pole settings visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is super pole settings visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuperPoleSettingsVisible
        {
            get { return _isSuperPoleSettingsVisible; }
            set
            {
                if (_isSuperPoleSettingsVisible != value)
                {
                    _isSuperPoleSettingsVisible = value;
                    NotifyPropertyChanged("IsSuperPoleSettingsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole start.
        /// </summary>
        /// <value>The type of the super pole start.</value>
        public TorteRex.TimingEngine.Enums.StartType SuperPoleStartType
        {
            get { return _eventRaceClassSetting.SuperPoleStartType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleStartType != value)
                {
                    _eventRaceClassSetting.SuperPoleStartType = value;
                    NotifyPropertyChanged("SuperPoleStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole forced start.
        /// </summary>
        /// <value>The is super pole forced start.</value>
        public bool IsSuperPoleForcedStart
        {
            get { return _eventRaceClassSetting.IsSuperPoleForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleForcedStart != value)
                {
                    _eventRaceClassSetting.IsSuperPoleForcedStart = value;
                    NotifyPropertyChanged("IsSuperPoleForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole multiple transponders allowed.
        /// </summary>
        /// <value>The is super pole multiple transponders allowed.</value>
        public bool IsSuperPoleMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsSuperPoleMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsSuperPoleMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole length.
        /// </summary>
        /// <value>The type of the super pole length.</value>
        public TorteRex.TimingEngine.Enums.LengthType SuperPoleLengthType
        {
            get { return _eventRaceClassSetting.SuperPoleLengthType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleLengthType != value)
                {
                    _eventRaceClassSetting.SuperPoleLengthType = value;
                    NotifyPropertyChanged("SuperPoleLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the super pole number of drivers per race.
        /// </summary>
        /// <value>The super pole number of drivers per race.</value>
        public long SuperPoleNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.SuperPoleNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.SuperPoleNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("SuperPoleNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the super pole length seconds.
        /// </summary>
        /// <value>The super pole length seconds.</value>
        public long SuperPoleLengthSeconds
        {
            get { return _eventRaceClassSetting.SuperPoleLengthSeconds; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleLengthSeconds != value)
                {
                    _eventRaceClassSetting.SuperPoleLengthSeconds = value;
                    NotifyPropertyChanged("SuperPoleLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the super pole length laps.
        /// </summary>
        /// <value>The super pole length laps.</value>
        public long SuperPoleLengthLaps
        {
            get { return _eventRaceClassSetting.SuperPoleLengthLaps; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleLengthLaps != value)
                {
                    _eventRaceClassSetting.SuperPoleLengthLaps = value;
                    NotifyPropertyChanged("SuperPoleLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole lap limit.
        /// </summary>
        /// <value>The is super pole lap limit.</value>
        public bool IsSuperPoleLapLimit
        {
            get { return _eventRaceClassSetting.IsSuperPoleLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleLapLimit != value)
                {
                    _eventRaceClassSetting.IsSuperPoleLapLimit = value;
                    NotifyPropertyChanged("IsSuperPoleLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the super pole lap limit count.
        /// </summary>
        /// <value>The super pole lap limit count.</value>
        public long SuperPoleLapLimitCount
        {
            get { return _eventRaceClassSetting.SuperPoleLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleLapLimitCount != value)
                {
                    _eventRaceClassSetting.SuperPoleLapLimitCount = value;
                    NotifyPropertyChanged("SuperPoleLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole allow laps after time expires.
        /// </summary>
        /// <value>The is super pole allow laps after time expires.</value>
        public bool IsSuperPoleAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsSuperPoleAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsSuperPoleAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the super pole allow laps after time expires count.
        /// </summary>
        /// <value>The super pole allow laps after time expires count.</value>
        public long SuperPoleAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.SuperPoleAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("SuperPoleAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole final lap after leader finishes.
        /// </summary>
        /// <value>The is super pole final lap after leader finishes.</value>
        public bool IsSuperPoleFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsSuperPoleFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsSuperPoleFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole race class sorting.
        /// </summary>
        /// <value>The type of the super pole race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType SuperPoleRaceClassSortingType
        {
            get { return _eventRaceClassSetting.SuperPoleRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.SuperPoleRaceClassSortingType = value;
                    NotifyPropertyChanged("SuperPoleRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole using finish race class sorting.
        /// </summary>
        /// <value>The is super pole using finish race class sorting.</value>
        public bool IsSuperPoleUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsSuperPoleUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsSuperPoleUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole finish race class sorting.
        /// </summary>
        /// <value>The type of the super pole finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType SuperPoleFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.SuperPoleFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.SuperPoleFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("SuperPoleFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole sorting.
        /// </summary>
        /// <value>The type of the super pole sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType SuperPoleSortingType
        {
            get { return _eventRaceClassSetting.SuperPoleSortingType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleSortingType != value)
                {
                    _eventRaceClassSetting.SuperPoleSortingType = value;
                    NotifyPropertyChanged("SuperPoleSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is super pole using finish sorting.
        /// </summary>
        /// <value>The is super pole using finish sorting.</value>
        public bool IsSuperPoleUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsSuperPoleUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsSuperPoleUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsSuperPoleUsingFinishSorting = value;
                    NotifyPropertyChanged("IsSuperPoleUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the super pole finish sorting.
        /// </summary>
        /// <value>The type of the super pole finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType SuperPoleFinishSortingType
        {
            get { return _eventRaceClassSetting.SuperPoleFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.SuperPoleFinishSortingType != value)
                {
                    _eventRaceClassSetting.SuperPoleFinishSortingType = value;
                    NotifyPropertyChanged("SuperPoleFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is last chance qualifier settings visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is last chance qualifier settings visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsLastChanceQualifierSettingsVisible
        {
            get { return _isLastChanceQualifierSettingsVisible; }
            set
            {
                if (_isLastChanceQualifierSettingsVisible != value)
                {
                    _isLastChanceQualifierSettingsVisible = value;
                    NotifyPropertyChanged("IsLastChanceQualifierSettingsVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier start.
        /// </summary>
        /// <value>The type of the last chance qualifier start.</value>
        public TorteRex.TimingEngine.Enums.StartType LastChanceQualifierStartType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierStartType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierStartType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierStartType = value;
                    NotifyPropertyChanged("LastChanceQualifierStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier forced start.
        /// </summary>
        /// <value>The is last chance qualifier forced start.</value>
        public bool IsLastChanceQualifierForcedStart
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierForcedStart != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierForcedStart = value;
                    NotifyPropertyChanged("IsLastChanceQualifierForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier multiple transponders allowed.
        /// </summary>
        /// <value>The is last chance qualifier multiple transponders allowed.</value>
        public bool IsLastChanceQualifierMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsLastChanceQualifierMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier length.
        /// </summary>
        /// <value>The type of the last chance qualifier length.</value>
        public TorteRex.TimingEngine.Enums.LengthType LastChanceQualifierLengthType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierLengthType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierLengthType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierLengthType = value;
                    NotifyPropertyChanged("LastChanceQualifierLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last chance qualifier number of drivers per race.
        /// </summary>
        /// <value>The last chance qualifier number of drivers per race.</value>
        public long LastChanceQualifierNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("LastChanceQualifierNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last chance qualifier length seconds.
        /// </summary>
        /// <value>The last chance qualifier length seconds.</value>
        public long LastChanceQualifierLengthSeconds
        {
            get { return _eventRaceClassSetting.LastChanceQualifierLengthSeconds; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierLengthSeconds != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierLengthSeconds = value;
                    NotifyPropertyChanged("LastChanceQualifierLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last chance qualifier length laps.
        /// </summary>
        /// <value>The last chance qualifier length laps.</value>
        public long LastChanceQualifierLengthLaps
        {
            get { return _eventRaceClassSetting.LastChanceQualifierLengthLaps; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierLengthLaps != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierLengthLaps = value;
                    NotifyPropertyChanged("LastChanceQualifierLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier lap limit.
        /// </summary>
        /// <value>The is last chance qualifier lap limit.</value>
        public bool IsLastChanceQualifierLapLimit
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierLapLimit != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierLapLimit = value;
                    NotifyPropertyChanged("IsLastChanceQualifierLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last chance qualifier lap limit count.
        /// </summary>
        /// <value>The last chance qualifier lap limit count.</value>
        public long LastChanceQualifierLapLimitCount
        {
            get { return _eventRaceClassSetting.LastChanceQualifierLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierLapLimitCount != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierLapLimitCount = value;
                    NotifyPropertyChanged("LastChanceQualifierLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier allow laps after time expires.
        /// </summary>
        /// <value>The is last chance qualifier allow laps after time expires.</value>
        public bool IsLastChanceQualifierAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsLastChanceQualifierAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the last chance qualifier allow laps after time expires count.
        /// </summary>
        /// <value>The last chance qualifier allow laps after time expires count.</value>
        public long LastChanceQualifierAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("LastChanceQualifierAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier final lap after leader finishes.
        /// </summary>
        /// <value>The is last chance qualifier final lap after leader finishes.</value>
        public bool IsLastChanceQualifierFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsLastChanceQualifierFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier race class sorting.
        /// </summary>
        /// <value>The type of the last chance qualifier race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType LastChanceQualifierRaceClassSortingType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierRaceClassSortingType = value;
                    NotifyPropertyChanged("LastChanceQualifierRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier using finish race class sorting.
        /// </summary>
        /// <value>The is last chance qualifier using finish race class sorting.</value>
        public bool IsLastChanceQualifierUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsLastChanceQualifierUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier finish race class sorting.
        /// </summary>
        /// <value>The type of the last chance qualifier finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType LastChanceQualifierFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("LastChanceQualifierFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier sorting.
        /// </summary>
        /// <value>The type of the last chance qualifier sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType LastChanceQualifierSortingType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierSortingType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierSortingType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierSortingType = value;
                    NotifyPropertyChanged("LastChanceQualifierSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is last chance qualifier using finish sorting.
        /// </summary>
        /// <value>The is last chance qualifier using finish sorting.</value>
        public bool IsLastChanceQualifierUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsLastChanceQualifierUsingFinishSorting = value;
                    NotifyPropertyChanged("IsLastChanceQualifierUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the last chance qualifier finish sorting.
        /// </summary>
        /// <value>The type of the last chance qualifier finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType LastChanceQualifierFinishSortingType
        {
            get { return _eventRaceClassSetting.LastChanceQualifierFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.LastChanceQualifierFinishSortingType != value)
                {
                    _eventRaceClassSetting.LastChanceQualifierFinishSortingType = value;
                    NotifyPropertyChanged("LastChanceQualifierFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main start.
        /// </summary>
        /// <value>The type of the main start.</value>
        public TorteRex.TimingEngine.Enums.StartType MainStartType
        {
            get { return _eventRaceClassSetting.MainStartType; }
            set
            {
                if (_eventRaceClassSetting.MainStartType != value)
                {
                    _eventRaceClassSetting.MainStartType = value;
                    NotifyPropertyChanged("MainStartType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main forced start.
        /// </summary>
        /// <value>The is main forced start.</value>
        public bool IsMainForcedStart
        {
            get { return _eventRaceClassSetting.IsMainForcedStart; }
            set
            {
                if (_eventRaceClassSetting.IsMainForcedStart != value)
                {
                    _eventRaceClassSetting.IsMainForcedStart = value;
                    NotifyPropertyChanged("IsMainForcedStart");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main multiple transponders allowed.
        /// </summary>
        /// <value>The is main multiple transponders allowed.</value>
        public bool IsMainMultipleTranspondersAllowed
        {
            get { return _eventRaceClassSetting.IsMainMultipleTranspondersAllowed; }
            set
            {
                if (_eventRaceClassSetting.IsMainMultipleTranspondersAllowed != value)
                {
                    _eventRaceClassSetting.IsMainMultipleTranspondersAllowed = value;
                    NotifyPropertyChanged("IsMainMultipleTranspondersAllowed");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main length.
        /// </summary>
        /// <value>The type of the main length.</value>
        public TorteRex.TimingEngine.Enums.LengthType MainLengthType
        {
            get { return _eventRaceClassSetting.MainLengthType; }
            set
            {
                if (_eventRaceClassSetting.MainLengthType != value)
                {
                    _eventRaceClassSetting.MainLengthType = value;
                    NotifyPropertyChanged("MainLengthType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    // After the main length type is saved, each main refreshes its own display of
                    // the length type, then the races are queued for the cloud.
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);

                    // refresh the main length type on each main
                    foreach (EventRaceClassSelectionSettingMainViewModel eventRaceClassSelectionSettingMainViewModel in _eventRaceClassMainSettingViewModels)
                    {
                        eventRaceClassSelectionSettingMainViewModel.RefreshMainLengthType();
                    }

                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is main lap limit.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is main lap limit; otherwise, <c>false</c>.
        /// </value>
        public bool IsMainLapLimit
        {
            get { return _eventRaceClassSetting.IsMainLapLimit; }
            set
            {
                if (_eventRaceClassSetting.IsMainLapLimit != value)
                {
                    _eventRaceClassSetting.IsMainLapLimit = value;
                    NotifyPropertyChanged("IsMainLapLimit");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the main lap limit count.
        /// </summary>
        /// <value>The main lap limit count.</value>
        public long MainLapLimitCount
        {
            get { return _eventRaceClassSetting.MainLapLimitCount; }
            set
            {
                if (_eventRaceClassSetting.MainLapLimitCount != value)
                {
                    _eventRaceClassSetting.MainLapLimitCount = value;
                    NotifyPropertyChanged("MainLapLimitCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main allow laps after time expires.
        /// </summary>
        /// <value>The is main allow laps after time expires.</value>
        public bool IsMainAllowLapsAfterTimeExpires
        {
            get { return _eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires; }
            set
            {
                if (_eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires != value)
                {
                    _eventRaceClassSetting.IsMainAllowLapsAfterTimeExpires = value;
                    NotifyPropertyChanged("IsMainAllowLapsAfterTimeExpires");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the main allow laps after time expires count.
        /// </summary>
        /// <value>The main allow laps after time expires count.</value>
        public long MainAllowLapsAfterTimeExpiresCount
        {
            get { return _eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount; }
            set
            {
                if (_eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount != value)
                {
                    _eventRaceClassSetting.MainAllowLapsAfterTimeExpiresCount = value;
                    NotifyPropertyChanged("MainAllowLapsAfterTimeExpiresCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main final lap after leader finishes.
        /// </summary>
        /// <value>The is main final lap after leader finishes.</value>
        public bool IsMainFinalLapAfterLeaderFinishes
        {
            get { return _eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes; }
            set
            {
                if (_eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes != value)
                {
                    _eventRaceClassSetting.IsMainFinalLapAfterLeaderFinishes = value;
                    NotifyPropertyChanged("IsMainFinalLapAfterLeaderFinishes");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main race class sorting.
        /// </summary>
        /// <value>The type of the main race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType MainRaceClassSortingType
        {
            get { return _eventRaceClassSetting.MainRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.MainRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.MainRaceClassSortingType = value;
                    NotifyPropertyChanged("MainRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main using finish race class sorting.
        /// </summary>
        /// <value>The is main using finish race class sorting.</value>
        public bool IsMainUsingFinishRaceClassSorting
        {
            get { return _eventRaceClassSetting.IsMainUsingFinishRaceClassSorting; }
            set
            {
                if (_eventRaceClassSetting.IsMainUsingFinishRaceClassSorting != value)
                {
                    _eventRaceClassSetting.IsMainUsingFinishRaceClassSorting = value;
                    NotifyPropertyChanged("IsMainUsingFinishRaceClassSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main finish race class sorting.
        /// </summary>
        /// <value>The type of the main finish race class sorting.</value>
        public TorteRex.TimingEngine.Enums.RaceClassSortingType MainFinishRaceClassSortingType
        {
            get { return _eventRaceClassSetting.MainFinishRaceClassSortingType; }
            set
            {
                if (_eventRaceClassSetting.MainFinishRaceClassSortingType != value)
                {
                    _eventRaceClassSetting.MainFinishRaceClassSortingType = value;
                    NotifyPropertyChanged("MainFinishRaceClassSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main sorting.
        /// </summary>
        /// <value>The type of the main sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType MainSortingType
        {
            get { return _eventRaceClassSetting.MainSortingType; }
            set
            {
                if (_eventRaceClassSetting.MainSortingType != value)
                {
                    _eventRaceClassSetting.MainSortingType = value;
                    NotifyPropertyChanged("MainSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is main using finish sorting.
        /// </summary>
        /// <value>The is main using finish sorting.</value>
        public bool IsMainUsingFinishSorting
        {
            get { return _eventRaceClassSetting.IsMainUsingFinishSorting; }
            set
            {
                if (_eventRaceClassSetting.IsMainUsingFinishSorting != value)
                {
                    _eventRaceClassSetting.IsMainUsingFinishSorting = value;
                    NotifyPropertyChanged("IsMainUsingFinishSorting");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main finish sorting.
        /// </summary>
        /// <value>The type of the main finish sorting.</value>
        public TorteRex.TimingEngine.Enums.SortingType MainFinishSortingType
        {
            get { return _eventRaceClassSetting.MainFinishSortingType; }
            set
            {
                if (_eventRaceClassSetting.MainFinishSortingType != value)
                {
                    _eventRaceClassSetting.MainFinishSortingType = value;
                    NotifyPropertyChanged("MainFinishSortingType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is main type enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is main type enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsMainTypeEnabled
        {
            // The main type is locked once the event has a main round with active races for the
            // selected class. This keeps the type from changing under races that already exist.
            get { return !GetIfMainIsCreatedForRaceClass(); }
        }

        /// <summary>
        /// Gets or sets the type of the main.
        /// </summary>
        /// <value>The type of the main.</value>
        public MainType MainType
        {
            get { return _eventRaceClassSetting.MainType; }
            set
            {
                if (_eventRaceClassSetting.MainType != value)
                {
                    // A main type the plan does not allow is refused before anything is stored.
                    // The bound control already shows the rejected value, so MainType is raised
                    // again through the application dispatcher to make the control read the
                    // unchanged stored value and switch back.
                    if (!PlanTypeHelper.IsMainTypeAllowed(value))
                    {
                        PlanTypeHelper.ShowMainTypeNotAllowedDialog(value);

                        // The stored value was never overwritten on this path, so this captures
                        // the type that is still in force. Assigning it back changes nothing in
                        // the data.
                        var originalValue = _eventRaceClassSetting.MainType;
                        ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
                        {
                            _eventRaceClassSetting.MainType = originalValue;
                            NotifyPropertyChanged("MainType");
                        });

                        // Returning here skips the save, the reload of the mains list and the
                        // label refresh, so a refused type leaves no trace.
                        return;
                    }

                    _eventRaceClassSetting.MainType = value;
                    NotifyPropertyChanged("MainType");

                    // A Final main type always starts with a default of one main. The default is
                    // forced here and saved with the type change, so the stored setting never
                    // pairs Final with a larger default count.
                    if (_eventRaceClassSetting.MainType == MainType.Final)
                    {
                        _eventRaceClassSetting.MainDefaultNumberOfMains = 1;
                        NotifyPropertyChanged("MainDefaultNumberOfMains");
                    }

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    // The mains list depends on the type: letter mains show only rows with a
                    // Letter and Final shows only rows with a LadderFraction. It must be reloaded
                    // after the type is saved, and MainAndBelowText is raised after that because
                    // it reads the last item of this list.
                    LoadEventRaceClassMainSettingsListForMainTypeID();
                    NotifyPropertyChanged("MainAndBelowText");
                }
            }
        }

        /// <summary>
        /// Gets or sets the main ladder final seeding order.
        /// </summary>
        /// <value>The main ladder final seeding order.</value>
        public MainLadderFinalSeedingOrder MainLadderFinalSeedingOrder
        {
            get { return _eventRaceClassSetting.MainLadderFinalSeedingOrder; }
            set
            {
                if (_eventRaceClassSetting.MainLadderFinalSeedingOrder != value)
                {
                    _eventRaceClassSetting.MainLadderFinalSeedingOrder = value;

                    // This setter saves before notifying, unlike most of the others. Either order
                    // leaves the same stored value.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged("MainLadderFinalSeedingOrder");
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets the main and below text.
        /// </summary>
        /// <value>The main and below text.</value>
        public string MainAndBelowText
        {
            get
            {
                // Builds the label for the next main to be added, taken from the last main in the
                // list. With no mains it is "A " or "Final ". If the last letter main is "B", it
                // is the letter that follows "B". If the last ladder fraction is 2, it is "1/"
                // followed by the next fraction. The trailing space is part of the text.
                if (_eventRaceClassSetting.MainType == MainType.LetterMain)
                {
                    if (_eventRaceClassMainSettingViewModels == null)
                    {
                        return "A ";
                    }

                    if (_eventRaceClassMainSettingViewModels.Count == 0)
                    {
                        return "A ";
                    }
                    else
                    {
                        return RaceHelper.GetNextMainLetterAlphabetically(_eventRaceClassMainSettingViewModels[_eventRaceClassMainSettingViewModels.Count - 1].Letter) + " ";
                    }
                }
                else if (_eventRaceClassSetting.MainType == MainType.Final)
                {
                    if (_eventRaceClassMainSettingViewModels == null)
                    {
                        return "Final ";
                    }

                    if (_eventRaceClassMainSettingViewModels.Count == 0)
                    {
                        return "Final ";
                    }
                    else
                    {
                        // A last main with no ladder fraction falls back to the "Final " label
                        // rather than failing on .Value.
                        long? ladderFraction = _eventRaceClassMainSettingViewModels[_eventRaceClassMainSettingViewModels.Count - 1].LadderFraction;
                        if (ladderFraction == null)
                        {
                            return "Final ";
                        }

                        return "1/" + RaceHelper.GetNextMainLadderFraction(ladderFraction.Value).ToString() + " ";
                    }
                }

                // Main types other than LetterMain and Final get no prefix text.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the main default number of main.
        /// </summary>
        /// <value>The main default number of main.</value>
        public string MainDefaultNumberOfMains
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultNumberOfMains.ToString();
            }
            set
            {
                // long.Parse throws on empty or non-numeric text. When it throws, the stored count
                // is left unchanged. The same applies to the other string-typed count setters.
                long numberOfMains = long.Parse(value);
                if (_eventRaceClassSetting.MainDefaultNumberOfMains != numberOfMains)
                {
                    _eventRaceClassSetting.MainDefaultNumberOfMains = numberOfMains;
                    NotifyPropertyChanged("MainDefaultNumberOfMains");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the main default number of drivers.
        /// </summary>
        /// <value>The main default number of drivers.</value>
        public string MainDefaultNumberOfDrivers
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultNumberOfDrivers.ToString();
            }
            set
            {
                // The driver count is kept as text for the binding and parsed back to a number
                // here.
                long numberOfDrivers = long.Parse(value);
                if (_eventRaceClassSetting.MainDefaultNumberOfDrivers != numberOfDrivers)
                {
                    _eventRaceClassSetting.MainDefaultNumberOfDrivers = numberOfDrivers;
                    NotifyPropertyChanged("MainDefaultNumberOfDrivers");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the main default main length seconds.
        /// </summary>
        /// <value>The length of the main default main length seconds.</value>
        public long MainDefaultMainLengthSeconds
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultMainLengthSeconds;
            }
            set
            {
                if (_eventRaceClassSetting.MainDefaultMainLengthSeconds != value)
                {
                    _eventRaceClassSetting.MainDefaultMainLengthSeconds = value;
                    NotifyPropertyChanged("MainDefaultMainLengthSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);

                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the main default main length laps.
        /// </summary>
        /// <value>The length of the main default main length laps.</value>
        public string MainDefaultMainLengthLaps
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultMainLengthLaps.ToString();
            }
            set
            {
                // A change in laps also queues the races for the cloud.
                long mainLengthLaps = long.Parse(value);
                if (_eventRaceClassSetting.MainDefaultMainLengthLaps != mainLengthLaps)
                {
                    _eventRaceClassSetting.MainDefaultMainLengthLaps = mainLengthLaps;
                    NotifyPropertyChanged("MainDefaultMainLengthLaps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    CloudHelper.QueueEventRaces(ScoringEngineGlobal.DataManager, ScoringEngineGlobal.SelectedEvent.LID);

                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the main default number of bump ups.
        /// </summary>
        /// <value>The main default number of bump ups.</value>
        public string MainDefaultNumberOfBumpUps
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultNumberOfBumpUps.ToString();
            }
            set
            {
                long numberOfBumpUps = long.Parse(value);
                if (_eventRaceClassSetting.MainDefaultNumberOfBumpUps != numberOfBumpUps)
                {
                    _eventRaceClassSetting.MainDefaultNumberOfBumpUps = numberOfBumpUps;
                    NotifyPropertyChanged("MainDefaultNumberOfBumpUps");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the main default bump ups.
        /// </summary>
        /// <value>The type of the main default bump ups.</value>
        public BumpUpsType MainDefaultBumpUpsType
        {
            get
            {
                return _eventRaceClassSetting.MainDefaultBumpUpsType;
            }
            set
            {
                if (_eventRaceClassSetting.MainDefaultBumpUpsType != value)
                {
                    _eventRaceClassSetting.MainDefaultBumpUpsType = value;

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    NotifyPropertyChanged("MainDefaultBumpUpsType");
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bracket.
        /// </summary>
        /// <value>The bracket.</value>
        public BracketType BracketType
        {
            get { return _eventRaceClassSetting.BracketType; }
            set
            {
                if (_eventRaceClassSetting.BracketType != value)
                {
                    _eventRaceClassSetting.BracketType = value;
                    NotifyPropertyChanged("BracketType");

                    // The bracket settings are saved without raising the settings-change event.
                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                }
            }
        }

        /// <summary>
        /// Gets or sets the bracket number of initial races.
        /// </summary>
        /// <value>The bracket number of initial races.</value>
        public long BracketNumberOfInitialRaces
        {
            get { return _eventRaceClassSetting.BracketNumberOfInitialRaces; }
            set
            {
                if (_eventRaceClassSetting.BracketNumberOfInitialRaces != value)
                {
                    _eventRaceClassSetting.BracketNumberOfInitialRaces = value;
                    NotifyPropertyChanged("BracketNumberOfInitialRaces");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is bracket number of drivers per race visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is bracket number of drivers per race visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsBracketNumberOfDriversPerRaceVisible
        {
            // Visibility depends only on the plan, not on the selected class.
            get { return PlanTypeHelper.IsBracketNumberOfDriversPerRaceVisible(); }
        }

        /// <summary>
        /// Gets or sets the bracket number of drivers per race.
        /// </summary>
        /// <value>The bracket number of drivers per race.</value>
        public long BracketNumberOfDriversPerRace
        {
            get { return _eventRaceClassSetting.BracketNumberOfDriversPerRace; }
            set
            {
                if (_eventRaceClassSetting.BracketNumberOfDriversPerRace != value)
                {
                    _eventRaceClassSetting.BracketNumberOfDriversPerRace = value;
                    NotifyPropertyChanged("BracketNumberOfDriversPerRace");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the countdown audio.
        /// </summary>
        /// <value>The type of the countdown audio.</value>
        public CountdownAudioType CountdownAudioType
        {
            get
            {
                return _eventRaceClassSetting.CountdownAudioType;
            }
            set
            {
                if (_eventRaceClassSetting.CountdownAudioType != value)
                {
                    _eventRaceClassSetting.CountdownAudioType = value;
                    NotifyPropertyChanged("CountdownAudioType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the countdown ticks.
        /// </summary>
        /// <value>The countdown ticks.</value>
        public long CountdownTicks
        {
            get
            {
                return _eventRaceClassSetting.CountdownTicks;
            }
            set
            {
                if (_eventRaceClassSetting.CountdownTicks != value)
                {
                    _eventRaceClassSetting.CountdownTicks = value;
                    NotifyPropertyChanged("CountdownTicks");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the countdown tick delay seconds.
        /// </summary>
        /// <value>The countdown tick delay seconds.</value>
        public decimal CountdownTickDelaySeconds
        {
            get { return _eventRaceClassSetting.CountdownTickDelaySeconds; }
            set
            {
                if (_eventRaceClassSetting.CountdownTickDelaySeconds != value)
                {
                    _eventRaceClassSetting.CountdownTickDelaySeconds = value;
                    NotifyPropertyChanged("CountdownTickDelaySeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is start delay random.
        /// </summary>
        /// <value><c>true</c> if this instance is start delay random; otherwise, <c>false</c>.</value>
        public bool IsStartDelayRandom
        {
            get
            {
                return _eventRaceClassSetting.IsStartDelayRandom;
            }
            set
            {
                if (_eventRaceClassSetting.IsStartDelayRandom != value)
                {
                    _eventRaceClassSetting.IsStartDelayRandom = value;
                    NotifyPropertyChanged("IsStartDelayRandom");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the start delay random from seconds.
        /// </summary>
        /// <value>The start delay random from seconds.</value>
        public decimal StartDelayRandomFromSeconds
        {
            get { return _eventRaceClassSetting.StartDelayRandomFromSeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelayRandomFromSeconds != value)
                {
                    _eventRaceClassSetting.StartDelayRandomFromSeconds = value;
                    NotifyPropertyChanged("StartDelayRandomFromSeconds");
                    // To is raised along with From so the from-not-above-to rule is checked again
                    // on both fields. For example, moving From from 2 to 5 while To is 3 flags
                    // both fields.
                    NotifyPropertyChanged("StartDelayRandomToSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the start delay random to seconds.
        /// </summary>
        /// <value>The start delay random to seconds.</value>
        public decimal StartDelayRandomToSeconds
        {
            get { return _eventRaceClassSetting.StartDelayRandomToSeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelayRandomToSeconds != value)
                {
                    _eventRaceClassSetting.StartDelayRandomToSeconds = value;
                    NotifyPropertyChanged("StartDelayRandomToSeconds");
                    // From is raised along with To for the same reason, so the pair is validated
                    // together.
                    NotifyPropertyChanged("StartDelayRandomFromSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the start delay seconds.
        /// </summary>
        /// <value>The start delay seconds.</value>
        public decimal StartDelaySeconds
        {
            get { return _eventRaceClassSetting.StartDelaySeconds; }
            set
            {
                if (_eventRaceClassSetting.StartDelaySeconds != value)
                {
                    _eventRaceClassSetting.StartDelaySeconds = value;
                    NotifyPropertyChanged("StartDelaySeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is staggered start callout announced.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is staggered start callout announced; otherwise, <c>false</c>.
        /// </value>
        public bool IsStaggeredStartCalloutAnnounced
        {
            get { return _eventRaceClassSetting.IsStaggeredStartCalloutAnnounced; }
            set
            {
                if (_eventRaceClassSetting.IsStaggeredStartCalloutAnnounced != value)
                {
                    _eventRaceClassSetting.IsStaggeredStartCalloutAnnounced = value;
                    NotifyPropertyChanged("IsStaggeredStartCalloutAnnounced");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the staggered start callout delay before start seconds.
        /// </summary>
        /// <value>The staggered start callout delay before start seconds.</value>
        public decimal StaggeredStartCalloutDelayBeforeStartSeconds
        {
            get { return _eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds; }
            set
            {
                if (_eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds != value)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutDelayBeforeStartSeconds = value;
                    NotifyPropertyChanged("StaggeredStartCalloutDelayBeforeStartSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the staggered start callout audio type.
        /// </summary>
        /// <value>The staggered start callout audio type.</value>
        public StaggeredStartCalloutAudioType StaggeredStartCalloutAudioType
        {
            get { return _eventRaceClassSetting.StaggeredStartCalloutAudioType; }
            set
            {
                if (value != _eventRaceClassSetting.StaggeredStartCalloutAudioType)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutAudioType = value;
                    NotifyPropertyChanged("StaggeredStartCalloutAudioType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the staggered start callout delay between drivers seconds.
        /// </summary>
        /// <value>The staggered start callout delay between drivers seconds.</value>
        public decimal StaggeredStartCalloutDelayBetweenDriversSeconds
        {
            get { return _eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds; }
            set
            {
                if (_eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds != value)
                {
                    _eventRaceClassSetting.StaggeredStartCalloutDelayBetweenDriversSeconds = value;
                    NotifyPropertyChanged("StaggeredStartCalloutDelayBetweenDriversSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the staggered first passing audio type.
        /// </summary>
        /// <value>The staggered first passing audio type.</value>
        public StaggeredFirstPassingAudioType StaggeredFirstPassingAudioType
        {
            get { return _eventRaceClassSetting.StaggeredFirstPassingAudioType; }
            set
            {
                if (_eventRaceClassSetting.StaggeredFirstPassingAudioType != value)
                {
                    _eventRaceClassSetting.StaggeredFirstPassingAudioType = value;
                    NotifyPropertyChanged("StaggeredFirstPassingAudioType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the split enforcement type.
        /// </summary>
        /// <value>The split enforcement type.</value>
        public SplitEnforcementType SplitEnforcementType
        {
            get { return _eventRaceClassSetting.SplitEnforcementType; }
            set
            {
                if (_eventRaceClassSetting.SplitEnforcementType != value)
                {
                    _eventRaceClassSetting.SplitEnforcementType = value;
                    NotifyPropertyChanged("SplitEnforcementType");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is only count sectors after holeshot.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is only count sectors after holeshot; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnlyCountSectorsAfterHoleshot
        {
            get { return _eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot; }
            set
            {
                if (_eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot != value)
                {
                    _eventRaceClassSetting.IsOnlyCountSectorsAfterHoleshot = value;
                    NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the event class settings split settings collection.
        /// </summary>
        /// <value>The event class settings split settings collection.</value>
        public ObservableCollection<EventRaceClassSplitSettingViewModel> EventRaceClassSplitSettingViewModels
        {
            get
            {
                return _eventRaceClassSplitSettingViewModels;
            }
            set
            {
                if (_eventRaceClassSplitSettingViewModels != value)
                {
                    _eventRaceClassSplitSettingViewModels = value;
                    NotifyPropertyChanged("EventRaceClassSplitSettingViewModels");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is joker lane counted immediately.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is joker lane counted immediately; otherwise, <c>false</c>.
        /// </value>
        public bool IsJokerLaneCountedImmediately
        {
            get { return _eventRaceClassSetting.IsJokerLaneCountedImmediately; }
            set
            {
                if (_eventRaceClassSetting.IsJokerLaneCountedImmediately != value)
                {
                    _eventRaceClassSetting.IsJokerLaneCountedImmediately = value;
                    NotifyPropertyChanged("IsJokerLaneCountedImmediately");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the joker lane maximum counts per lap.
        /// </summary>
        /// <value>The joker lane maximum counts per lap.</value>
        public long JokerLaneMaximumCountsPerLap
        {
            get { return _eventRaceClassSetting.JokerLaneMaximumCountsPerLap; }
            set
            {
                if (_eventRaceClassSetting.JokerLaneMaximumCountsPerLap != value)
                {
                    _eventRaceClassSetting.JokerLaneMaximumCountsPerLap = value;
                    NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the joker lane minimum lap time seconds.
        /// </summary>
        /// <value>The joker lane minimum lap time seconds.</value>
        public decimal JokerLaneMinimumLapTimeSeconds
        {
            get { return _eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds; }
            set
            {
                if (_eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds != value)
                {
                    _eventRaceClassSetting.JokerLaneMinimumLapTimeSeconds = value;
                    NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the is invalid after joker lane.
        /// </summary>
        /// <value>The is invalid after joker lane.</value>
        public bool IsInvalidAfterJokerLane
        {
            get { return _eventRaceClassSetting.IsInvalidAfterJokerLane; }
            set
            {
                if (_eventRaceClassSetting.IsInvalidAfterJokerLane != value)
                {
                    _eventRaceClassSetting.IsInvalidAfterJokerLane = value;
                    NotifyPropertyChanged("IsInvalidAfterJokerLane");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the invalid after joker lane count.
        /// </summary>
        /// <value>The invalid after joker lane count.</value>
        public long InvalidAfterJokerLaneCount
        {
            get { return _eventRaceClassSetting.InvalidAfterJokerLaneCount; }
            set
            {
                if (_eventRaceClassSetting.InvalidAfterJokerLaneCount != value)
                {
                    _eventRaceClassSetting.InvalidAfterJokerLaneCount = value;
                    NotifyPropertyChanged("InvalidAfterJokerLaneCount");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow joker lane lap as fastest lap].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [allow joker lane lap as fastest lap]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowJokerLaneLapAsFastestLap
        {
            get { return _eventRaceClassSetting.AllowJokerLaneLapAsFastestLap; }
            set
            {
                if (_eventRaceClassSetting.AllowJokerLaneLapAsFastestLap != value)
                {
                    _eventRaceClassSetting.AllowJokerLaneLapAsFastestLap = value;
                    NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pit lane minimum time seconds.
        /// </summary>
        /// <value>The pit lane minimum time seconds.</value>
        public decimal PitLaneMinimumTimeSeconds
        {
            get { return _eventRaceClassSetting.PitLaneMinimumTimeSeconds; }
            set
            {
                if (_eventRaceClassSetting.PitLaneMinimumTimeSeconds != value)
                {
                    _eventRaceClassSetting.PitLaneMinimumTimeSeconds = value;
                    NotifyPropertyChanged("PitLaneMinimumTimeSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the pit lane finish line timeout seconds.
        /// </summary>
        /// <value>The pit lane finish line timeout seconds.</value>
        public long PitLaneFinishLineTimeoutSeconds
        {
            get { return _eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds; }
            set
            {
                if (_eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds != value)
                {
                    _eventRaceClassSetting.PitLaneFinishLineTimeoutSeconds = value;
                    NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the speed trap maximum is enabled.
        /// </summary>
        /// <value><c>true</c> if the speed trap maximum is enabled; otherwise, <c>false</c>.</value>
        public bool IsSpeedTrapMaximumEnabled
        {
            get { return _eventRaceClassSetting.IsSpeedTrapMaximumEnabled; }
            set
            {
                if (_eventRaceClassSetting.IsSpeedTrapMaximumEnabled != value)
                {
                    _eventRaceClassSetting.IsSpeedTrapMaximumEnabled = value;
                    NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }
        public decimal SpeedTrapMaximumSpeedKPH
        {
            get { return _eventRaceClassSetting.SpeedTrapMaximumSpeedKPH; }
            set
            {
                if (_eventRaceClassSetting.SpeedTrapMaximumSpeedKPH != value)
                {
                    _eventRaceClassSetting.SpeedTrapMaximumSpeedKPH = value;
                    NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is GPS speed disqualify enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is GPS speed disqualify enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsGPSSpeedDisqualifyEnabled
        {
            get { return _eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled; }
            set
            {
                if (_eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled != value)
                {
                    _eventRaceClassSetting.IsGPSSpeedDisqualifyEnabled = value;
                    NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the GPS speed disqualify kph.
        /// </summary>
        /// <value>The GPS speed disqualify kph.</value>
        public decimal GPSSpeedDisqualifyKPH
        {
            get 
            { 
                return _eventRaceClassSetting.GPSSpeedDisqualifyKPH; 
            }
            set
            {
                if (_eventRaceClassSetting.GPSSpeedDisqualifyKPH != value)
                {
                    _eventRaceClassSetting.GPSSpeedDisqualifyKPH = value;
                    NotifyPropertyChanged("GPSSpeedDisqualifyKPH");

                    ScoringEngineGlobal.DataManager.UpdateEventRaceClassSetting(_eventRaceClassSetting);
                    ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the event race class selection setting main view models.
        /// </summary>
        /// <value>The event race class selection setting main view models.</value>
        public ObservableCollection<EventRaceClassSelectionSettingMainViewModel> EventRaceClassMainSettingViewModels
        {
            get { return _eventRaceClassMainSettingViewModels; }
            set
            {
                // This setter replaces the collection and notifies without an equality check.
                _eventRaceClassMainSettingViewModels = value;
                NotifyPropertyChanged("EventRaceClassMainSettingViewModels");
            }
        }

        #endregion /// Event Class Settings

        #endregion Public Properties

        public EventClassesViewModel(EventViewModel eventViewModel)
        {
            _eventViewModel = eventViewModel;
            Initialize();
        }

        /// <summary>
        /// Does nothing when no event is selected.
        /// </summary>
        public void Load()
        {
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                List<RaceClass> raceClassesActive = ScoringEngineGlobal.DataManager.GetRaceClassesActive();

                List<RaceClass> raceClassesInEvent = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);
                // Available classes are the active classes whose LID is not already in the event,
                // so a class is never listed on both sides.
                List<RaceClass> raceClassesAvailable = raceClassesActive.Where(p => !raceClassesInEvent.Any(p2 => p2.LID == p.LID)).ToList();

                LoadClassesIntoEventClassSelectionSettingClassAvailableViewModels(raceClassesAvailable);
                // The highlight is cleared because the available list was rebuilt with new view
                // models.
                RaceClassesAvailableSelectedRaceClass = null;

                LoadClassesIntoEventClassInEventViewModels(raceClassesInEvent);
                // The first class in the event is selected when there is one. The selection setter
                // then loads its settings. With no classes, the selection is null and the settings
                // panel is hidden.
                if (EventClassInEventViewModels.Count > 0)
                {
                    SelectedEventClassInEventViewModel = EventClassInEventViewModels[0];
                }
                else
                {
                    SelectedEventClassInEventViewModel = null;
                }

                // Super pole settings show only for a Seeding event that uses super pole. Every
                // other event type hides them.
                switch (ScoringEngineGlobal.SelectedEvent.Type)
                {
                    case EventType.Seeding:
                        IsSuperPoleSettingsVisible = ScoringEngineGlobal.SelectedEvent.IsUsingSuperPole;
                        break;
                    case EventType.Finals:
                    case EventType.LadderFinals:
                        IsSuperPoleSettingsVisible = false;
                        break;
                    default:
                        IsSuperPoleSettingsVisible = false;
                        break;
                }

                // The last chance qualifier settings follow the same rule: they show only for a
                // Seeding event that uses it.
                switch (ScoringEngineGlobal.SelectedEvent.Type)
                {
                    case EventType.Seeding:
                        IsLastChanceQualifierSettingsVisible = ScoringEngineGlobal.SelectedEvent.IsUsingLastChanceQualifier;
                        break;
                    case EventType.Finals:
                    case EventType.LadderFinals:
                        IsLastChanceQualifierSettingsVisible = false;
                        break;
                    default:
                        IsLastChanceQualifierSettingsVisible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// The flag is true only when two or more available classes are ticked. One tick counts as
        /// a single selection.
        /// </summary>
        public void RefreshSelectionCount()
        {
            if (_raceClassesAvailable.Where(x => x.IsSelected).ToList().Count > 1)
            {
                IsMultipleRaceClassesAvailableSelected = true;
            }
            else
            {
                IsMultipleRaceClassesAvailableSelected = false;
            }
        }

        #region /// Drag Drop

        /// <summary>
        /// Dragging a class back to the available list selects it first, because removing works on
        /// the current selection.
        /// </summary>
        public void DragDropClassInEventViewModelIntoAvailableClasses(EventClassInEventViewModel eventClassInEventViewModel)
        {
            SelectedEventClassInEventViewModel = eventClassInEventViewModel;
            RemoveRaceClassInEventSelectedRaceClass();
        }

        /// <summary>
        /// The dropped class becomes the single selection, is added, and is then looked up by race
        /// class LID in the event list so it stays selected.
        /// </summary>
        public void DragDropClassAvailableViewModelIntoClassInEventClasses(EventClassAvailableViewModel eventClassAvailableViewModel)
        {
            RaceClassesAvailableSelectedRaceClass = eventClassAvailableViewModel;
            AddRaceClassAvailableSelectedRaceClasses();

            SelectedEventClassInEventViewModel = EventClassInEventViewModels.Where(x => x.RaceClassLID == eventClassAvailableViewModel.RaceClassLID).FirstOrDefault();
        }

        /// <summary>
        /// Dropping a class onto the empty part of the event list moves it to the end, then
        /// renumbers.
        /// </summary>
        public void DragDropClassInEventViewModelIntoClassInEventClasses(EventClassInEventViewModel eventClassInEventViewModel)
        {
            int oldIndex = EventClassInEventViewModels.IndexOf(eventClassInEventViewModel);
            // The last index is Count - 1. For example, with 5 classes the dragged class moves to
            // index 4 and gets order number 5 after renumbering.
            EventClassInEventViewModels.Move(oldIndex, EventClassInEventViewModels.Count - 1);

            RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();

            SelectedEventClassInEventViewModel = EventClassInEventViewModels.Where(x => x.RaceClassLID == eventClassInEventViewModel.RaceClassLID).FirstOrDefault();
        }

        /// <summary>
        /// Dropping an available class onto a class in the event inserts it at the target's
        /// position. The class is first added with the target's order number, then moved in the
        /// collection to that slot, then all order numbers are rewritten.
        /// </summary>
        public void DragDropClassAvailableViewModelOverClassInEventViewModel(
            EventClassAvailableViewModel source,
            EventClassInEventViewModel target)
        {
            // add the race class to the event
            source.AddRaceClassToEvent(target.OrderNumber);

            // set the order number to that of the target
            EventClassInEventViewModel sourceEventClassInEventViewModel = _eventClassInEventViewModels.Where(x => x.RaceClassLID == source.RaceClassLID).FirstOrDefault();
            int oldIndex = _eventClassInEventViewModels.IndexOf(sourceEventClassInEventViewModel);

            // Order numbers are 1-based and collection indexes are 0-based. For example, a target
            // with order number 3 moves the source to index 2.
            EventClassInEventViewModels.Move(oldIndex, (int)target.OrderNumber - 1);

            RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();

            SelectedEventClassInEventViewModel = EventClassInEventViewModels.Where(x => 
                x.RaceClassLID == source.RaceClassLID).FirstOrDefault();
        }

        public void DragDropClassInEventViewModelOverClassInEventViewModel(
            EventClassInEventViewModel source,
            EventClassInEventViewModel target)
        {
            int oldIndex = EventClassInEventViewModels.IndexOf(source);
            int newIndex = EventClassInEventViewModels.IndexOf(target);

            // Dropping a class onto itself changes nothing and skips the save and the reload.
            if (oldIndex == newIndex)
            {
                return;
            }

            EventClassInEventViewModels.Move(oldIndex, newIndex);

            RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();

            // After a reorder, the whole screen is reloaded from the store, and the entry list is
            // queued for the cloud because the class order changed.
            ReloadEventClassSelectionSettings();
            CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent.LID);

            // The moved class is selected again by its race class LID, because the reload replaced
            // the view model instances.
            SelectedEventClassInEventViewModel = EventClassInEventViewModels.Where(x => x.RaceClassLID == source.RaceClassLID).FirstOrDefault();
        }

        #endregion /// Drag Drop

        /// <summary>
        /// Does nothing when no class is selected.
        /// </summary>
        public void RemoveRaceClassInEventSelectedRaceClass()
        {
            if (SelectedEventClassInEventViewModel == null)
            {
                return;
            }

            SelectedEventClassInEventViewModel.RemoveFromEvent();
            RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();
        }

        /// <summary>
        /// With more than one class ticked, every ticked class is added. Otherwise only the
        /// highlighted class is added, and nothing happens if none is highlighted.
        /// </summary>
        public void AddRaceClassAvailableSelectedRaceClasses()
        {
            if (IsMultipleRaceClassesAvailableSelected) // Add selected
            {
                foreach (EventClassAvailableViewModel raceClassAvailable in _raceClassesAvailable)
                {
                    if (raceClassAvailable.IsSelected)
                    {
                        // A null order number is passed, so the class is not given a position
                        // here. The renumbering afterwards assigns the final order.
                        raceClassAvailable.AddRaceClassToEvent(null);
                    }
                }
            }
            else // Add one
            {
                if (RaceClassesAvailableSelectedRaceClass != null)
                {
                    RaceClassesAvailableSelectedRaceClass.AddRaceClassToEvent(null);
                }
            }

            // The multi-select flag is cleared after adding so the next add does not reuse the old
            // ticks.
            IsMultipleRaceClassesAvailableSelected = false;
            RenumberAndRefreshAllRaceClassesInEventOnRaceScreen();
        }

        /// <summary>
        /// Reloading means running Load again from the store.
        /// </summary>
        public void ReloadEventClassSelectionSettings()
        {
            Load();
        }

        /// <summary>
        /// Tells other screens to reload the setting of the currently loaded class only.
        /// </summary>
        public void RefreshRaceClassInEventOnRaceScreen()
        {
            ScoringEngineGlobal.OnEventRaceClassSettingChange(_eventRaceClassSetting.LID);
        }

        /// <summary>
        /// Writes order numbers 1..n in the collection's current order, so the on-screen order is
        /// the order that gets saved. For example, after moving the third of three classes to the
        /// top, the classes get 1, 2, 3 in their new positions. One context and one SaveChanges
        /// cover all the rows, so the numbers are saved together. The loop runs over a ToArray
        /// snapshot, so changes to the collection during the loop do not break the enumeration.
        /// </summary>
        public void RenumberAndRefreshAllRaceClassesInEventOnRaceScreen()
        {
            int orderNumber = 1;

            using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (EventClassInEventViewModel eventClassInEventViewModel in _eventClassInEventViewModels.ToArray())
                {
                    eventClassInEventViewModel.UpdateOrderNumber(orderNumber, context);
                    orderNumber++;
                }
                context.SaveChanges();
            }

            // The settings-change event fires for every class in the event, not just the moved
            // one, because any class's position may have shifted.
            foreach (EventClassInEventViewModel eventClassInEventViewModel in _eventClassInEventViewModels.ToArray())
            {
                ScoringEngineGlobal.OnEventRaceClassSettingChange(eventClassInEventViewModel.EventRaceClassSettingLID);
            }
        }

        #region /// Private Methods

        private void Initialize()
        {
            _raceClassesAvailable = new ObservableCollection<EventClassAvailableViewModel>();
            _eventClassInEventViewModels = new ObservableCollection<EventClassInEventViewModel>();

            // An empty setting is kept until a class is selected, so the property getters never
            // read a null reference.
            _eventRaceClassSetting = new EventRaceClassSetting();
            _eventRaceClassSplitSettingViewModels = new ObservableCollection<EventRaceClassSplitSettingViewModel>();
            // The view opens on tab 0 when class timing is available on the plan, and on tab 1
            // otherwise.
            _tabIndex = PlanTypeHelper.IsRaceClassTimingAvailable() ? 0 : 1;
            _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>();
        }

        /// <summary>
        /// A new collection is built and announced, instead of changing the bound one item by item.
        /// </summary>
        private void LoadClassesIntoEventClassSelectionSettingClassAvailableViewModels(List<RaceClass> raceClassesAvailable)
        {
            _raceClassesAvailable = new ObservableCollection<EventClassAvailableViewModel>();
            foreach (RaceClass raceClassAvailable in raceClassesAvailable)
            {
                _raceClassesAvailable.Add(new EventClassAvailableViewModel(this, raceClassAvailable));
            }

            NotifyPropertyChanged("RaceClassesAvailable");
        }

        /// <summary>
        /// The same applies to the list of classes in the event.
        /// </summary>
        private void LoadClassesIntoEventClassInEventViewModels(List<RaceClass> raceClassesInEvent)
        {
            _eventClassInEventViewModels = new ObservableCollection<EventClassInEventViewModel>();
            foreach (RaceClass raceClassInEvent in raceClassesInEvent)
            {
                _eventClassInEventViewModels.Add(new EventClassInEventViewModel(this, raceClassInEvent));
            }

            NotifyPropertyChanged("EventClassInEventViewModels");
        }

        /// <summary>
        /// The setting for the selected event and class is loaded first, because the mains list,
        /// the split sectors and every notified property read from it.
        /// </summary>
        private void LoadEventClassSettingsMains()
        {
            EventRaceClassSettingsVisible = true;
            // This requires a selected event and a selected class. Both are dereferenced here.
            _eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _selectedEventClassInEventViewModel.RaceClassLID);

            LoadEventRaceClassMainSettingsListForMainTypeID();

            LoadEventRaceClassSplitSettingViewModels();

            NotifyPropertyChanged("MainType");

            NotifyPropertyChanged("MainAndBelowText");
            // Every settings property is raised so all bound controls re-read from the newly
            // loaded setting.
            NotifyEventClassSettings();
        }

        /// <summary>
        /// Reads all main settings of the class. Letter mains keep only rows with a Letter and
        /// Final keeps only rows with a LadderFraction. Any other type shows no mains.
        /// </summary>
        private void LoadEventRaceClassMainSettingsListForMainTypeID()
        {
            // get the race class main settings for the race class
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsOrderByMainLetterOrdering(
                _eventRaceClassSetting.LID);

            if (_eventRaceClassSetting.MainType == MainType.LetterMain)
            {
                eventRaceClassMainSettings = eventRaceClassMainSettings.Where(x => x.Letter != null).ToList();
            }
            else if (_eventRaceClassSetting.MainType == MainType.Final)
            {
                eventRaceClassMainSettings = eventRaceClassMainSettings.Where(x => x.LadderFraction != null).ToList();
            }
            else
            {
                eventRaceClassMainSettings = new List<EventRaceClassMainSetting>();
            }

            // Within each type, the rows are re-sorted by Letter or by LadderFraction. The add and
            // remove commands rely on this order when they take the last item as the highest main.
            if (_eventRaceClassSetting.MainType == MainType.LetterMain)
            {
                eventRaceClassMainSettings = (eventRaceClassMainSettings.OrderBy(x => x.Letter)).ToList();
            }
            else if (_eventRaceClassSetting.MainType == MainType.Final)
            {
                eventRaceClassMainSettings = (eventRaceClassMainSettings.OrderBy(x => x.LadderFraction)).ToList();
            }

            LoadClassesIntoEventClassSelectionSettingMainViewModels(eventRaceClassMainSettings);
        }

        private void LoadClassesIntoEventClassSelectionSettingMainViewModels(List<EventRaceClassMainSetting> eventRaceClassMainSettings)
        {
            // A new collection is built and announced, instead of clearing the bound one.
            _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>();

            foreach (EventRaceClassMainSetting eventRaceClassMainSetting in eventRaceClassMainSettings)
            {
                _eventRaceClassMainSettingViewModels.Add(new EventRaceClassSelectionSettingMainViewModel(this, eventRaceClassMainSetting));
            }

            NotifyPropertyChanged("EventRaceClassMainSettingViewModels");
        }

        private void LoadEventRaceClassSplitSettingViewModels()
        {
            // Sectors come back ordered by sector number, so the list shows them in track order.
            List<EventRaceClassSplitSetting> eventRaceClassSplitSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(_eventRaceClassSetting.LID);
            List<EventRaceClassSplitSettingViewModel> eventClassSettingSplitViewModels = new List<EventRaceClassSplitSettingViewModel>();

            foreach (EventRaceClassSplitSetting eventRaceClassSplitSetting in eventRaceClassSplitSettings)
            {
                var viewModel = new EventRaceClassSplitSettingViewModel(this, eventRaceClassSplitSetting);
                eventClassSettingSplitViewModels.Add(viewModel);
            }

            _eventRaceClassSplitSettingViewModels = new ObservableCollection<EventRaceClassSplitSettingViewModel>(eventClassSettingSplitViewModels);
            NotifyPropertyChanged("EventRaceClassSplitSettingViewModels");
        }

        private void NotifyEventClassSettings()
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

            NotifyPropertyChanged("PracticeStartType");
            NotifyPropertyChanged("IsPracticeForcedStart");
            NotifyPropertyChanged("IsPracticeMultipleTranspondersAllowed");
            NotifyPropertyChanged("PracticeLengthType");
            NotifyPropertyChanged("PracticeNumberOfDriversPerRace");
            NotifyPropertyChanged("PracticeLengthSeconds");
            NotifyPropertyChanged("PracticeLengthLaps");
            NotifyPropertyChanged("IsPracticeLapLimit");
            NotifyPropertyChanged("PracticeLapLimitCount");
            NotifyPropertyChanged("IsPracticeAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("PracticeAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsPracticeFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("PracticeRaceClassSortingType");
            NotifyPropertyChanged("IsPracticeUsingFinishRaceClassSorting");
            NotifyPropertyChanged("PracticeFinishRaceClassSortingType");
            NotifyPropertyChanged("PracticeSortingType");
            NotifyPropertyChanged("IsPracticeUsingFinishSorting");
            NotifyPropertyChanged("PracticeFinishSortingType");

            NotifyPropertyChanged("SeedingStartType");
            NotifyPropertyChanged("IsSeedingForcedStart");
            NotifyPropertyChanged("IsSeedingMultipleTranspondersAllowed");
            NotifyPropertyChanged("SeedingLengthType");
            NotifyPropertyChanged("SeedingNumberOfDriversPerRace");
            NotifyPropertyChanged("SeedingLengthSeconds");
            NotifyPropertyChanged("SeedingLengthLaps");
            NotifyPropertyChanged("IsSeedingLapLimit");
            NotifyPropertyChanged("SeedingLapLimitCount");
            NotifyPropertyChanged("IsSeedingAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("SeedingAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsSeedingFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("SeedingRaceClassSortingType");
            NotifyPropertyChanged("IsSeedingUsingFinishRaceClassSorting");
            NotifyPropertyChanged("SeedingFinishRaceClassSortingType");
            NotifyPropertyChanged("SeedingSortingType");
            NotifyPropertyChanged("IsSeedingUsingFinishSorting");
            NotifyPropertyChanged("SeedingFinishSortingType");

            NotifyPropertyChanged("QualifyingStartType");
            NotifyPropertyChanged("IsQualifyingForcedStart");
            NotifyPropertyChanged("IsQualifyingMultipleTranspondersAllowed");
            NotifyPropertyChanged("QualifyingLengthType");
            NotifyPropertyChanged("QualifyingNumberOfDriversPerRace");
            NotifyPropertyChanged("QualifyingLengthSeconds");
            NotifyPropertyChanged("QualifyingLengthLaps");
            NotifyPropertyChanged("IsQualifyingLapLimit");
            NotifyPropertyChanged("QualifyingLapLimitCount");
            NotifyPropertyChanged("IsQualifyingAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("QualifyingAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsQualifyingFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("QualifyingRaceClassSortingType");
            NotifyPropertyChanged("IsQualifyingUsingFinishRaceClassSorting");
            NotifyPropertyChanged("QualifyingFinishRaceClassSortingType");
            NotifyPropertyChanged("QualifyingSortingType");
            NotifyPropertyChanged("IsQualifyingUsingFinishSorting");
            NotifyPropertyChanged("QualifyingFinishSortingType");

            NotifyPropertyChanged("IsSuperPoleSettingsVisible");
            NotifyPropertyChanged("IsLastChanceQualifierSettingsVisible");
            NotifyPropertyChanged("SuperPoleStartType");
            NotifyPropertyChanged("IsSuperPoleForcedStart");
            NotifyPropertyChanged("IsSuperPoleMultipleTranspondersAllowed");
            NotifyPropertyChanged("SuperPoleLengthType");
            NotifyPropertyChanged("SuperPoleNumberOfDriversPerRace");
            NotifyPropertyChanged("SuperPoleLengthSeconds");
            NotifyPropertyChanged("SuperPoleLengthLaps");
            NotifyPropertyChanged("IsSuperPoleLapLimit");
            NotifyPropertyChanged("SuperPoleLapLimitCount");
            NotifyPropertyChanged("IsSuperPoleAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("SuperPoleAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsSuperPoleFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("SuperPoleRaceClassSortingType");
            NotifyPropertyChanged("IsSuperPoleUsingFinishRaceClassSorting");
            NotifyPropertyChanged("SuperPoleFinishRaceClassSortingType");
            NotifyPropertyChanged("SuperPoleSortingType");
            NotifyPropertyChanged("IsSuperPoleUsingFinishSorting");
            NotifyPropertyChanged("SuperPoleFinishSortingType");
            NotifyPropertyChanged("IsLastChanceQualifierSettingsVisible");

            NotifyPropertyChanged("IsLastChanceQualifierSettingsVisible");
            NotifyPropertyChanged("LastChanceQualifierStartType");
            NotifyPropertyChanged("IsLastChanceQualifierForcedStart");
            NotifyPropertyChanged("IsLastChanceQualifierMultipleTranspondersAllowed");
            NotifyPropertyChanged("LastChanceQualifierLengthType");
            NotifyPropertyChanged("LastChanceQualifierNumberOfDriversPerRace");
            NotifyPropertyChanged("LastChanceQualifierLengthSeconds");
            NotifyPropertyChanged("LastChanceQualifierLengthLaps");
            NotifyPropertyChanged("IsLastChanceQualifierLapLimit");
            NotifyPropertyChanged("LastChanceQualifierLapLimitCount");
            NotifyPropertyChanged("IsLastChanceQualifierAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("LastChanceQualifierAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsLastChanceQualifierFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("LastChanceQualifierRaceClassSortingType");
            NotifyPropertyChanged("IsLastChanceQualifierUsingFinishRaceClassSorting");
            NotifyPropertyChanged("LastChanceQualifierFinishRaceClassSortingType");
            NotifyPropertyChanged("LastChanceQualifierSortingType");
            NotifyPropertyChanged("IsLastChanceQualifierUsingFinishSorting");
            NotifyPropertyChanged("LastChanceQualifierFinishSortingType");

            NotifyPropertyChanged("MainStartType");
            NotifyPropertyChanged("IsMainForcedStart");
            NotifyPropertyChanged("IsMainMultipleTranspondersAllowed");
            NotifyPropertyChanged("MainLengthType");
            NotifyPropertyChanged("IsMainLapLimit");
            NotifyPropertyChanged("MainLapLimitCount");
            NotifyPropertyChanged("IsMainAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("MainAllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsMainFinalLapAfterLeaderFinishes");
            NotifyPropertyChanged("MainRaceClassSortingType");
            NotifyPropertyChanged("IsMainUsingFinishRaceClassSorting");
            NotifyPropertyChanged("MainFinishRaceClassSortingType");
            NotifyPropertyChanged("MainSortingType");
            NotifyPropertyChanged("IsMainUsingFinishSorting");
            NotifyPropertyChanged("MainFinishSortingType");

            NotifyPropertyChanged("IsMainTypeEnabled");
            NotifyPropertyChanged("MainType");
            NotifyPropertyChanged("MainLadderFinalSeedingOrder");
            NotifyPropertyChanged("MainAndBelowText");
            NotifyPropertyChanged("MainDefaultNumberOfMains");
            NotifyPropertyChanged("MainDefaultNumberOfDrivers");
            NotifyPropertyChanged("MainDefaultMainLengthSeconds");
            NotifyPropertyChanged("MainDefaultMainLengthLaps");
            NotifyPropertyChanged("MainDefaultNumberOfBumpUps");
            NotifyPropertyChanged("MainDefaultBumpUpsType");
            NotifyPropertyChanged("BracketType");
            NotifyPropertyChanged("BracketNumberOfInitialRaces");
            NotifyPropertyChanged("BracketNumberOfDriversPerRace");

            NotifyPropertyChanged("IsStaggeredStartCalloutAnnounced");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBeforeStartSeconds");
            NotifyPropertyChanged("StaggeredStartCalloutAudioType");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBetweenDriversSeconds");
            NotifyPropertyChanged("StaggeredFirstPassingAudioType");

            NotifyPropertyChanged("SplitEnforcementType");
            NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");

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

        /// <summary>
        /// Gets if main is created for race class.
        /// </summary>
        /// <returns>If the main is created for the race class.</returns>
        private bool GetIfMainIsCreatedForRaceClass()
        {
            // Each of the following cases counts as "no main created": no selected event, no
            // selected class, no Main round, or no active races for this class in that round. The
            // first two guards also avoid null access during loading.
            if (_eventViewModel.SelectedEvent == null)
            {
                return false;
            }

            if (_selectedEventClassInEventViewModel == null)
            {
                return false;
            }

            // Only the first Main-type round in order-number order is checked.
            Round mainRound = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(
                _eventViewModel.SelectedEvent.LID).Where(x => x.Type == RoundType.Main).FirstOrDefault();

            if (mainRound == null)
            {
                return false;
            }

            if (ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLID(mainRound.LID, _selectedEventClassInEventViewModel.RaceClassLID).Count == 0)
            {
                return false;
            }

            return true;
        }

        #endregion /// Private Methods

        #region /// Commands

        /// <summary>
        /// Each command is created on first use and its handler is attached only once.
        /// </summary>
        public ICommand AddClassCommand
        {
            get
            {
                if (_addClassCommand == null)
                {
                    _addClassCommand = new CommandStub();
                    _addClassCommand.OnExecuting += addClassCommand_OnExecuting;
                }
                return _addClassCommand;
            }
        }

        private void addClassCommand_OnExecuting(object parameter)
        {
            AddRaceClassAvailableSelectedRaceClasses();
        }

        public ICommand RemoveClassCommand
        {
            get
            {
                if (_removeClassCommand == null)
                {
                    _removeClassCommand = new CommandStub();
                    _removeClassCommand.OnExecuting += removeClassCommand_OnExecuting;
                }
                return _removeClassCommand;
            }
        }

        private void removeClassCommand_OnExecuting(object parameter)
        {
            RemoveRaceClassInEventSelectedRaceClass();
        }

        public ICommand AddMainCommand
        {
            get
            {
                if (_addMainCommand == null)
                {
                    _addMainCommand = new CommandStub();
                    _addMainCommand.OnExecuting += addMainCommand_OnExecuting;
                }
                return _addMainCommand;
            }
        }

        private void addMainCommand_OnExecuting(object parameter)
        {
            string letter = null;
            long? ladderFraction = null;

            // For letter mains, the list is re-sorted by Letter before the last item is read, so
            // the next letter follows the highest letter present rather than the last one added.
            if (_eventRaceClassSetting.MainType == MainType.LetterMain)
            {
                _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>(_eventRaceClassMainSettingViewModels.OrderBy(x => x.Letter));

                if (EventRaceClassMainSettingViewModels.Count == 0)
                {
                    letter = "A";
                }
                else
                {
                    string previousLetter = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].Letter;
                    // "AY" is the last letter a main may have. Adding past it shows an error and
                    // creates nothing.
                    if (previousLetter == "AY")
                    {
                        ScoringEngineGlobal.ShowErrorMessage("Add Main", "No Main can be created beyond the letter AY");
                        return;
                    }

                    letter = RaceHelper.GetNextMainLetterAlphabetically(previousLetter);
                }
            }
            else if (_eventRaceClassSetting.MainType == MainType.Final)
            {
                // For Final, the list is sorted by LadderFraction so the last item holds the
                // largest fraction, and the next fraction is worked out from it.
                _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>(_eventRaceClassMainSettingViewModels.OrderBy(x => x.LadderFraction));

                if (EventRaceClassMainSettingViewModels.Count == 0)
                {
                    // The first ladder main gets fraction 1, which is the Final itself.
                    ladderFraction = 1;
                }
                else
                {
                    // Under MainType.Final, the list holds only rows whose LadderFraction is not
                    // null, so .Value is safe here.
                    long previousLadderFraction = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].LadderFraction.Value;
                    ladderFraction = RaceHelper.GetNextMainLadderFraction(previousLadderFraction);
                }
            }

            // These are the starting values when the class has no mains yet: 1 main, 10 drivers,
            // 300 seconds, 50 laps and no bump-ups, using linear-per-seat bump-ups.
            long numberOfMains = 1;
            long numberOfDrivers = 10;
            long MainLengthSeconds = 300;
            long MainLengthLaps = 50;
            long numberOfBumpUps = 0;
            BumpUpsType bumpUpType = BumpUpsType.LinearPerSeat;

            // When mains exist, the new main copies the count, drivers, length, laps and bump-up
            // settings of the last main in sorted order, so adding a main extends the current
            // pattern.
            if (EventRaceClassMainSettingViewModels.Count > 0)
            {
                numberOfMains = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].NumberOfMains;
                numberOfDrivers = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].NumberOfDrivers;
                // MainLengthSeconds is a TimeSpan here, and the cast keeps whole seconds only. For
                // example, 300.9 seconds is stored as 300.
                MainLengthSeconds = (long)EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].MainLengthSeconds.TotalSeconds;
                MainLengthLaps = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].MainLengthLaps;
                numberOfBumpUps = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].NumberOfBumpUps;
                bumpUpType = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].BumpUpsType;
            }

            // The new row is created with the next letter or the next ladder fraction, depending
            // on the main type. The other of the two stays null, and that is what the type filters
            // in LoadEventRaceClassMainSettingsListForMainTypeID rely on.
            EventRaceClassMainSetting eventRaceClassMainSettingNew = ScoringEngineGlobal.DataManager.CreateEventRaceClassMainSetting(
                _eventRaceClassSetting.LID,
                numberOfMains,
                letter,
                ladderFraction,
                0,
                numberOfDrivers,
                MainLengthSeconds,
                MainLengthLaps,
                numberOfBumpUps,
                bumpUpType);

            // The settings and the mains list are reloaded from the store, not added to in memory,
            // so the list order and filtering match what was saved.
            LoadEventClassSettingsMains();

            ScoringEngineGlobal.OnEventRaceClassMainSettingChange(eventRaceClassMainSettingNew.LID);
        }

        public ICommand RemoveLowestMainCommand
        {
            get
            {
                if (_removeLowestMainCommand == null)
                {
                    _removeLowestMainCommand = new CommandStub();
                    _removeLowestMainCommand.OnExecuting += removeLowestMainCommand_OnExecuting;
                }
                return _removeLowestMainCommand;
            }
        }

        private void removeLowestMainCommand_OnExecuting(object parameter)
        {
            // Nothing happens when there are no mains to remove.
            if (EventRaceClassMainSettingViewModels.Count > 0)
            {
                // The list is sorted the same way as in add, so "lowest" means the highest letter
                // or the largest ladder fraction.
                if (_eventRaceClassSetting.MainType == MainType.LetterMain)
                {
                    _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>(_eventRaceClassMainSettingViewModels.OrderBy(x => x.Letter));
                }
                else if (_eventRaceClassSetting.MainType == MainType.Final)
                {
                    _eventRaceClassMainSettingViewModels = new ObservableCollection<EventRaceClassSelectionSettingMainViewModel>(_eventRaceClassMainSettingViewModels.OrderBy(x => x.LadderFraction));
                }

                long? ladderFraction = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].LadderFraction;
                // The ladder 1/2 Main is kept. Removing stops at the main with fraction 2, so the
                // Final and the 1/2 always stay together.
                if (ladderFraction == 2)
                {
                    // prevents removing the ladder 1/2 Main
                    ScoringEngineGlobal.ShowErrorMessage("Remove Lowest Main", "The ladder 1/2 Main cannot be removed.");
                    return;
                }

                // get the EventRaceClassMainSetting
                EventRaceClassMainSetting eventRaceClassMainSetting = EventRaceClassMainSettingViewModels[EventRaceClassMainSettingViewModels.Count - 1].GetEventRaceClassMainSetting();
                // The row is deleted only when the view model still has a backing setting.
                if (eventRaceClassMainSetting != null)
                {
                    ScoringEngineGlobal.DataManager.DeleteEventRaceClassMainSetting(eventRaceClassMainSetting);
                }

                // The list is reloaded from the store after the delete, so the removed main
                // disappears and the next-main label is recalculated.
                LoadEventClassSettingsMains();

                if (eventRaceClassMainSetting != null)
                {
                    ScoringEngineGlobal.OnEventRaceClassMainSettingChange(eventRaceClassMainSetting.LID);
                }
            }
        }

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
            // The new sector takes one more than the highest existing sector number. For example,
            // sectors 1, 2 and 4 give a new sector 5. With no sectors, the new one is sector 1.
            long sectorNumber = 0;
            if (_eventRaceClassSplitSettingViewModels.Count > 0)
            {
                sectorNumber = _eventRaceClassSplitSettingViewModels.Max(x => x.SectorNumber);
            }

            // The new sector is created with both further values set to zero. It is appended to
            // the bound collection directly, with no reload.
            EventRaceClassSplitSetting eventRaceClassSplitSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(
                _eventRaceClassSetting.LID,
                sectorNumber + 1,
                0,
                0);

            var viewModel = new EventRaceClassSplitSettingViewModel(this, eventRaceClassSplitSetting);
            EventRaceClassSplitSettingViewModels.Add(viewModel);
        }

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
            // Nothing happens when no sectors exist.
            if (_eventRaceClassSplitSettingViewModels.Count == 0)
            {
                return;
            }

            // get the highest sector number
            var viewModel = _eventRaceClassSplitSettingViewModels.OrderByDescending(x => x.SectorNumber).FirstOrDefault();
            if (viewModel == null)
            {
                return;
            }

            // The view model performs its own deletion.
            viewModel.Delete();
        }

        #endregion /// Commands

        #region /// IDataErrorInfo Members

        public string Error
        {
            // No error applies to the object as a whole, so an empty string is returned.
            get { return string.Empty; }
        }

        /// <summary>
        /// WPF asks for each bound property by name through this indexer.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        /// Only the random start delay pair is validated: From must not exceed To. For example,
        /// From 2 and To 2 is valid, and From 3 and To 2 is an error on both fields. Every other
        /// property returns an empty message, which means no error.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            string validationMessage = string.Empty;

            switch (propertyName)
            {
                case "StartDelayRandomFromSeconds":
                    {
                        if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                        {
                            validationMessage = "Start delay from must be less than or equal to start delay to.";
                        }
                        break;
                    }
                case "StartDelayRandomToSeconds":
                    {
                        if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                        {
                            validationMessage = "Start delay to must be greater than or equal to start delay from.";
                        }
                        break;
                    }
            }

            return validationMessage;
        }

        #endregion /// IDataErrorInfo Members
    }
}
