/*
 * Holds the bindable state of a seeding screen, which sets up how the races of a new round are
 * seeded for the event in ScoringEngineGlobal.SelectedEvent. Each property setter stores its value
 * and raises NotifyPropertyChanged with its own name only when the value differs. Some setters
 * then cascade into RoundTypeRefresh, PresentHeatSeedingTypeOptions,
 * PresentMainSeedingTypeOptions, UpdateSeedingPreview, UpdateClassSelection or
 * SetUseLastBestCounts, and some of these run even when the value is unchanged. The
 * IsNew…RoundAllowed getters have no backing fields: they read the global selected event and the
 * rounds of the owning _scheduleViewModel on every access. Most Is…Visible flags are plain
 * switches for the view, and nothing in these setters derives one from another.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SH = TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelper;

using Enums = TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class ScheduleSeedingViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Private

        #region Class Members
        /// <summary>
        /// Supplies the Rounds list read by every IsNew…RoundAllowed getter. Only Rounds itself is
        /// null-guarded there (Rounds?.ToList()), so this field must be set before those getters
        /// run while an event is selected.
        /// </summary>
        private ScheduleViewModel _scheduleViewModel;
        private bool _isVisible;
        private Round _selectedRound;
        /// <summary>
        /// Read by the SeedingFromType setter to choose between the heat-style option panel
        /// (practice, qualifying, seeding) and the main-style panel (main, super pole, last chance
        /// qualifier).
        /// </summary>
        private RoundType _roundType;
        private bool _isClassesVisible;
        /// <summary>
        /// A change to this field, to _isSingleRaceWithCombinedClassesAllowed or to
        /// _classRaceCreationGroupingType re-runs RoundTypeRefresh, but only when the new value
        /// differs.
        /// </summary>
        private Enums.ClassRaceCreationType _classRaceCreationType;
        private bool _isSingleRaceWithCombinedClassesAllowed;
        private Enums.ClassRaceCreationGroupingType _classRaceCreationGroupingType;
        /// <summary>
        /// Mirrors the select-all box over the class rows in _seedingRaceClassViewModels. A change
        /// in the flag is pushed to UpdateClassSelection.
        /// </summary>
        private bool _isClassesSelectAllChecked;

        private ObservableCollection<SeedingRaceClassViewModel> _seedingRaceClassViewModels;

        private bool _isSeedingOptionsVisible;
        private Enums.SeedingFromType _seedingFromType;


        private bool _isSeedingHeatOptionsVisible;
        /// <summary>
        /// Kept when the main panel is in use, so it can be passed back into
        /// PresentHeatSeedingTypeOptions the next time SeedingFromType is set for a heat-style
        /// round.
        /// </summary>
        private HeatSeedingType _heatSeedingType;


        /// <summary>
        /// Plain flags describing the round context. Their setters only notify and trigger no
        /// cascade.
        /// </summary>
        private bool _isFirstRound;
        private bool _isPointsRounds;
        private bool _isPracticeRounds;
        private bool _isSeedingRounds;
        private bool _isQualifyingRounds;

        private bool _isNotFirstRoundAndCopyRoundAllowed;
        private bool _isQualifyingRoundsAndCopyRoundsAllowed;

        private int _actualTotalNumberOfPracticeRounds;
        private int _actualTotalNumberOfSeedingRounds;
        private int _actualTotalNumberOfQualifyingRounds;

        private bool _isSeedingMainOptionsVisible;
        /// <summary>
        /// Kept alongside _heatSeedingType so the SeedingFromType setter can re-present the main
        /// options for main, super pole and last chance qualifier rounds without losing the
        /// previous choice.
        /// </summary>
        private MainSeedingType _mainSeedingType;

        private bool _isMainSeedingQualPointSettingsAvailable;
        private bool _isMainSeedingRacePointSettingsAvailable;
        private MainSeedingTieBreakerRule _mainSeedingTieBreakerRule;

        /// <summary>
        /// Tie-breaker visibility for main-round seeding. The super pole and last chance qualifier
        /// blocks below repeat the same set of seven flags under their own prefixes.
        /// </summary>
        private bool _isEventMainQualPointsTieBreakersVisible;
        private bool _isEventMainCombinedTimeTieBreakersVisible;
        private bool _isEventRacePointsTieBreakersVisible;
        private bool _isEventRacePointsPillNumberTieBreakerVisible;
        private bool _isEventRacePointsHeatNumberTieBreakerVisible;
        private bool _isEventRacePointsFastestHeatTieBreakerVisible;
        private bool _isEventOnlineRegistrationDateTieBreakersVisible;

        private bool _isRegistrationSortingVisible;
        /// <summary>
        /// Setting this property always calls UpdateSeedingPreview, even when the value is
        /// unchanged.
        /// </summary>
        private bool _isLateRegistrationSortedToTheBack;

        private bool _isDuplicateRoundVisible;
        private ObservableCollection<Round> _duplicateRounds;
        /// <summary>
        /// The round chosen from _duplicateRounds. Setting it triggers no cascade.
        /// </summary>
        private Round _duplicateRound;

        private bool _isUseLastRoundsCountVisible;
        /// <summary>
        /// Last-N and best-N round counts. Their setters always call UpdateSeedingPreview and apply
        /// no range check on the value.
        /// </summary>
        private int _useLastRoundsCount;

        private bool _isUseBestRoundsCountVisible;
        private int _useBestRoundsCount;
        /// <summary>
        /// Round type the last/best counts refer to. A change calls SetUseLastBestCounts.
        /// </summary>
        private RoundType _useRoundType;

        private bool _isCompletedEventSelectionVisible;
        private ObservableCollection<Event> _completedEvents;
        /// <summary>
        /// Selection from _completedEvents. The paired _activeSeriesSelection follows the same
        /// visible/list/selection pattern for series.
        /// </summary>
        private Event _completedEventSelection;

        private bool _isActiveSeriesSelectionVisible;
        private ObservableCollection<Series> _activeSeriesSelections;
        private Series _activeSeriesSelection;
      
        private bool _isSeedingImportOptionsVisible;
        /// <summary>
        /// Path used by the seeding import options; the open-dialog and reload commands below are
        /// declared for it.
        /// </summary>
        private string _seedingImportFilePath;

        private bool _isMainRaceOrderSplittingVisible;
        private Enums.MainOrderSplitting _mainOrderSplitting;

        private bool _isSeedingInvertedVisible;
        private bool _isSeedingInverted;

        private bool _isHeatOrderingVisible;
        private Enums.HeatOrderingType _heatOrderingType;

        private bool _isGroupingVisible;
        private Enums.HeatGroupingType _heatGroupingType;

        private bool _isUsingHeatGrouping;
        /// <summary>
        /// Group size used together with _isUsingHeatGrouping.
        /// </summary>
        private int _heatGroupingCount;

        private bool _isDriverLimitVisible;
        private bool _isSeedStartingPositionUsed;
        /// <summary>
        /// Each limit count is paired with a Used flag: a general driver limit, two regional limits
        /// and a starting position to seed from.
        /// </summary>
        private int _seedStartingFromPosition;
        private bool _isDriverWestRegionLimitUsed;
        private int _driverWestRegionLimitCount;
        private bool _isDriverEastRegionLimitUsed;
        private int _driverEastRegionLimitCount;
        private bool _isDriverLimitUsed;
        private int _driverLimitCount;

        private bool _isSuperPoleMainSeedingOptionsVisible;
        private MainSeedingType _superPoleMainSeedingType;
        private MainSeedingTieBreakerRule _superPoleMainSeedingTieBreakerRule;

        private bool _isEventSuperPoleMainQualPointsTieBreakersVisible;
        private bool _isEventSuperPoleMainCombinedTimeTieBreakersVisible;
        private bool _isEventSuperPoleRacePointsTieBreakersVisible;
        private bool _isEventSuperPoleRacePointsPillNumberTieBreakerVisible;
        private bool _isEventSuperPoleRacePointsHeatNumberTieBreakerVisible;
        private bool _isEventSuperPoleRacePointsFastestHeatTieBreakerVisible;
        private bool _isEventSuperPoleOnlineRegistrationDateTieBreakersVisible;

        private bool _isSeedSuperPoleResultsUsed;
        private int _topSuperPolePositionsCount;
        /// <summary>
        /// When _isSeedSuperPoleResultsUsed is set, these give how many top super pole positions
        /// are taken and the position where they are inserted. The LCQ trio below has the same
        /// shape.
        /// </summary>
        private int _insertSuperPoleResultsAtPosition;

        private bool _isLastChanceQualifierMainSeedingOptionsVisible;
        private MainSeedingType _lastChanceQualifierMainSeedingType;
        private MainSeedingTieBreakerRule _lastChanceQualifierMainSeedingTieBreakerRule;

        private bool _isEventLastChanceQualifierMainQualPointsTieBreakersVisible;
        private bool _isEventLastChanceQualifierMainCombinedTimeTieBreakersVisible;
        private bool _isEventLastChanceQualifierRacePointsTieBreakersVisible;
        private bool _isEventLastChanceQualifierRacePointsPillNumberTieBreakerVisible;
        private bool _isEventLastChanceQualifierRacePointsHeatNumberTieBreakerVisible;
        private bool _isEventLastChanceQualifierRacePointsFastestHeatTieBreakerVisible;
        private bool _isEventLastChanceQualifierOnlineRegistrationDateTieBreakersVisible;

        private bool _isSeedLCQResultsUsed;
        private int _topLCQPositionsCount;
        private int _insertLCQResultsAtPosition;

        private bool _isSeedingPreviewVisible;
        private ObservableCollection<SeedingRaceClassViewModel> _previewSeedingRaceClassViewModels;
        /// <summary>
        /// The class currently shown in the preview list.
        /// </summary>
        private SeedingRaceClassViewModel _selectedPreviewSeedingRaceClassViewModel;

        private bool _isDriversPerRaceVisible;
        private bool _isDriversAllowedIntoRoundVisible;

        /// <summary>
        /// All race rows held in a List. _seedingRaceViewModelsForRaceClass is a separate
        /// observable collection, so the view can bind to one class's races.
        /// </summary>
        private List<SeedingRaceViewModel> _seedingRaceViewModels;
        private bool _isDriverPerRaceEnabled;

        private ObservableCollection<SeedingRaceViewModel> _seedingRaceViewModelsForRaceClass;

        private List<EventSeedingViewModel> _eventSeedingViewModels;
        /// <summary>
        /// The full event seeding list is held as a List, and this observable collection holds the
        /// class-filtered subset the view binds to.
        /// </summary>
        private ObservableCollection<EventSeedingViewModel> _eventSeedingViewModelsRaceClassFiltered;
        private EventSeedingViewModel _eventSeedingViewModelsRaceClassFilteredSelected;

        private bool _isOtherOptionsVisible;
        private bool _keepSameCarNumbers;
        private bool _keepSameFPVFrequencies;
        private bool _assignTransponderRentals;
        /// <summary>
        /// Options applied to the generated races, such as keeping car numbers or FPV frequencies
        /// and transponder rental assignment with its type.
        /// </summary>
        private Enums.AssignTransponderRentalsType _assignTransponderRentalsType;
        #endregion

        #region Commands
        /// <summary>
        /// Command backing fields for the template folder, import dialog and reload actions.
        /// </summary>
        private CommandStub _openTemplatesFolderCommand;
        private CommandStub _seedingImportOpenDialog;
        private CommandStub _seedingImportReloadCommand;


        /// <summary>
        /// Commands for moving the selected class up or down, adding or removing the last race,
        /// deleting a registration, and for generate and cancel.
        /// </summary>
        private CommandStub _selectedRaceClassUpArrowCommand;
        private CommandStub _selectedRaceClassDownArrowCommand;
        private CommandStub _addRaceCommand;
        private CommandStub _removeLastRaceCommand;
        private CommandStub _deleteEventRegistrationCommand;

        private CommandStub _generateCommand;
        private CommandStub _cancelCommand;
        #endregion
        #endregion

        #region Public
        #region Public Class Members

        #region Visibility
        /// <summary>
        /// Shows or hides the whole seeding screen. Only notifies on change.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }
        #endregion

        #region Round
        /// <summary>
        /// Round the seeding screen is working on. Setting it triggers no cascade here.
        /// </summary>
        public Round SelectedRound
        {
            get
            {
                return _selectedRound;
            }
            set
            {
                if (_selectedRound != value)
                {
                    _selectedRound = value;
                    NotifyPropertyChanged("SelectedRound");
                }
            }
        }
        #endregion

        #region RoundOptions    

        #region NewRoundTypes
        /// <summary>
        /// Computed on every read. Returns false when no event is selected. Otherwise EventHelper
        /// decides from the event type, the number of qualifying rounds to complete and the
        /// existing rounds; the list is null when _scheduleViewModel.Rounds is null. The getters
        /// raise no change notification of their own.
        /// </summary>
        public bool IsNewPracticeRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                return EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.Practice);
            }
        }

        /// <summary>
        /// Same check as IsNewPracticeRoundAllowed, for RoundType.Seeding.
        /// </summary>
        public bool IsNewSeedingRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                return EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.Seeding);
            }
        }

        /// <summary>
        /// Same check as IsNewPracticeRoundAllowed, for RoundType.Qualifying.
        /// </summary>
        public bool IsNewQualifyingRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                return EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.Qualifying);
            }
        }
        /// <summary>
        /// Needs two conditions: EventHelper must allow a super pole round for the current rounds,
        /// and the event must have IsUsingSuperPole set. Either one being false gives false.
        /// </summary>
        public bool IsNewSuperPoleRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                if (!EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.SuperPole)) return false;
                return ScoringEngineGlobal.SelectedEvent.IsUsingSuperPole;
            }
        }
        /// <summary>
        /// Same two-step check as super pole: EventHelper must allow the round type, and the event
        /// must have IsUsingLastChanceQualifier set.
        /// </summary>
        public bool IsNewLastChanceQualifierRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                if (!EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.LastChanceQualifier)) return false;
                return ScoringEngineGlobal.SelectedEvent.IsUsingLastChanceQualifier;
            }
        }
        /// <summary>
        /// Same check as IsNewPracticeRoundAllowed, for RoundType.Main.
        /// </summary>
        public bool IsNewMainRoundAllowed
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                return EventHelper.IsRoundTypeAvailableForCreationInEvent(ScoringEngineGlobal.SelectedEvent.Type, ScoringEngineGlobal.SelectedEvent.QualifyingRoundsToComplete, _scheduleViewModel.Rounds?.ToList(), RoundType.Main);
            }
        }
        #endregion
        /// <summary>
        /// Round type of the round being set up. _roundType drives the option-panel choice in the
        /// SeedingFromType setter.
        /// </summary>
        public RoundType RoundType
        {
            get
            {
                return _roundType;
            }
            set
            {
                if (_roundType != value)
                {
                    _roundType = value;
                    NotifyPropertyChanged("RoundType");
                }
                // Runs outside the change guard, so assigning the same round type again still
                // re-runs RoundTypeRefresh.
                RoundTypeRefresh();
            }
        }
        #endregion
        #region Classes
        /// <summary>
        /// Read straight from the selected event on each access. Returns false when no event is
        /// selected.
        /// </summary>
        public bool IsUsingPermanentCarNumbers
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null) return false;
                return ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers;
            }
        }

        /// <summary>
        /// Depends on the logged-in user name via AccountOverrideHelper, not on the selected event,
        /// so it holds even when no event is selected.
        /// </summary>
        public bool IsUsingRegions
        {
            get
            {
                return AccountOverrideHelper.IsUsingRegions(ScoringEngineGlobal.UserName);
            }
        }

        /// <summary>
        /// Plain visibility flag for the class selection area.
        /// </summary>
        public bool IsClassesVisible
        {
            get
            {
                return _isClassesVisible;
            }
            set
            {
                if (_isClassesVisible != value)
                {
                    _isClassesVisible = value;
                    NotifyPropertyChanged("IsClassesVisible");
                }
            }
        }

        /// <summary>
        /// Unlike RoundType, RoundTypeRefresh runs here only when the value actually changes.
        /// </summary>
        public Enums.ClassRaceCreationType ClassRaceCreationType
        {
            get
            {
                return _classRaceCreationType;
            }
            set
            {
                if (_classRaceCreationType != value)
                {
                    _classRaceCreationType = value;
                    NotifyPropertyChanged("ClassRaceCreationType");

                    RoundTypeRefresh();
                }
            }
        }

        /// <summary>
        /// RoundTypeRefresh runs only when the flag actually changes.
        /// </summary>
        public bool IsSingleRaceWithCombinedClassesAllowed
        {
            get
            {
                return _isSingleRaceWithCombinedClassesAllowed;
            }
            set
            {
                if (_isSingleRaceWithCombinedClassesAllowed != value)
                {
                    _isSingleRaceWithCombinedClassesAllowed = value;
                    NotifyPropertyChanged("IsSingleRaceWithCombinedClassesAllowed");
                    RoundTypeRefresh();
                }
            }
        }

        /// <summary>
        /// Same change-guarded RoundTypeRefresh as ClassRaceCreationType.
        /// </summary>
        public Enums.ClassRaceCreationGroupingType ClassRaceCreationGroupingType
        {
            get
            {
                return _classRaceCreationGroupingType;
            }
            set
            {
                if (_classRaceCreationGroupingType != value)
                {
                    _classRaceCreationGroupingType = value;
                    NotifyPropertyChanged("ClassRaceCreationGroupingType");
                    RoundTypeRefresh();
                }
            }
        }

        /// <summary>
        /// Setting true when it is already true does nothing, because UpdateClassSelection sits
        /// inside the change guard.
        /// </summary>
        public bool IsClassesSelectAllChecked
        {
            get
            {
                return _isClassesSelectAllChecked;
            }
            set
            {
                if (_isClassesSelectAllChecked != value)
                {
                    _isClassesSelectAllChecked = value;
                    NotifyPropertyChanged("IsClassesSelectAllChecked");

                    // Receives the new checkbox state after the notification has been raised.
                    UpdateClassSelection(value);
                }
            }
        }

        /// <summary>
        /// Only replacing the whole collection raises this notification. Adding or removing rows
        /// relies on the ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<SeedingRaceClassViewModel> SeedingRaceClassViewModels
        {
            get { return _seedingRaceClassViewModels; }
            set
            {
                if (_seedingRaceClassViewModels != value)
                {
                    _seedingRaceClassViewModels = value;
                    NotifyPropertyChanged("SeedingRaceClassViewModels");
                }
            }
        }
        #endregion
        #region SeedingFromType
        /// <summary>
        /// Plain visibility flag for the seeding-source options.
        /// </summary>
        public bool IsSeedingOptionsVisible
        {
            get
            {
                return _isSeedingOptionsVisible;
            }
            set
            {
                if (_isSeedingOptionsVisible != value)
                {
                    _isSeedingOptionsVisible = value;
                    NotifyPropertyChanged("IsSeedingOptionsVisible");
                }
            }
        }
        #endregion

        #region Heat Type Seeding
        /// <summary>
        /// A setter with side effects that runs in a fixed order. The value is stored and notified
        /// if changed, then RoundTypeRefresh runs unconditionally, then the option panel for the
        /// current _roundType is presented.
        /// </summary>
        public Enums.SeedingFromType SeedingFromType
        {
            get
            {
                return _seedingFromType;
            }
            set
            {
                if (_seedingFromType != value)
                {
                    _seedingFromType = value;
                    NotifyPropertyChanged("SeedingFromType");
                }
                // Runs before the switch, so any state RoundTypeRefresh changes is already in
                // place when the options are presented.
                RoundTypeRefresh();



                // Example: with _roundType = Qualifying, PresentHeatSeedingTypeOptions gets the
                // stored _heatSeedingType. With _roundType = SuperPole,
                // PresentMainSeedingTypeOptions gets _mainSeedingType. Any round type not listed
                // matches no case, and no options call is made.
                switch (_roundType)
                {
                    case RoundType.Practice:
                    case RoundType.Qualifying:
                    case RoundType.Seeding:
                        PresentHeatSeedingTypeOptions(_heatSeedingType);
                        break;

                    case RoundType.Main:
                    case RoundType.SuperPole:
                    case RoundType.LastChanceQualifier:
                        PresentMainSeedingTypeOptions(_mainSeedingType);
                        break;
                }
            }
        }
        /// <summary>
        /// Plain visibility flag for the heat-style seeding panel.
        /// </summary>
        public bool IsSeedingHeatOptionsVisible
        {
            get
            {
                return _isSeedingHeatOptionsVisible;
            }
            set
            {
                if (_isSeedingHeatOptionsVisible != value)
                {
                    _isSeedingHeatOptionsVisible = value;
                    NotifyPropertyChanged("IsSeedingHeatOptionsVisible");
                }
            }
        }
        /// <summary>
        /// Re-presents the heat options and refreshes the preview on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public HeatSeedingType HeatSeedingType
        {
            get
            {
                return _heatSeedingType;
            }
            set
            {
                if (_heatSeedingType != value)
                {
                    _heatSeedingType = value;
                    NotifyPropertyChanged("HeatSeedingType");
                }

                // Called with the incoming value, which equals _heatSeedingType at this point
                // whether or not it changed.
                PresentHeatSeedingTypeOptions(value);
                UpdateSeedingPreview();
            }
        }
        /// <summary>
        /// Plain flag; the setter only notifies.
        /// </summary>
        public bool IsFirstRound
        {
            get
            {
                return _isFirstRound;
            }
            set
            {
                if (_isFirstRound != value)
                {
                    _isFirstRound = value;
                    NotifyPropertyChanged("IsFirstRound");
                }
            }
        }
        /// <summary>
        /// Plain flag; the setter only notifies.
        /// </summary>
        public bool IsPointsRounds
        {
            get
            {
                return _isPointsRounds;
            }
            set
            {
                if (_isPointsRounds != value)
                {
                    _isPointsRounds = value;
                    NotifyPropertyChanged("IsPointsRounds");
                }
            }
        }
        /// <summary>
        /// Plain flag; the setter only notifies.
        /// </summary>
        public bool IsPracticeRounds
        {
            get
            {
                return _isPracticeRounds;
            }
            set
            {
                if (_isPracticeRounds != value)
                {
                    _isPracticeRounds = value;
                    NotifyPropertyChanged("IsPracticeRounds");
                }
            }
        }
        /// <summary>
        /// Plain flag; the setter only notifies.
        /// </summary>
        public bool IsSeedingRounds
        {
            get
            {
                return _isSeedingRounds;
            }
            set
            {
                if (_isSeedingRounds != value)
                {
                    _isSeedingRounds = value;
                    NotifyPropertyChanged("IsSeedingRounds");
                }
            }
        }
        /// <summary>
        /// Plain flag; the setter only notifies.
        /// </summary>
        public bool IsQualifyingRounds
        {
            get
            {
                return _isQualifyingRounds;
            }
            set
            {
                if (_isQualifyingRounds != value)
                {
                    _isQualifyingRounds = value;
                    NotifyPropertyChanged("IsQualifyingRounds");
                }
            }
        }
        /// <summary>
        /// Combined condition stored as one flag for binding. The setter computes nothing.
        /// </summary>
        public bool IsNotFirstRoundAndCopyRoundAllowed
        {
            get
            {
                return _isNotFirstRoundAndCopyRoundAllowed;
            }
            set
            {
                if (_isNotFirstRoundAndCopyRoundAllowed != value)
                {
                    _isNotFirstRoundAndCopyRoundAllowed = value;
                    NotifyPropertyChanged("IsNotFirstRoundAndCopyRoundAllowed");
                }
            }
        }
        /// <summary>
        /// Combined condition stored as one flag for binding, like the one above.
        /// </summary>
        public bool IsQualifyingRoundsAndCopyRoundsAllowed
        {
            get
            {
                return _isQualifyingRoundsAndCopyRoundsAllowed;
            }
            set
            {
                if (_isQualifyingRoundsAndCopyRoundsAllowed != value)
                {
                    _isQualifyingRoundsAndCopyRoundsAllowed = value;
                    NotifyPropertyChanged("IsQualifyingRoundsAndCopyRoundsAllowed");
                }
            }
        }

        #endregion

        #region Main Type Seeding
        /// <summary>
        /// Plain visibility flag for the main-style seeding panel.
        /// </summary>
        public bool IsSeedingMainOptionsVisible
        {
            get
            {
                return _isSeedingMainOptionsVisible;
            }
            set
            {
                if (_isSeedingMainOptionsVisible != value)
                {
                    _isSeedingMainOptionsVisible = value;
                    NotifyPropertyChanged("IsSeedingMainOptionsVisible");
                }
            }
        }
        /// <summary>
        /// Unlike HeatSeedingType, the options are presented and the preview updated only when the
        /// value really changes.
        /// </summary>
        public MainSeedingType MainSeedingType
        {
            get
            {
                return _mainSeedingType;
            }
            set
            {
                if (_mainSeedingType != value)
                {
                    _mainSeedingType = value;
                    NotifyPropertyChanged("MainSeedingType");

                    PresentMainSeedingTypeOptions(value);
                    UpdateSeedingPreview();
                }
            }
        }
        /// <summary>
        /// Plain availability flag; the setter only notifies.
        /// </summary>
        public bool IsMainSeedingQualPointSettingsAvailable
        {
            get
            {
                return _isMainSeedingQualPointSettingsAvailable;
            }
            set
            {
                if (_isMainSeedingQualPointSettingsAvailable != value)
                {
                    _isMainSeedingQualPointSettingsAvailable = value;
                    NotifyPropertyChanged("IsMainSeedingQualPointSettingsAvailable");
                }
            }
        }
        /// <summary>
        /// Plain availability flag; the setter only notifies.
        /// </summary>
        public bool IsMainSeedingRacePointSettingsAvailable
        {
            get
            {
                return _isMainSeedingRacePointSettingsAvailable;
            }
            set
            {
                if (_isMainSeedingRacePointSettingsAvailable != value)
                {
                    _isMainSeedingRacePointSettingsAvailable = value;
                    NotifyPropertyChanged("IsMainSeedingRacePointSettingsAvailable");
                }
            }
        }
        /// <summary>
        /// A change refreshes the preview. Reassigning the same rule does nothing.
        /// </summary>
        public MainSeedingTieBreakerRule MainSeedingTieBreakerRule
        {
            get
            {
                return _mainSeedingTieBreakerRule;
            }
            set
            {
                if (_mainSeedingTieBreakerRule != value)
                {
                    _mainSeedingTieBreakerRule = value;
                    NotifyPropertyChanged("MainSeedingTieBreakerRule");
                    UpdateSeedingPreview();
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventMainQualPointsTieBreakersVisible
        {
            get
            {
                return _isEventMainQualPointsTieBreakersVisible;
            }
            set
            {
                if (_isEventMainQualPointsTieBreakersVisible != value)
                {
                    _isEventMainQualPointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventMainQualPointsTieBreakersVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventMainCombinedTimeTieBreakersVisible
        {
            get
            {
                return _isEventMainCombinedTimeTieBreakersVisible;
            }
            set
            {
                if (_isEventMainCombinedTimeTieBreakersVisible != value)
                {
                    _isEventMainCombinedTimeTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventMainCombinedTimeTieBreakersVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventRacePointsTieBreakersVisible
        {
            get
            {
                return _isEventRacePointsTieBreakersVisible;
            }
            set
            {
                if (_isEventRacePointsTieBreakersVisible != value)
                {
                    _isEventRacePointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventRacePointsTieBreakersVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventRacePointsPillNumberTieBreakerVisible
        {
            get
            {
                return _isEventRacePointsPillNumberTieBreakerVisible;
            }
            set
            {
                if (_isEventRacePointsPillNumberTieBreakerVisible != value)
                {
                    _isEventRacePointsPillNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventRacePointsPillNumberTieBreakerVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventRacePointsHeatNumberTieBreakerVisible
        {
            get
            {
                return _isEventRacePointsHeatNumberTieBreakerVisible;
            }
            set
            {
                if (_isEventRacePointsHeatNumberTieBreakerVisible != value)
                {
                    _isEventRacePointsHeatNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventRacePointsHeatNumberTieBreakerVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventRacePointsFastestHeatTieBreakerVisible
        {
            get
            {
                return _isEventRacePointsFastestHeatTieBreakerVisible;
            }
            set
            {
                if (_isEventRacePointsFastestHeatTieBreakerVisible != value)
                {
                    _isEventRacePointsFastestHeatTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEventRacePointsFastestHeatTieBreakerVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag; the setter only notifies.
        /// </summary>
        public bool IsEventOnlineRegistrationDateTieBreakersVisible
        {
            get
            {
                return _isEventOnlineRegistrationDateTieBreakersVisible;
            }
            set
            {
                if (_isEventOnlineRegistrationDateTieBreakersVisible != value)
                {
                    _isEventOnlineRegistrationDateTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEventOnlineRegistrationDateTieBreakersVisible");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag for the registration sorting option.
        /// </summary>
        public bool IsRegistrationSortingVisible
        {
            get
            {
                return _isRegistrationSortingVisible;
            }
            set
            {
                if (_isRegistrationSortingVisible != value)
                {
                    _isRegistrationSortingVisible = value;
                    NotifyPropertyChanged("IsRegistrationSortingVisible");
                }
            }
        }
        /// <summary>
        /// The value goes into the seeding preview, which is recomputed on every set.
        /// </summary>
        public bool IsLateRegistrationSortedToTheBack
        {
            get
            {
                return _isLateRegistrationSortedToTheBack;
            }

            set
            {
                if (_isLateRegistrationSortedToTheBack != value)
                {
                    _isLateRegistrationSortedToTheBack = value;
                    NotifyPropertyChanged("IsLateRegistrationSortedToTheBack");
                }
                // Outside the change guard, so this runs even when the flag is unchanged.
                UpdateSeedingPreview();
            }
        }
        /// <summary>
        /// Plain visibility flag for the duplicate-round picker.
        /// </summary>
        public bool IsDuplicateRoundVisible
        {
            get
            {
                return _isDuplicateRoundVisible;
            }
            set
            {
                if (_isDuplicateRoundVisible != value)
                {
                    _isDuplicateRoundVisible = value;
                    NotifyPropertyChanged("IsDuplicateRoundVisible");
                }
            }
        }

        /// <summary>
        /// Replacing the list notifies the view. _duplicateRound is not cleared or checked against
        /// the new list here.
        /// </summary>
        public ObservableCollection<Round> DuplicateRounds
        {
            get { return _duplicateRounds; }
            set
            {
                if (_duplicateRounds != value)
                {
                    _duplicateRounds = value;
                    NotifyPropertyChanged("DuplicateRounds");
                }
            }
        }
        /// <summary>
        /// Stores the chosen round with change notification only.
        /// </summary>
        public Round DuplicateRound
        {
            get
            {
                return _duplicateRound;
            }
            set
            {

                if (_duplicateRound != value)
                {
                    _duplicateRound = value;
                    NotifyPropertyChanged("DuplicateRound");
                }
            }
        }
        /// <summary>
        /// Plain visibility flag for the last-rounds count.
        /// </summary>
        public bool IsUseLastRoundsCountVisible
        {
            get
            {
                return _isUseLastRoundsCountVisible;
            }
            set
            {
                if (_isUseLastRoundsCountVisible != value)
                {
                    _isUseLastRoundsCountVisible = value;
                    NotifyPropertyChanged("IsUseLastRoundsCountVisible");
                }
            }
        }
        /// <summary>
        /// Any integer is accepted, including zero or negative values. The preview is recomputed on
        /// every set.
        /// </summary>
        public int UseLastRoundsCount
        {
            get
            {
                return _useLastRoundsCount;
            }
            set
            {
                if (_useLastRoundsCount != value)
                {
                    _useLastRoundsCount = value;
                    NotifyPropertyChanged("UseLastRoundsCount");
                }
                UpdateSeedingPreview();
            }
        }
        /// <summary>
        /// Plain visibility flag for the best-rounds count.
        /// </summary>
        public bool IsUseBestRoundsCountVisible
        {
            get
            {
                return _isUseBestRoundsCountVisible;
            }
            set
            {
                if (_isUseBestRoundsCountVisible != value)
                {
                    _isUseBestRoundsCountVisible = value;
                    NotifyPropertyChanged("IsUseBestRoundsCountVisible");
                }
            }
        }
        /// <summary>
        /// Any integer is accepted, as with UseLastRoundsCount, and the preview is always
        /// recomputed.
        /// </summary>
        public int UseBestRoundsCount
        {
            get
            {
                return _useBestRoundsCount;
            }
            set
            {
                if (_useBestRoundsCount != value)
                {
                    _useBestRoundsCount = value;
                    NotifyPropertyChanged("UseBestRoundsCount");
                }
                UpdateSeedingPreview();
            }
        }

        /// <summary>
        /// A change calls SetUseLastBestCounts. This setter does not call UpdateSeedingPreview
        /// itself.
        /// </summary>
        public RoundType UseRoundType
        {
            get { return _useRoundType; }
            set
            {
                if (_useRoundType != value)
                {
                    _useRoundType = value;
                    NotifyPropertyChanged("UseRoundType");
                    SetUseLastBestCounts();
                }
            }
        }
        #endregion

        #region Completed Series Or Events
        /// <summary>
        /// Plain visibility flag for choosing a completed event as the seeding source.
        /// </summary>
        public bool IsCompletedEventSelectionVisible
        {
            get
            {
                return _isCompletedEventSelectionVisible;
            }
            set
            {
                if (_isCompletedEventSelectionVisible != value)
                {
                    _isCompletedEventSelectionVisible = value;
                    NotifyPropertyChanged("IsCompletedEventSelectionVisible");
                }
            }
        }

        /// <summary>
        /// Replacing the list raises the notification. _completedEventSelection is not cleared or
        /// checked against the new list here.
        /// </summary>
        public ObservableCollection<Event> CompletedEvents
        {
            get { return _completedEvents; }
            set
            {
                if (_completedEvents != value)
                {
                    _completedEvents = value;
                    NotifyPropertyChanged("CompletedEvents");
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
