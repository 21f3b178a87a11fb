/*
 * Keeps the practice screen's edit-session flyout state, the drag-race lane line flags and start
 * settings, and the screen's lifecycle, and routes timing records to live practice sessions.
 * Timing records wait in a concurrent queue; ProcessTimingRecordViewModelQueue drains it and sends
 * GPS records to every session whose transponder matches, and passing records to matching sessions
 * that pass the lap-limit, class, event and membership filters. A passing record from a lap
 * counter that matches no session becomes a new session, after the same filters are checked
 * against the driver information found for its transponder. The start mode and start delay setters
 * push their values to the first ICalraTia decoder, and Close unsubscribes events, saves records
 * and finishes each live session in one database context.
 */
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Like the other notifying properties here, the setter raises PropertyChanged only when
        /// the new value differs, so a binding that writes back the same value causes no
        /// notification.
        /// </summary>
        public bool EditSessionIsAddUpdateTransponder
        {
            get { return _editSessionIsAddUpdateTransponder; }
            set
            {
                if (_editSessionIsAddUpdateTransponder != value)
                {
                    _editSessionIsAddUpdateTransponder = value;
                    NotifyPropertyChanged(nameof(EditSessionIsAddUpdateTransponder));
                }
            }
        }

        /// <summary>
        /// ShowEditSessionFlyout picks the flyout's selected class from this list by matching LID,
        /// so a session whose class is not in this list opens with no class selected.
        /// </summary>
        public ObservableCollection<RaceClass> EditSessionRaceClasses
        {
            get { return _editSessionRaceClasses; }
            set
            {
                if (_editSessionRaceClasses != value)
                {
                    _editSessionRaceClasses = value;
                    NotifyPropertyChanged(nameof(EditSessionRaceClasses));
                }
            }
        }

        public RaceClass EditSessionSelectedRaceClass
        {
            get { return _editSessionSelectedRaceClass; }
            set
            {
                if (_editSessionSelectedRaceClass != value)
                {
                    _editSessionSelectedRaceClass = value;
                    NotifyPropertyChanged(nameof(EditSessionSelectedRaceClass));
                }
            }
        }

        /// <summary>
        /// Each of the three name setters reruns SearchDriversForEditSession after notifying, so
        /// typing in any name box refilters EditSessionFilteredDrivers. ShowEditSessionFlyout
        /// writes the backing fields directly instead, so it runs the search once rather than three
        /// times.
        /// </summary>
        public string EditSessionFirstName
        {
            get { return _editSessionFirstName; }
            set
            {
                if (_editSessionFirstName != value)
                {
                    _editSessionFirstName = value;
                    NotifyPropertyChanged(nameof(EditSessionFirstName));

                    SearchDriversForEditSession();
                }
            }
        }

        public string EditSessionLastName
        {
            get { return _editSessionLastName; }
            set
            {
                if (_editSessionLastName != value)
                {
                    _editSessionLastName = value;
                    NotifyPropertyChanged(nameof(EditSessionLastName));

                    SearchDriversForEditSession();
                }
            }
        }

        public string EditSessionNickName
        {
            get { return _editSessionNickName; }
            set
            {
                if (_editSessionNickName != value)
                {
                    _editSessionNickName = value;
                    NotifyPropertyChanged(nameof(EditSessionNickName));

                    SearchDriversForEditSession();
                }
            }
        }

        /// <summary>
        /// The check compares references, so only assigning a different collection raises this
        /// notification; adding or removing items is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Driver> EditSessionFilteredDrivers
        {
            get { return _editSessionFilteredDrivers; }
            set
            {
                if (_editSessionFilteredDrivers != value)
                {
                    _editSessionFilteredDrivers = value;
                    NotifyPropertyChanged(nameof(EditSessionFilteredDrivers));
                }
            }
        }

        /// <summary>
        /// ShowEditSessionFlyout sets this from the filtered list by DriverLID, so it ends up null
        /// when the session's driver is not among the search results, for example when DriverLID is
        /// 0.
        /// </summary>
        public Driver EditSessionSelectedDriver
        {
            get { return _editSessionSelectedDriver; }
            set
            {
                if (_editSessionSelectedDriver != value)
                {
                    _editSessionSelectedDriver = value;
                    NotifyPropertyChanged(nameof(EditSessionSelectedDriver));
                }
            }
        }

        /// <summary>
        /// There is no backing field: CalculateLeftDetailMargin runs on every read, and since this
        /// property has no setter, bindings only see a new value when a change notification for
        /// this name is raised.
        /// </summary>
        public int LeftDetailMargin
        {
            get { return CalculateLeftDetailMargin(); }
        }

        // TorteRex Drag Race Start Light Properties

        public bool IsCalraTiaPrimary
        {
            // Evaluated on each read against the current primary decoder; the type test yields
            // false when that decoder does not implement ICalraTia, and also when it is null.
            get
            {
                if (ScoringEngineGlobal.DecoderManager.GetPrimaryDecoder() is ICalraTia)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// The left lane has Enabled and Connected flags for the staging, sixty-foot, mid and
        /// speed-trap lines, but only Connected flags for the start and finish lines; each flag has
        /// its own field and none of these setters changes another flag.
        /// </summary>
        public bool IsLeftLaneStagingLineEnabled
        {
            get { return _isLeftLaneStagingLineEnabled; }
            set
            {
                if (_isLeftLaneStagingLineEnabled != value)
                {
                    _isLeftLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStagingLineEnabled));
                }
            }
        }
        public bool IsLeftLaneStagingLineConnected
        {
            get { return _isLeftLaneStagingLineConnected; }
            set
            {
                if (_isLeftLaneStagingLineConnected != value)
                {
                    _isLeftLaneStagingLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStagingLineConnected));
                }
            }
        }

        public bool IsLeftLaneStartLineConnected
        {
            get { return _isLeftLaneStartLineConnected; }
            set
            {
                if (_isLeftLaneStartLineConnected != value)
                {
                    _isLeftLaneStartLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneStartLineConnected));
                }
            }
        }
        public bool IsLeftLaneSixtyFootLineEnabled
        {
            get { return _isLeftLaneSixtyFootLineEnabled; }
            set
            {
                if (_isLeftLaneSixtyFootLineEnabled != value)
                {
                    _isLeftLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSixtyFootLineEnabled));
                }
            }
        }
        public bool IsLeftLaneSixtyFootLineConnected
        {
            get { return _isLeftLaneSixtyFootLineConnected; }
            set
            {
                if (_isLeftLaneSixtyFootLineConnected != value)
                {
                    _isLeftLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSixtyFootLineConnected));
                }
            }
        }
        public bool IsLeftLaneMidLineEnabled
        {
            get { return _isLeftLaneMidLineEnabled; }
            set
            {
                if (_isLeftLaneMidLineEnabled != value)
                {
                    _isLeftLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneMidLineEnabled));
                }
            }
        }
        public bool IsLeftLaneMidLineConnected
        {
            get { return _isLeftLaneMidLineConnected; }
            set
            {
                if (_isLeftLaneMidLineConnected != value)
                {
                    _isLeftLaneMidLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneMidLineConnected));
                }
            }
        }
        public bool IsLeftLaneSpeedTrapLineEnabled
        {
            get { return _isLeftLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isLeftLaneSpeedTrapLineEnabled != value)
                {
                    _isLeftLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSpeedTrapLineEnabled));
                }
            }
        }
        public bool IsLeftLaneSpeedTrapLineConnected
        {
            get { return _isLeftLaneSpeedTrapLineConnected; }
            set
            {
                if (_isLeftLaneSpeedTrapLineConnected != value)
                {
                    _isLeftLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneSpeedTrapLineConnected));
                }
            }
        }
        public bool IsLeftLaneFinishLineConnected
        {
            get { return _isLeftLaneFinishLineConnected; }
            set
            {
                if (_isLeftLaneFinishLineConnected != value)
                {
                    _isLeftLaneFinishLineConnected = value;
                    NotifyPropertyChanged(nameof(IsLeftLaneFinishLineConnected));
                }
            }
        }

        /// <summary>
        /// Right-lane flags mirror the left-lane set line for line, with separate backing fields,
        /// so updating one lane never changes the other.
        /// </summary>
        public bool IsRightLaneStagingLineEnabled
        {
            get { return _isRightLaneStagingLineEnabled; }
            set
            {
                if (_isRightLaneStagingLineEnabled != value)
                {
                    _isRightLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStagingLineEnabled));
                }
            }
        }
        public bool IsRightLaneStagingLineConnected
        {
            get { return _isRightLaneStagingLineConnected; }
            set
            {
                if (_isRightLaneStagingLineConnected != value)
                {
                    _isRightLaneStagingLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStagingLineConnected));
                }
            }
        }
        public bool IsRightLaneStartLineConnected
        {
            get { return _isRightLaneStartLineConnected; }
            set
            {
                if (_isRightLaneStartLineConnected != value)
                {
                    _isRightLaneStartLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneStartLineConnected));
                }
            }
        }
        public bool IsRightLaneSixtyFootLineEnabled
        {
            get { return _isRightLaneSixtyFootLineEnabled; }
            set
            {
                if (_isRightLaneSixtyFootLineEnabled != value)
                {
                    _isRightLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSixtyFootLineEnabled));
                }
            }
        }
        public bool IsRightLaneSixtyFootLineConnected
        {
            get { return _isRightLaneSixtyFootLineConnected; }
            set
            {
                if (_isRightLaneSixtyFootLineConnected != value)
                {
                    _isRightLaneSixtyFootLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSixtyFootLineConnected));
                }
            }
        }
        public bool IsRightLaneMidLineEnabled
        {
            get { return _isRightLaneMidLineEnabled; }
            set
            {
                if (_isRightLaneMidLineEnabled != value)
                {
                    _isRightLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneMidLineEnabled));
                }
            }
        }
        public bool IsRightLaneMidLineConnected
        {
            get { return _isRightLaneMidLineConnected; }
            set
            {
                if (_isRightLaneMidLineConnected != value)
                {
                    _isRightLaneMidLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneMidLineConnected));
                }
            }
        }
        public bool IsRightLaneSpeedTrapLineEnabled
        {
            get { return _isRightLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isRightLaneSpeedTrapLineEnabled != value)
                {
                    _isRightLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSpeedTrapLineEnabled));
                }
            }
        }
        public bool IsRightLaneSpeedTrapLineConnected
        {
            get { return _isRightLaneSpeedTrapLineConnected; }
            set
            {
                if (_isRightLaneSpeedTrapLineConnected != value)
                {
                    _isRightLaneSpeedTrapLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneSpeedTrapLineConnected));
                }
            }
        }
        public bool IsRightLaneFinishLineConnected
        {
            get { return _isRightLaneFinishLineConnected; }
            set
            {
                if (_isRightLaneFinishLineConnected != value)
                {
                    _isRightLaneFinishLineConnected = value;
                    NotifyPropertyChanged(nameof(IsRightLaneFinishLineConnected));
                }
            }
        }


        /// <summary>
        /// These lane-wide Enabled flags have their own fields; none of the setters here copies
        /// them into the per-lane Left or Right flags.
        /// </summary>
        public bool IsLaneStagingLineEnabled
        {
            get { return _isLaneStagingLineEnabled; }
            set
            {
                if (_isLaneStagingLineEnabled != value)
                {
                    _isLaneStagingLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneStagingLineEnabled));
                }
            }
        }
        public bool IsLaneSixtyFootLineEnabled
        {
            get { return _isLaneSixtyFootLineEnabled; }
            set
            {
                if (_isLaneSixtyFootLineEnabled != value)
                {
                    _isLaneSixtyFootLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneSixtyFootLineEnabled));
                }
            }
        }
        public bool IsLaneMidLineEnabled
        {
            get { return _isLaneMidLineEnabled; }
            set
            {
                if (_isLaneMidLineEnabled != value)
                {
                    _isLaneMidLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneMidLineEnabled));
                }
            }
        }
        public bool IsLaneSpeedTrapLineEnabled
        {
            get { return _isLaneSpeedTrapLineEnabled; }
            set
            {
                if (_isLaneSpeedTrapLineEnabled != value)
                {
                    _isLaneSpeedTrapLineEnabled = value;
                    NotifyPropertyChanged(nameof(IsLaneSpeedTrapLineEnabled));
                }
            }
        }

        /// <summary>
        /// Nullable so that no mode can be chosen. Each change is pushed to the decoder through
        /// SetUpdatedCalraTiaStartMode, which returns early on null, so clearing the mode sends
        /// nothing to the decoder.
        /// </summary>
        public CalraTiaStartMode? CalraTiaStartMode
        {
            get { return _calraTiaStartMode; }
            set
            {
                if (_calraTiaStartMode != value)
                {
                    _calraTiaStartMode = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartMode));

                    // Set TorteRex Drag Race Decoder Start Mode
                    SetUpdatedCalraTiaStartMode();
                }
            }
        }

        /// <summary>
        /// Changing either bound sends both values, so the decoder gets the new From paired with
        /// the current To. Example: From 500 and To 1500 send "500,1500"; setting To to 2000 then
        /// sends "500,2000". No ordering check is made between the two.
        /// </summary>
        public int CalraTiaStartDelayFrom
        {
            get { return _calraTiaStartDelayFrom; }
            set
            {
                if (_calraTiaStartDelayFrom != value)
                {
                    _calraTiaStartDelayFrom = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartDelayFrom));

                    // Set TorteRex Drag Race Decoder Start Delay
                    SetUpdatedCalraTiaStartDelay();
                }
            }
        }

        public int CalraTiaStartDelayTo
        {
            get { return _calraTiaStartDelayTo; }
            set
            {
                if (_calraTiaStartDelayTo != value)
                {
                    _calraTiaStartDelayTo = value;
                    NotifyPropertyChanged(nameof(CalraTiaStartDelayTo));

                    // Set TorteRex Drag Race Decoder Start Delay
                    SetUpdatedCalraTiaStartDelay();
                }
            }
        }

        /// <summary>
        /// Besides notifying, a change here calls DeviceCenterBroadcastLivePracticeState, so
        /// connected devices are told whenever the result view is shown or hidden.
        /// </summary>
        public bool IsDragRaceResultVisible
        {
            get => _isDragRaceResultVisible;
            set
            {
                if (_isDragRaceResultVisible != value)
                {
                    _isDragRaceResultVisible = value;
                    NotifyPropertyChanged(nameof(IsDragRaceResultVisible));

                    DeviceCenterBroadcastLivePracticeState();
                }
            }
        }

        /// <summary>
        /// Only notifies; unlike IsDragRaceResultVisible, changing this flag or IsDragRaceFinished
        /// broadcasts nothing.
        /// </summary>
        public bool IsDragRaceStarted
        {
            get => _isDragRaceStarted;
            set
            {
                if (_isDragRaceStarted != value)
                {
                    _isDragRaceStarted = value;
                    NotifyPropertyChanged(nameof(IsDragRaceStarted));
                }
            }
        }


        public bool IsDragRaceFinished
        {
            get => _isDragRaceFinished;
            set
            {
                if (_isDragRaceFinished != value)
                {
                    _isDragRaceFinished = value;
                    NotifyPropertyChanged(nameof(IsDragRaceFinished));
                }
            }
        }

        /// <summary>
        /// The queue is created after the practice, race classes and drivers are loaded, and
        /// ProcessTimingRecordViewModelQueue returns early while it is null. The two static
        /// ScoringEngineGlobal events keep a reference to this instance until Close removes the
        /// handlers.
        /// </summary>
        public PracticeViewModel() : base()
        {
            Initialize();
            LoadPractice();

            // Load Entities
            LoadRaceClasses();
            LoadDrivers();

            // Create
            _timingRecordViewModelQueue = new ConcurrentQueue<TimingRecordViewModel>();

            // Events
            ScoringEngineGlobal.BeforeChildPromotion += ScoringEngineGlobal_BeforeChildPromotion;
            ScoringEngineGlobal.AfterChildPromotion += ScoringEngineGlobal_AfterChildPromotion;

            ConnectEvents();
        }

        /// <summary>
        /// The navigation options argument is not read; each visit reloads race classes and drivers
        /// so the lists reflect edits made elsewhere before the view is shown.
        /// </summary>
        public void NavigateTo(object? viewNavigationOptions)
        {
            RefreshIsFullScreen();

            LoadRaceClasses();
            LoadDrivers();

            IsVisible = true;
        }

        public void RefreshTo()
        {

        }

        /// <summary>
        /// Only hides the view: event handlers, the queue and live sessions stay in place, so
        /// records keep being handled while the view is away.
        /// </summary>
        public void NavigateAway()
        {
            IsVisible = false;
        }

        public void Close()
        {
            // Set first, before any handler is removed or session finished, so code that checks
            // _isClosing sees the shutdown state during the steps below.
            _isClosing = true;

            // These removals pair with the subscriptions in the constructor; without them the
            // static events would keep calling this closed instance.
            ScoringEngineGlobal.BeforeChildPromotion -= ScoringEngineGlobal_BeforeChildPromotion;
            ScoringEngineGlobal.AfterChildPromotion -= ScoringEngineGlobal_AfterChildPromotion;

            DisconnectEvents();

            // Records are saved before the sessions are finished in the context below.
            DecoderHelper.SaveRecordsToDatabase();

            using (var scoringEngineDBContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // ToArray takes a snapshot, so the loop still works if finishing a session changes
                // the live list; all sessions share one context, and the single SaveChanges after
                // the loop writes their changes in one call.
                foreach (var raceSessionViewModel in _practiceSessionLiveViewModels.ToArray())
                {
                    raceSessionViewModel.PracticeSessionFinish(scoringEngineDBContext);
                }

                scoringEngineDBContext.SaveChanges();
            }

            // Cleared only after the database save, so the sessions are still listed while they
            // are being finished.
            PracticeSessionLiveViewModels.Clear();
        }

        /// <summary>
        /// Sends all practice data, then driver changes, then the live session state with false;
        /// ProcessPassingRecordViewModel calls this after adding a new session and then broadcasts
        /// again with true.
        /// </summary>
        public void TriggerBroadcastRefresh()
        {
            BroadcastAllPracticeData();
            BroadcastDriverDataChanges();

            DeviceCenterBroadcastLivePracticeSession(false);
        }

        /// <summary>
        /// A null argument returns before any state changes. Otherwise the flyout is filled from
        /// the session, the driver search is rerun, the session's driver is selected from the
        /// results, and every other flyout is closed so only the edit flyout is open.
        /// </summary>
        public void ShowEditSessionFlyout(PracticeSessionLiveViewModel practiceSessionLiveViewModel)
        {
            if (practiceSessionLiveViewModel == null)
            {
                return;
            }

            this.EditSessionPracticeSessionLiveViewModel = practiceSessionLiveViewModel;
            this.EditSessionSelectedRaceClass = _editSessionRaceClasses.Where(x => x.LID == practiceSessionLiveViewModel.RaceClassLID).FirstOrDefault();
            // A DriverLID of 0 means no driver is bound, so the name boxes open empty instead of
            // showing the session's name values.
            this._editSessionFirstName = (practiceSessionLiveViewModel.DriverLID == 0) ? null : practiceSessionLiveViewModel.FirstName;
            NotifyPropertyChanged(nameof(EditSessionFirstName));

            this._editSessionLastName = (practiceSessionLiveViewModel.DriverLID == 0) ? null : practiceSessionLiveViewModel.LastName;
            NotifyPropertyChanged(nameof(EditSessionLastName));

            this._editSessionNickName = (practiceSessionLiveViewModel.DriverLID == 0) ? null : practiceSessionLiveViewModel.NickName;
            NotifyPropertyChanged(nameof(EditSessionNickName));

            // Must run before the driver is selected below, because that selection reads
            // _editSessionFilteredDrivers, which this search fills from the three names just set.
            SearchDriversForEditSession();

            this.EditSessionSelectedDriver = _editSessionFilteredDrivers.Where(x => x.LID == practiceSessionLiveViewModel.DriverLID).FirstOrDefault();

            // Every other flyout is hidden first so the edit flyout opens alone.
            this.IsSettingsFlyoutVisible = false;
            this.IsTimerFlyoutVisible = false;
            this.IsDisplayFlyoutVisible = false;
            this.IsColumnsFlyoutVisible = false;
            this.IsColorsFlyoutVisible = false;
            this.IsCamerasFlyoutVisible = false;
            this.IsReportsFlyoutVisible = false;
            this.IsEditSessionFlyoutVisible = true;
        }

        /// <summary>
        /// Returns at once when the queue is null or empty. Otherwise it dequeues until TryDequeue
        /// fails, so records enqueued by other threads while the loop runs are handled in the same
        /// call; records that are neither GPS nor passing records match no case and are dropped.
        /// </summary>
        private void ProcessTimingRecordViewModelQueue()
        {
            if (_timingRecordViewModelQueue == null)
            {
                return;
            }

            if (_timingRecordViewModelQueue.Count == 0)
            {
                return;
            }

            while (_timingRecordViewModelQueue.TryDequeue(out TimingRecordViewModel? timingRecordViewModel))
            {
                switch (timingRecordViewModel)
                {
                    // The GPS case is tested first, so a record matching both types would be
                    // handled as GPS only.
                    case GPSRecordViewModel gpsRecordViewModel:
                        {
                            ProcessGPSRecordViewModel(gpsRecordViewModel);
                            continue;
                        }
                    case PassingRecordViewModel passingRecordViewModel:
                        {
                            ProcessPassingRecordViewModel(passingRecordViewModel);
                            continue;
                        }
                }
            }
        }

        /// <summary>
        /// GPS records pass no lap, class, event or membership filter and never create a session; a
        /// record that matches no session is simply discarded.
        /// </summary>
        private void ProcessGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel)
        {
            if (gpsRecordViewModel == null)
            {
                return;
            }

            // Process all matching sessions
            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in _practiceSessionLiveViewModels.ToArray())
            {
                // The loop walks a ToArray snapshot, and a record can be added to more than one
                // session when several match its transponder number.
                if (!TimingEngineManager.IsGPSRecordMatch(practiceSessionLiveViewModel, gpsRecordViewModel.TransponderNumber))
                {
                    continue;
                }

                practiceSessionLiveViewModel.AddGPSRecordViewModel(gpsRecordViewModel);
            }
        }

        /// <summary>
        /// Each matching session that passes the filters receives the record, and the loop
        /// continues, so one record can reach several sessions. A failing filter returns from the
        /// whole method, so later sessions are skipped, no new session is created and the closing
        /// broadcast is not sent.
        /// </summary>
        private void ProcessPassingRecordViewModel(PassingRecordViewModel passingRecordViewModel)
        {
            if (passingRecordViewModel == null)
            {
                return;
            }

            bool isVehicleFound = false;

            // Process All Matching Sessions
            foreach (PracticeSessionLiveViewModel practiceSessionLiveViewModel in _practiceSessionLiveViewModels.ToArray())
            {
                // Is Passing Record Match?
                if (!TimingEngineManager.IsPassingRecordMatch(practiceSessionLiveViewModel, passingRecordViewModel.ManualNumber, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber))
                {
                    continue;
                }

                // Example: with LapLimitCount 10, a session with 10 completed laps ends processing
                // here and the record is not added to it.
                if (IsLapLimit)
                {
                    if (practiceSessionLiveViewModel.CompletedLaps >= LapLimitCount)
                    {
                        return;
                    }
                }

                // A class filter LID of 0 means no class filter; any other value requires the
                // session's class to match.
                if (_raceClassFilter.LID != 0)
                {
                    if (practiceSessionLiveViewModel.RaceClassLID != _raceClassFilter.LID)
                    {
                        return;
                    }
                }

                // Event filters apply only while an event is selected. The "!= true" tests treat a
                // missing registration the same as an unregistered one, and OnlyRegisteredPaid
                // requires both IsRegistered and IsPaid to be true.
                if (_practiceEventFilterType != PracticeEventFilterType.Anyone)
                {
                    if (ScoringEngineGlobal.SelectedEvent != null)
                    {
                        if (_practiceEventFilterType == PracticeEventFilterType.OnlyRegistered)
                        {
                            if (practiceSessionLiveViewModel.EventRegistration?.IsRegistered != true)
                            {
                                return;
                            }
                        }
                        if (_practiceEventFilterType == PracticeEventFilterType.OnlyRegisteredPaid)
                        {
                            if (practiceSessionLiveViewModel.EventRegistration?.IsRegistered != true || practiceSessionLiveViewModel.EventRegistration?.IsPaid != true)
                            {
                                return;
                            }
                        }
                    }
                }

                // OnlyValid requires a membership with an expiration date that is not before the
                // current local time; a missing membership or missing date fails the filter.
                if (_practiceMembershipFilterType == PracticeMembershipFilterType.OnlyValid)
                {
                    if (practiceSessionLiveViewModel.DriverMembership == null)
                    {
                        return;
                    }

                    if (practiceSessionLiveViewModel.DriverMembership.ExpirationDate == null)
                    {
                        return;
                    }

                    if (practiceSessionLiveViewModel.DriverMembership.ExpirationDate < DateTime.Now)
                    {
                        return;
                    }
                }

                practiceSessionLiveViewModel.AddPassingRecordViewModel(passingRecordViewModel);

                isVehicleFound = true;
                continue;
            }

            // A new session is created only for lap-counter records; an unmatched record from any
            // other source adds no session and only reaches the closing broadcast.
            if (!isVehicleFound)
            {
                if (passingRecordViewModel.IsLapCounter)
                {
                    // The lookup receives the filter's class LID only when a non-zero class filter
                    // is set; otherwise it gets null.
                    long? raceClassLID = null;
                    if (_raceClassFilter != null)
                    {
                        if (_raceClassFilter.LID != 0)
                        {
                            raceClassLID = _raceClassFilter.LID;
                        }
                    }
                    (EventRegistration? eventRegistration, DriverMembership? driverMembership, Driver? driver, RaceClass? raceClass) = TransponderHelper.FindDriverInformationByTransponder(ScoringEngineGlobal.SelectedEvent?.LID, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, raceClassLID);

                    // The same filters are now checked against the looked-up driver information.
                    // Example: with class filter 5 and a transponder that resolves to no class,
                    // null differs from 5, so the method returns without creating a session.
                    if (_raceClassFilter.LID != 0)
                    {
                        if (raceClass?.LID != _raceClassFilter.LID)
                        {
                            return;
                        }
                    }

                    if (_practiceEventFilterType != PracticeEventFilterType.Anyone)
                    {
                        if (ScoringEngineGlobal.SelectedEvent != null)
                        {
                            if (_practiceEventFilterType == PracticeEventFilterType.OnlyRegistered)
                            {
                                if (eventRegistration?.IsRegistered != true)
                                {
                                    return;
                                }
                            }
                            if (_practiceEventFilterType == PracticeEventFilterType.OnlyRegisteredPaid)
                            {
                                if (eventRegistration?.IsRegistered != true || eventRegistration?.IsPaid != true)
                                {
                                    return;
                                }
                            }
                        }
                    }

                    if (_practiceMembershipFilterType == PracticeMembershipFilterType.OnlyValid)
                    {
                        if (driverMembership == null)
                        {
                            return;
                        }

                        if (driverMembership.ExpirationDate == null)
                        {
                            return;
                        }

                        if (driverMembership.ExpirationDate < DateTime.Now)
                        {
                            return;
                        }
                    }

                    // The car number is derived from the record's video frequency and passed into
                    // the new session below.
                    long carNumber = GenerateCarNumber(passingRecordViewModel.VideoFrequency);

                    // The new session is seeded from this first passing record: its transponder,
                    // time, decoder order, signal, voltage and temperature, plus the registration,
                    // driver and class found by the lookup.
                    PracticeSessionLiveViewModel practiceSessionLiveViewModel = new PracticeSessionLiveViewModel(this, passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.MicrosecondsUTC, eventRegistration, driver, raceClass, carNumber, passingRecordViewModel.DecoderOrderNumber, passingRecordViewModel.SplitOrderNumberAfter, passingRecordViewModel.SignalStrength, passingRecordViewModel.NumberOfHits, passingRecordViewModel.Voltage, passingRecordViewModel.TemperatureCelcius);

                    // Sector switch and speed-trap start information is applied while the session
                    // is not yet in the list, so the broadcast below sees it already set.
                    TimingEngineManager.UpdateSectorSwitchInformation(practiceSessionLiveViewModel, passingRecordViewModel);
                    TimingEngineManager.ProcessSpeedTrapStart(practiceSessionLiveViewModel, passingRecordViewModel);

                    _practiceSessionLiveViewModels.Add(practiceSessionLiveViewModel);

                    TriggerBroadcastRefresh();
                }
            }

            // Runs after a record was added to a session or a new one created, and also when
            // nothing matched; it is skipped only when a filter returned early.
            DeviceCenterBroadcastLivePracticeSession(true);
        }

        /// <summary>
        /// Null means no mode was chosen and nothing is sent. The mode goes to the first ICalraTia
        /// decoder found, which need not be the primary decoder, and is passed as its int value.
        /// </summary>
        public void SetUpdatedCalraTiaStartMode()
        {
            if (CalraTiaStartMode == null) { return; }

            ICalraTia? decoder = ScoringEngineGlobal.DecoderManager.GetDecodersOfType<ICalraTia>().FirstOrDefault();
            if (decoder == null) { return; }
            decoder.SetStartMode((int)CalraTiaStartMode);
        }

        /// <summary>
        /// Both bounds are joined as "From,To", so From 1000 and To 3000 send "1000,3000". When no
        /// ICalraTia decoder is present, the values remain on this view model and nothing is sent.
        /// </summary>
        public void SetUpdatedCalraTiaStartDelay()
        {
            ICalraTia? decoder = ScoringEngineGlobal.DecoderManager.GetDecodersOfType<ICalraTia>().FirstOrDefault();
            if (decoder == null) { return; }
            decoder.SetStartDelay($"{CalraTiaStartDelayFrom},{CalraTiaStartDelayTo}");
        }
    }
}
