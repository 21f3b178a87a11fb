/*
 * Exposes the race screen's bindable state: chase-grouping options kept in ScoringEngineGlobal,
 * camera-switch settings held in a _raceCameraSetting object, driver-assignment search fields,
 * report and leaderboard choices, view-mode flags, and timing sector names. Nearly every setter
 * follows one pattern: compare with the stored value, write it, then raise PropertyChanged, so
 * assigning the same value again does nothing. Camera setters also save the whole setting object
 * through ScoringEngineGlobal.DataManager after every change, and some setters go on to further
 * work: camera switching clears triggers and rebroadcasts race data, the search fields rerun
 * SearchDriver, and the leaderboard round type resets the round counts.
 */
using TorteRex.Reporting.Objects.Enums;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Public Properties

        #region Race Options Properties

        /// <summary>
        /// Reads and writes ScoringEngineGlobal rather than a field of this instance, so the value
        /// is shared with any other code using the global; a change written straight to the global
        /// skips this setter and raises no notification from here.
        /// </summary>
        public string ChaseGroupingsFirstColor
        {
            get
            {
                return ScoringEngineGlobal.ChaseGroupingsFirstColor;
            }

            set
            {
                // String != compares by value, so retyping the same colour text raises no
                // notification.
                if (ScoringEngineGlobal.ChaseGroupingsFirstColor != value)
                {
                    ScoringEngineGlobal.ChaseGroupingsFirstColor = value;
                    NotifyPropertyChanged("ChaseGroupingsFirstColor");
                }
            }
        }

        /// <summary>
        /// Stored as a long in ScoringEngineGlobal and notified only when the number actually
        /// changes, in the same way as the colour options around it.
        /// </summary>
        public long ChaseGroupingsSecondSeconds
        {
            get
            {
                return ScoringEngineGlobal.ChaseGroupingsSecondSeconds;
            }

            set
            {
                if (ScoringEngineGlobal.ChaseGroupingsSecondSeconds != value)
                {
                    ScoringEngineGlobal.ChaseGroupingsSecondSeconds = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondSeconds");
                }
            }
        }

        /// <summary>
        /// Same shared-global pattern as ChaseGroupingsFirstColor, for the second grouping's
        /// colour.
        /// </summary>
        public string ChaseGroupingsSecondColor
        {
            get
            {
                return ScoringEngineGlobal.ChaseGroupingsSecondColor;
            }

            set
            {
                if (ScoringEngineGlobal.ChaseGroupingsSecondColor != value)
                {
                    ScoringEngineGlobal.ChaseGroupingsSecondColor = value;
                    NotifyPropertyChanged("ChaseGroupingsSecondColor");
                }
            }
        }

        #endregion Race Options Properties

        #region Cameras

        /// <summary>
        /// UI-only flag held in a field; unlike the camera settings below it is not saved through
        /// DataManager.
        /// </summary>
        public bool IsCamerasFlyoutVisible
        {
            get
            {
                return this._isCamerasFlyoutVisible;

            }

            set
            {
                if (this._isCamerasFlyoutVisible != value)
                {
                    this._isCamerasFlyoutVisible = value;
                    this.NotifyPropertyChanged("IsCamerasFlyoutVisible");
                }
            }
        }

        /// <summary>
        /// Reports false while no camera setting is loaded, so bindings can read it before
        /// _raceCameraSetting exists.
        /// </summary>
        public bool IsCameraSwitching
        {
            get
            {
                if (_raceCameraSetting == null)
                {
                    return false;
                }

                return _raceCameraSetting.IsCameraSwitching;
            }

            set
            {
                // Order of work on a real change: update the setting object, notify, save the
                // whole object, clear the trigger file when switching is turned off, forget the
                // last scene name, then broadcast all race data.
                if (_raceCameraSetting.IsCameraSwitching != value)
                {
                    _raceCameraSetting.IsCameraSwitching = value;
                    NotifyPropertyChanged("IsCameraSwitching");

                    // The whole _raceCameraSetting object is saved, so any other camera fields
                    // already changed on it are written at the same time.
                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSetting(_raceCameraSetting);

                    // Only turning switching off writes a trigger here; it writes an empty string
                    // into the current TriggerFileFolder, while turning it on writes nothing.
                    if (!value)
                    {
                        // turn off the triggers
                        UpdateCamerasTriggerFile(TriggerFileFolder, string.Empty);
                    }

                    // Cleared in both directions, so no scene name recorded before the toggle
                    // carries over into the next switching session.
                    _camerasLastSceneName = string.Empty;

                    // Runs after the save and the trigger cleanup, so listeners receive data that
                    // reflects the new switching state.
                    BroadcastAllRaceData();
                }
            }
        }

        /// <summary>
        /// Returns null while no camera setting is loaded; IsCameraSwitching reads this value to
        /// choose where the empty trigger is written.
        /// </summary>
        public string TriggerFileFolder
        {
            get
            {
                if (_raceCameraSetting == null)
                {
                    return null;
                }

                return _raceCameraSetting.TriggerFileFolder;
            }

            set
            {
                // Each distinct folder value is saved through DataManager at once.
                if (_raceCameraSetting.TriggerFileFolder != value)
                {
                    _raceCameraSetting.TriggerFileFolder = value;
                    NotifyPropertyChanged("TriggerFileFolder");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSetting(_raceCameraSetting);
                }
            }
        }

        /// <summary>
        /// Returns null when no camera setting is loaded; on change the setting object is saved as
        /// with the other camera fields.
        /// </summary>
        public string IdleCamera
        {
            get
            {
                if (_raceCameraSetting == null)
                {
                    return null;
                }

                return _raceCameraSetting.IdleCamera;
            }

            set
            {
                if (_raceCameraSetting.IdleCamera != value)
                {
                    _raceCameraSetting.IdleCamera = value;
                    NotifyPropertyChanged("IdleCamera");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSetting(_raceCameraSetting);
                }
            }
        }

        /// <summary>
        /// Never shows Unknown: a missing setting or a stored Unknown both read as XMLTrigger.
        /// </summary>
        public CameraSwitchTriggerType CameraSwitchTriggerType
        {
            get
            {
                if (_raceCameraSetting == null)
                {
                    return CameraSwitchTriggerType.XMLTrigger;
                }

                if (_raceCameraSetting.CameraSwitchTriggerType == CameraSwitchTriggerType.Unknown)
                {
                    return CameraSwitchTriggerType.XMLTrigger;
                }

                return _raceCameraSetting.CameraSwitchTriggerType;
            }

            set
            {
                // Compares with the raw stored value, not the defaulted one: when Unknown is
                // stored the getter shows XMLTrigger, yet choosing XMLTrigger still differs from
                // Unknown, so it is written, saved and refreshed.
                if (_raceCameraSetting.CameraSwitchTriggerType != value)
                {
                    _raceCameraSetting.CameraSwitchTriggerType = value;
                    NotifyPropertyChanged("CameraSwitchTriggerType");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSetting(_raceCameraSetting);

                    // Called after the save, so RefreshCameraSwitchTriggerType works on the type
                    // already stored on the setting object.
                    RefreshCameraSwitchTriggerType();
                }
            }
        }

        /// <summary>
        /// Falls back to 15.0 seconds when no setting is loaded or the stored value is 0, so a
        /// stored 0 can never be read back.
        /// </summary>
        public decimal SeedLapSeconds
        {
            get
            {
                if (_raceCameraSetting == null)
                {
                    return 15.0m;
                }

                if (_raceCameraSetting.SeedLapSeconds == 0)
                {
                    return 15.0m;
                }

                return _raceCameraSetting.SeedLapSeconds;
            }

            set
            {
                // Compares with the raw stored value: with 0 stored the getter shows 15.0, and
                // entering 15.0 still counts as a change, so 15.0 is written and saved.
                if (_raceCameraSetting.SeedLapSeconds != value)
                {
                    _raceCameraSetting.SeedLapSeconds = value;
                    NotifyPropertyChanged("SeedLapSeconds");

                    ScoringEngineGlobal.DataManager.UpdateRaceCameraSetting(_raceCameraSetting);
                }
            }
        }

        /// <summary>
        /// Notifies only when the collection instance is replaced; adding or removing items is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<RaceCameraSwitchSettingViewModel> RaceCameraSwitchSettingViewModels
        {
            get
            {
                return this._raceCameraSwitchSettingViewModels;
            }

            set
            {
                if (this._raceCameraSwitchSettingViewModels != value)
                {
                    this._raceCameraSwitchSettingViewModels = value;
                    this.NotifyPropertyChanged("RaceCameraSwitchSettingViewModels");
                }
            }
        }

        #endregion Cameras

        #region Drivers

        /// <summary>
        /// Flyout visibility flag held only in this instance.
        /// </summary>
        public bool IsDriversFlyoutVisible
        {
            get
            {
                return _isDriversFlyoutVisible;

            }

            set
            {
                if (this._isDriversFlyoutVisible != value)
                {
                    this._isDriversFlyoutVisible = value;
                    this.NotifyPropertyChanged("IsDriversFlyoutVisible");
                }
            }
        }

        /// <summary>
        /// Read-only and derived from _assignDriverTransponderNumber and _assignDriverCarID through
        /// DisplayHelper; bindings update only when other code raises PropertyChanged for this
        /// name.
        /// </summary>
        public string AssignDriverTransponderDisplay
        {
            get
            {
                return DisplayHelper.DriverTransponderDisplay(_assignDriverTransponderNumber, _assignDriverCarID);
            }
        }

        public string AssignDriverVideoFrequencyDisplay
        {
            get
            {
                // The null-conditional call yields null rather than an empty string when no video
                // frequency is set.
                return _assignDriverVideoFrequency?.ToString();
            }
        }

        public string AssignDriverSearchFirstName
        {
            get
            {
                return _assignDriverSearchFirstName;
            }

            set
            {
                // Each distinct value reruns SearchDriver after the notification; the first, last
                // and nick name fields all feed the same search.
                if (_assignDriverSearchFirstName != value)
                {
                    _assignDriverSearchFirstName = value;
                    NotifyPropertyChanged("AssignDriverSearchFirstName");

                    SearchDriver();
                }
            }
        }

        public string AssignDriverSearchLastName
        {
            get
            {
                return _assignDriverSearchLastName;
            }

            set
            {
                // Same search trigger as the first-name field, so editing any one of the three
                // criteria starts a new search.
                if (_assignDriverSearchLastName != value)
                {
                    _assignDriverSearchLastName = value;
                    NotifyPropertyChanged("AssignDriverSearchLastName");

                    SearchDriver();
                }
            }
        }

        public string AssignDriverSearchNickName
        {
            get
            {
                return _assignDriverSearchNickName;
            }

            set
            {
                // Same search trigger as the other two name fields.
                if (_assignDriverSearchNickName != value)
                {
                    _assignDriverSearchNickName = value;
                    NotifyPropertyChanged("AssignDriverSearchNickName");

                    SearchDriver();
                }
            }
        }

        /// <summary>
        /// Replacing the collection instance notifies; changes to items inside it are reported by
        /// the collection.
        /// </summary>
        public ObservableCollection<RaceDriverViewModel> RaceDriverViewModels
        {
            get
            {
                return _raceDriverViewModels;
            }

            set
            {
                if (_raceDriverViewModels != value)
                {
                    _raceDriverViewModels = value;
                    NotifyPropertyChanged("RaceDriverViewModels");
                }
            }
        }

        /// <summary>
        /// Selection holder for the driver list; only a different value raises a notification.
        /// </summary>
        public RaceDriverViewModel SelectedRaceDriverViewModel
        {
            get
            {
                return _selectedRaceDriverViewModel;
            }

            set
            {
                if (_selectedRaceDriverViewModel != value)
                {
                    _selectedRaceDriverViewModel = value;
                    NotifyPropertyChanged("SelectedRaceDriverViewModel");
                }
            }
        }

        #endregion Drivers

        #region Reports

        /// <summary>
        /// Flyout visibility flag for the reports panel.
        /// </summary>
        public bool IsReportsFlyoutVisible
        {
            get
            {
                return _isReportsFlyoutVisible;

            }

            set
            {
                if (this._isReportsFlyoutVisible != value)
                {
                    this._isReportsFlyoutVisible = value;
                    this.NotifyPropertyChanged("IsReportsFlyoutVisible");
                }
            }
        }

        /// <summary>
        /// Round chosen for the lineup report; stored and notified with no further work.
        /// </summary>
        public Round LineupSelectedRound
        {
            get
            {
                return _lineupSelectedRound;
            }

            set
            {
                if (_lineupSelectedRound != value)
                {
                    _lineupSelectedRound = value;
                    NotifyPropertyChanged("LineupSelectedRound");
                }
            }
        }

        /// <summary>
        /// Type of lineup report to produce, using the reporting library's LineupReportType enum.
        /// </summary>
        public LineupReportType LineupReportType
        {
            get
            {
                return _lineupReportType;
            }

            set
            {
                if (_lineupReportType != value)
                {
                    _lineupReportType = value;
                    NotifyPropertyChanged("LineupReportType");
                }
            }
        }

        /// <summary>
        /// Round chosen for the staging report, held alongside StagingReportType.
        /// </summary>
        public Round StagingSelectedRound
        {
            get
            {
                return _stagingSelectedRound;
            }

            set
            {
                if (_stagingSelectedRound != value)
                {
                    _stagingSelectedRound = value;
                    NotifyPropertyChanged("StagingSelectedRound");
                }
            }
        }

        /// <summary>
        /// Type of staging report, using the reporting library's StagingReportType enum.
        /// </summary>
        public StagingReportType StagingReportType
        {
            get
            {
                return _stagingReportType;
            }

            set
            {
                if (_stagingReportType != value)
                {
                    _stagingReportType = value;
                    NotifyPropertyChanged("StagingReportType");
                }
            }
        }

        /// <summary>
        /// Flag for showing the combined-classes best-qualifier options.
        /// </summary>
        public bool IsBestQualifierCombinedClassesVisible
        {
            get
            {
                return _isBestQualifierCombinedClassesVisible;

            }

            set
            {
                if (this._isBestQualifierCombinedClassesVisible != value)
                {
                    this._isBestQualifierCombinedClassesVisible = value;
                    this.NotifyPropertyChanged("IsBestQualifierCombinedClassesVisible");
                }
            }
        }

        /// <summary>
        /// Backing field for the public property named
        /// _reportsBestQualifierCombinedClassesBestNumberOfRounds just below.
        /// </summary>
        private long _reportsBestQualifierCombinedClassesBestNumberOfRoundsValue;

        /// <summary>
        /// This public property notifies under its own name. Bindings must use this exact name.
        /// </summary>
        public long _reportsBestQualifierCombinedClassesBestNumberOfRounds
        {
            get
            {
                return _reportsBestQualifierCombinedClassesBestNumberOfRoundsValue;

            }

            set
            {
                if (this._reportsBestQualifierCombinedClassesBestNumberOfRoundsValue != value)
                {
                    this._reportsBestQualifierCombinedClassesBestNumberOfRoundsValue = value;

                    this.NotifyPropertyChanged("_reportsBestQualifierCombinedClassesBestNumberOfRounds");
                }
            }
        }

        /// <summary>
        /// Kept separately from BestQualifierCombinedClassesBestTotalNumberOfRounds; each is set on
        /// its own, with no code here relating the two values.
        /// </summary>
        public long BestQualifierCombinedClassesBestNumberOfRounds
        {
            get
            {
                return _bestQualifierCombinedClassesBestNumberOfRounds;

            }

            set
            {
                if (this._bestQualifierCombinedClassesBestNumberOfRounds != value)
                {
                    this._bestQualifierCombinedClassesBestNumberOfRounds = value;

                    this.NotifyPropertyChanged("BestQualifierCombinedClassesBestNumberOfRounds");
                }
            }
        }

        /// <summary>
        /// Total round count for the combined-classes best-qualifier report; only a different value
        /// raises a notification.
        /// </summary>
        public long BestQualifierCombinedClassesBestTotalNumberOfRounds
        {
            get
            {
                return _bestQualifierCombinedClassesBestTotalNumberOfRounds;

            }

            set
            {
                if (this._bestQualifierCombinedClassesBestTotalNumberOfRounds != value)
                {
                    this._bestQualifierCombinedClassesBestTotalNumberOfRounds = value;
                    this.NotifyPropertyChanged("BestQualifierCombinedClassesBestTotalNumberOfRounds");
                }
            }
        }

        #endregion Reports

        #region Leaderboard

        /// <summary>
        /// Leaderboard visibility flag held in this instance.
        /// </summary>
        public bool IsLeaderboardVisible
        {
            get
            {
                return _isLeaderboardVisible;
            }

            set
            {
                if (_isLeaderboardVisible != value)
                {
                    _isLeaderboardVisible = value;
                    NotifyPropertyChanged("IsLeaderboardVisible");
                }
            }
        }

        /// <summary>
        /// Read-only text derived from the selected event's MainSeedingType, or empty when no event
        /// is selected; nothing here raises a notification for it.
        /// </summary>
        public string LeaderboardTypeDisplay
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return string.Empty;
                }

                return DisplayHelper.MainSeedingTypeDisplay(ScoringEngineGlobal.SelectedEvent.MainSeedingType);
            }
        }

        /// <summary>
        /// Number of best rounds counted on the leaderboard; also reset whenever
        /// LeaderboardRoundType changes to Practice, Seeding or Qualifying.
        /// </summary>
        public long LeaderboardBestNumberOfRounds
        {
            get
            {
                return _leaderboardBestNumberOfRounds;
            }

            set
            {
                if (_leaderboardBestNumberOfRounds != value)
                {
                    _leaderboardBestNumberOfRounds = value;
                    NotifyPropertyChanged("LeaderboardBestNumberOfRounds");
                }
            }
        }

        /// <summary>
        /// Total rounds available for the leaderboard; reset together with
        /// LeaderboardBestNumberOfRounds when the round type changes.
        /// </summary>
        public long LeaderboardBestTotalNumberOfRounds
        {
            get
            {
                return _leaderboardBestTotalNumberOfRounds;
            }

            set
            {
                if (_leaderboardBestTotalNumberOfRounds != value)
                {
                    _leaderboardBestTotalNumberOfRounds = value;
                    NotifyPropertyChanged("LeaderboardBestTotalNumberOfRounds");
                }
            }
        }

        public RoundType LeaderboardRoundType
        {
            get
            {
                return _leaderboardRoundType;
            }

            set
            {
                // After the type changes, both counts are set to the actual total for that type;
                // for example, switching to Seeding with four seeding rounds held sets total and
                // best to 4, so best-of starts as all rounds. Any other round type leaves both
                // counts as they were.
                if (_leaderboardRoundType != value)
                {
                    _leaderboardRoundType = value;

                    NotifyPropertyChanged("LeaderboardRoundType");

                    if (_leaderboardRoundType == RoundType.Practice)
                    {
                        // Goes through the property setters, so each count raises its own
                        // notification only if its value really changes, after the round-type
                        // notification.
                        LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfPracticeRounds;
                        LeaderboardBestNumberOfRounds = _actualTotalNumberOfPracticeRounds;
                    }
                    else if (_leaderboardRoundType == RoundType.Seeding)
                    {
                        LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfSeedingRounds;
                        LeaderboardBestNumberOfRounds = _actualTotalNumberOfSeedingRounds;
                    }
                    else if (_leaderboardRoundType == RoundType.Qualifying)
                    {
                        LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
                        LeaderboardBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
                    }
                }
            }
        }

        /// <summary>
        /// Race classes of the current event; replacing the instance notifies.
        /// </summary>
        public ObservableCollection<RaceClass> RaceClassesInEvent
        {
            get
            {
                return _raceClassesInEvent;
            }

            set
            {
                if (_raceClassesInEvent != value)
                {
                    _raceClassesInEvent = value;
                    NotifyPropertyChanged("RaceClassesInEvent");
                }
            }
        }

        /// <summary>
        /// Separate list from RaceClassesInEvent, replaced and notified on its own.
        /// </summary>
        public ObservableCollection<RaceClass> RaceClassesInEventWithAllOption
        {
            get
            {
                return _raceClassesInEventWithAllOption;
            }

            set
            {
                if (_raceClassesInEventWithAllOption != value)
                {
                    _raceClassesInEventWithAllOption = value;
                    NotifyPropertyChanged("RaceClassesInEventWithAllOption");
                }
            }
        }

        /// <summary>
        /// Class chosen for the leaderboard; the setter passes the name as a named argument but
        /// notifies the same way as the others.
        /// </summary>
        public RaceClass LeaderboardSelectedRaceClass
        {
            get
            {
                return _leaderboardSelectedRaceClass;
            }

            set
            {
                if (_leaderboardSelectedRaceClass != value)
                {
                    _leaderboardSelectedRaceClass = value;
                    NotifyPropertyChanged(propertyName: "LeaderboardSelectedRaceClass");
                }
            }
        }

        /// <summary>
        /// False when no event is selected; otherwise mirrors the event's
        /// IsUsingPermanentCarNumbers flag, with no notification from here.
        /// </summary>
        public bool IsPermanentNumberVisible
        {
            get
            {
                if (ScoringEngineGlobal.SelectedEvent == null)
                {
                    return false;
                }

                return ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers;
            }
        }

        /// <summary>
        /// Recomputed by CalculateLeftDetailMargin on every read, never cached, so bindings see a
        /// new value only when notified for this name.
        /// </summary>
        public int LeftDetailMargin
        {
            get
            {
                return CalculateLeftDetailMargin();
            }
        }

        #endregion Leaderboard

        #region Race Views

        /// <summary>
        /// View-mode flag; it and the three flags after it are set independently, and nothing here
        /// keeps only one of them true.
        /// </summary>
        public bool IsLiveRaceView
        {
            get
            {
                return _isLiveRaceView;
            }

            set
            {
                if (_isLiveRaceView != value)
                {
                    _isLiveRaceView = value;
                    NotifyPropertyChanged("IsLiveRaceView");
                }
            }
        }

        /// <summary>
        /// Flag for the bump-ups view, stored and notified like the other view modes.
        /// </summary>
        public bool IsBumpUpsView
        {
            get
            {
                return _isBumpUpsView;
            }

            set
            {
                if (_isBumpUpsView != value)
                {
                    _isBumpUpsView = value;
                    NotifyPropertyChanged("IsBumpUpsView");
                }
            }
        }

        /// <summary>
        /// Flag for the ladder-main bump-ups view, kept apart from IsBumpUpsView.
        /// </summary>
        public bool IsLadderMainBumpUpsView
        {
            get
            {
                return _isLadderMainBumpUpsView;
            }

            set
            {
                if (_isLadderMainBumpUpsView != value)
                {
                    _isLadderMainBumpUpsView = value;
                    NotifyPropertyChanged("IsLadderMainBumpUpsView");
                }
            }
        }

        /// <summary>
        /// Flag for the drag-race view.
        /// </summary>
        public bool IsDragRaceView
        {
            get
            {
                return _isDragRaceView;
            }

            set
            {
                if (_isDragRaceView != value)
                {
                    _isDragRaceView = value;
                    NotifyPropertyChanged("IsDragRaceView");
                }
            }
        }

        #endregion Race Views

        #region Timing Segments

        /// <summary>
        /// Scans TrackDecoderSectors on every read for the first sector numbered 1; when none
        /// exists or its Name is null the text "Sector 1" is returned, while an empty name is
        /// returned as it is.
        /// </summary>
        public string Sector1Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Sector 1";
            }
        }

        /// <summary>
        /// Same lookup for sector number 2, falling back to "Sector 2"; if two sectors share a
        /// number the first in the list wins.
        /// </summary>
        public string Sector2Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 2).FirstOrDefault()?.Name ?? "Sector 2";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 3.
        /// </summary>
        public string Sector3Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 3).FirstOrDefault()?.Name ?? "Sector 3";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 4.
        /// </summary>
        public string Sector4Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 4).FirstOrDefault()?.Name ?? "Sector 4";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 5.
        /// </summary>
        public string Sector5Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 5).FirstOrDefault()?.Name ?? "Sector 5";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 6.
        /// </summary>
        public string Sector6Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 6).FirstOrDefault()?.Name ?? "Sector 6";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 7.
        /// </summary>
        public string Sector7Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 7).FirstOrDefault()?.Name ?? "Sector 7";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 8.
        /// </summary>
        public string Sector8Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 8).FirstOrDefault()?.Name ?? "Sector 8";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 9.
        /// </summary>
        public string Sector9Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 9).FirstOrDefault()?.Name ?? "Sector 9";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 10.
        /// </summary>
        public string Sector10Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 10).FirstOrDefault()?.Name ?? "Sector 10";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 11.
        /// </summary>
        public string Sector11Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 11).FirstOrDefault()?.Name ?? "Sector 11";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 12.
        /// </summary>
        public string Sector12Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 12).FirstOrDefault()?.Name ?? "Sector 12";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 13.
        /// </summary>
        public string Sector13Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 13).FirstOrDefault()?.Name ?? "Sector 13";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 14.
        /// </summary>
        public string Sector14Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 14).FirstOrDefault()?.Name ?? "Sector 14";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 15.
        /// </summary>
        public string Sector15Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 15).FirstOrDefault()?.Name ?? "Sector 15";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 16.
        /// </summary>
        public string Sector16Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 16).FirstOrDefault()?.Name ?? "Sector 16";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 17.
        /// </summary>
        public string Sector17Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 17).FirstOrDefault()?.Name ?? "Sector 17";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 18.
        /// </summary>
        public string Sector18Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 18).FirstOrDefault()?.Name ?? "Sector 18";
            }
        }

        /// <summary>
        /// Same lookup and fallback pattern, for sector number 19.
        /// </summary>
        public string Sector19Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 19).FirstOrDefault()?.Name ?? "Sector 19";
            }
        }

        /// <summary>
        /// Last of the twenty sector names; these properties have no setters, so new sector names
        /// reach bindings only through a notification raised elsewhere.
        /// </summary>
        public string Sector20Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 20).FirstOrDefault()?.Name ?? "Sector 20";
            }
        }

        /// <summary>
        /// Same pattern as the sector names but reads TrackDecoderSegments, and only segment number
        /// 1 is exposed, falling back to "Segment 1".
        /// </summary>
        public string Segment1Name
        {
            get
            {
                return ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Segment 1";
            }
        }

        #endregion Timing Segments
        #endregion Public Properties
    }
}
