/*
 * Backs a practice-session display by asking the shared client worker for live race state,
 * practice state, time sync and session lists, and turning each response into bindable properties.
 * Colours, display mode, row count and zoom are read from RaceVisionGlobal, and its
 * setting-changed events re-raise the matching property notifications. A heartbeat event counts
 * the session timer down locally between server time syncs and ticks every session row. A
 * race-state response whose race id differs from the last one triggers a request for that race's
 * entries, which then fill the next-race ticker. The constructor subscribes to all these events,
 * Unload removes them, and NavigateTo or an accepted login asks the server for everything again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.ViewModel
{
    public class PracticeViewModel : ViewModelBase
    {
        /// <summary>
        /// Built in the constructor from the synchronization context current at that moment, so
        /// session-list changes queued through it run on the thread that created this view model;
        /// TaskScheduler.FromCurrentSynchronizationContext throws if there is no current context,
        /// so construction must happen on a thread that has one.
        /// </summary>
        TaskFactory _uiTaskFactory;

        /// <summary>
        /// Set for the duration of one heartbeat handler run; a heartbeat that arrives while it is
        /// set is dropped rather than queued.
        /// </summary>
        private bool _heartbeatProcessing;
        /// <summary>
        /// Time of the end of the last heartbeat run (or of Initialize before the first one);
        /// TickPracticeTimeSync subtracts the time since this moment from the countdown.
        /// </summary>
        private DateTime _lastTick;
        public PracticeViewModel()
        {
            _uiTaskFactory = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

            Initialize();
        }

        public string PrimaryForegroundColor
        {
            get
            {
                return RaceVisionGlobal.PrimaryForegroundColor;
            }
        }

        public string PrimaryBackgroundColor
        {
            get
            {
                return RaceVisionGlobal.PrimaryBackgroundColor;
            }
        }

        public string LiveContentBackgroundColor
        {
            get
            {
                return RaceVisionGlobal.LiveContentBackgroundColor;
            }
        }

        public PracticeDisplayMode PracticeDisplayMode
        {
            get
            {
                return RaceVisionGlobal.PracticeDisplayMode;
            }
        }

        public long RowsDisplayed
        {
            get
            {
                return RaceVisionGlobal.RowsDisplayed;
            }
        }

        private Boolean _isTimerRunning;
        public Boolean IsTimerRunning
        {
            get
            {
                return _isTimerRunning;
            }
            set
            {
                if (_isTimerRunning != value)
                {
                    _isTimerRunning = value;

                    this.NotifyPropertyChanged("IsTimerRunning");
                }
            }
        }
        private PracticeMode _practiceMode;
        public PracticeMode PracticeMode
        {
            get
            {
                return _practiceMode;
            }
            set
            {
                if (_practiceMode != value)
                {
                    _practiceMode = value;

                    // TimerTypeText is computed from _practiceMode, so it must be re-announced
                    // whenever the mode changes or the bound label would keep the old text.
                    this.NotifyPropertyChanged("PracticeMode");
                    this.NotifyPropertyChanged("TimerTypeText");
                }
            }
        }

        /// <summary>
        /// Label for the countdown, chosen from the current mode; a mode outside the two handled
        /// values gives an empty label.
        /// </summary>
        public string TimerTypeText
        {
            get
            {
                switch (_practiceMode)
                {
                    case PracticeMode.RoundMode:
                        return "Session Time Left";
                    case PracticeMode.SwitchMode:
                        return "Session Switching Time Left";

                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Server-supplied time left, replaced on each time-sync response and reduced locally by
        /// every heartbeat in between.
        /// </summary>
        private TimeSpan _secondsRemaining;
        /// <summary>
        /// Formats the remaining time as minutes and seconds only, so 75 seconds shows "01:15" and
        /// 1 hour 2 minutes 5 seconds shows "02:05". It has no setter, so every change to
        /// _secondsRemaining is followed by an explicit "Timer" notification.
        /// </summary>
        public string Timer
        {
            get
            {
                return string.Format("{0:mm\\:ss}", _secondsRemaining);
            }
        }

        private ObservableCollection<PracticeSessionViewModel> _practiceSessionViewModels;
        public ObservableCollection<PracticeSessionViewModel> PracticeSessionViewModels
        {
            get
            {
                return _practiceSessionViewModels;
            }
            set
            {
                if (_practiceSessionViewModels != value)
                {
                    _practiceSessionViewModels = value;

                    this.NotifyPropertyChanged("PracticeSessionViewModels");
                }
            }
        }

        private float _scaleX;
        public float ScaleX
        {
            get
            {
                return _scaleX;
            }
            set
            {
                if (_scaleX != value)
                {
                    _scaleX = value;
                    this.NotifyPropertyChanged("ScaleX");
                }
            }
        }

        private float _scaleY;
        public float ScaleY
        {
            get
            {
                return _scaleY;
            }
            set
            {
                if (_scaleY != value)
                {
                    _scaleY = value;
                    this.NotifyPropertyChanged("ScaleY");
                }
            }
        }
        public TorteRex.DeviceCenter.Objects.Enums.DriverDisplayType DriverDisplayType
        {
            get
            {
                return RaceVisionGlobal.DriverDisplayType;
            }
        }

        /// <summary>
        /// Id of the race whose entries were last requested; it starts at 0, so the first
        /// race-state response with any other id triggers a request.
        /// </summary>
        private long _raceLID;

        private Boolean _isNextRaceTickerVisible;
        public Boolean IsNextRaceTickerVisible
        {
            get
            {
                return _isNextRaceTickerVisible;
            }
            set
            {
                if (_isNextRaceTickerVisible != value)
                {
                    _isNextRaceTickerVisible = value;

                    this.NotifyPropertyChanged("IsNextRaceTickerVisible");
                }
            }
        }

        /// <summary>
        /// Race returned with the last entry response; the NextRace* properties fall back to empty
        /// text or "Transparent" while it is null.
        /// </summary>
        private TorteRex.DeviceCenter.Objects.Methods.Race _nextRace;

        private ObservableCollection<TorteRex.DeviceCenter.Objects.Methods.RaceEntry> _nextRaceTickerRaceEntries;
        public ObservableCollection<TorteRex.DeviceCenter.Objects.Methods.RaceEntry> NextRaceTickerRaceEntries
        {
            get
            {
                return _nextRaceTickerRaceEntries;
            }
            set
            {
                if (_nextRaceTickerRaceEntries != value)
                {
                    _nextRaceTickerRaceEntries = value;

                    this.NotifyPropertyChanged("NextRaceTickerRaceEntries");
                }
            }
        }

        private long _nextRaceTickerWidth;
        public long NextRaceTickerWidth
        {
            get
            {
                return _nextRaceTickerWidth;
            }
            // Only NextRaceTickerScrollTo is announced here, because that is the value derived
            // from the width; NextRaceAnimationChange is then raised so subscribers learn the
            // scroll distance has changed.
            set
            {
                if (_nextRaceTickerWidth != value)
                {
                    _nextRaceTickerWidth = value;

                    this.NotifyPropertyChanged("NextRaceTickerScrollTo");
                    OnNextRaceAnimationChange();
                }
            }
        }

        /// <summary>
        /// The negated sum of ticker width and window width, so a ticker 800 wide in a window 1920
        /// wide gives -2720.
        /// </summary>
        public long NextRaceTickerScrollTo
        {
            get
            {
                return (-1L) * (_nextRaceTickerWidth + RaceVisionGlobal.WindowWidth);
            }
        }

        public long NextRaceTickerLoopSeconds
        {
            get
            {
                return RaceVisionGlobal.PracticeNextRaceTickerLoopSeconds;
            }
        }

        public string NextRaceOrderNumber
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.OrderNumber.ToString();
            }
        }

        public string NextRaceClassColor
        {
            get
            {
                if (_nextRace == null)
                {
                    return "Transparent";
                }

                return _nextRace.RaceClassColor;
            }
        }

        public string NextRaceClassName
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.RaceClassName;
            }
        }

        public string NextRaceInformation
        {
            get
            {
                if (_nextRace == null)
                {
                    return string.Empty;
                }

                return _nextRace.RaceInformation;
            }
        }

        /// <summary>
        /// Fields are assigned directly here instead of through their setters, so no change
        /// notifications are raised for these starting values.
        /// </summary>
        private void Initialize()
        {
            _heartbeatProcessing = false;
            _lastTick = DateTime.Now;

            _practiceMode = PracticeMode.RoundMode;
            _practiceSessionViewModels = new ObservableCollection<PracticeSessionViewModel>();

            // Same visibility logic as the practice-settings handler: when shown,
            // NextRaceAnimationChange is raised as well.
            if(RaceVisionGlobal.PracticeShowNextRaceTicker == false)
            {
                this.IsNextRaceTickerVisible = false;
            }
            else
            {
                this.IsNextRaceTickerVisible = true;
                this.OnNextRaceAnimationChange();
            }

            UpdateDisplayZoom();

            // Every handler added here is removed again in Unload; a new subscription needs a
            // matching removal there.
            RaceVisionGlobal.HeartbeatTimerElapsed += new EventHandler(RaceVisionGlobal_HeartbeatTimerElapsed);
            RaceVisionGlobal.GeneralSettingChanged += new EventHandler(RaceVisionGlobal_GeneralSettingChanged);
            RaceVisionGlobal.PracticeSettingChanged += new EventHandler(RaceVisionGlobal_PracticeSettingChanged);
            RaceVisionGlobal.TimingColorSettingChanged += new EventHandler(RaceVisionGlobal_TimingColorSettingChanged);
            RaceVisionGlobal.TimingColumnSettingChanged += new EventHandler(RaceVisionGlobal_TimingColumnSettingChanged);

            RaceVisionGlobal.ClientWorker.LoginResponse += new EventHandler(ClientWorker_LoginResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeStateResponse += new EventHandler(ClientWorker_LivePracticeStateResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeSessionResponse += new EventHandler(ClientWorker_LivePracticeSessionResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeTimeSyncResponse += new EventHandler(ClientWorker_LivePracticeTimeSyncResponse);
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse += new EventHandler(ClientWorker_LiveRaceStateResponse);
            RaceVisionGlobal.ClientWorker.RaceEntryByRaceResponse += new EventHandler(ClientWorker_RaceEntryByRaceResponse);
        }

        /// <summary>
        /// Only starts requests; the data arrives later through the ClientWorker response handlers
        /// subscribed in Initialize.
        /// </summary>
        public void NavigateTo()
        {
            UpdateAll();
        }

        /// <summary>
        /// Removing a new delegate works because delegate equality compares the target method and
        /// instance, so each line detaches the handler added in Initialize.
        /// </summary>
        public void Unload()
        {
            RaceVisionGlobal.HeartbeatTimerElapsed -= new EventHandler(RaceVisionGlobal_HeartbeatTimerElapsed);
            RaceVisionGlobal.GeneralSettingChanged -= new EventHandler(RaceVisionGlobal_GeneralSettingChanged);
            RaceVisionGlobal.PracticeSettingChanged -= new EventHandler(RaceVisionGlobal_PracticeSettingChanged);
            RaceVisionGlobal.TimingColorSettingChanged -= new EventHandler(RaceVisionGlobal_TimingColorSettingChanged);
            RaceVisionGlobal.TimingColumnSettingChanged -= new EventHandler(RaceVisionGlobal_TimingColumnSettingChanged);

            RaceVisionGlobal.ClientWorker.LoginResponse -= new EventHandler(ClientWorker_LoginResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeStateResponse -= new EventHandler(ClientWorker_LivePracticeStateResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeSessionResponse -= new EventHandler(ClientWorker_LivePracticeSessionResponse);
            RaceVisionGlobal.ClientWorker.LivePracticeTimeSyncResponse -= new EventHandler(ClientWorker_LivePracticeTimeSyncResponse);
            RaceVisionGlobal.ClientWorker.LiveRaceStateResponse -= new EventHandler(ClientWorker_LiveRaceStateResponse);
            RaceVisionGlobal.ClientWorker.RaceEntryByRaceResponse -= new EventHandler(ClientWorker_RaceEntryByRaceResponse);
        }

        /// <summary>
        /// Sends the four requests in turn; each answer is handled independently by its own
        /// response event, so the order of arrival is not relied upon.
        /// </summary>
        private void UpdateAll()
        {
            RaceVisionGlobal.ClientWorker.SendLiveRaceStateRequest(new LiveRaceStateRequest());
            RaceVisionGlobal.ClientWorker.SendLivePracticeStateRequest(new LivePracticeStateRequest());
            RaceVisionGlobal.ClientWorker.SendLivePracticeTimeSyncRequest(new LivePracticeTimeSyncRequest());
            RaceVisionGlobal.ClientWorker.SendLivePracticeSessionRequest(new LivePracticeSessionRequest());
        }

        private void UpdateLivePracticeState(LivePracticeStateResponse livePracticeStateResponse)
        {
            if (livePracticeStateResponse == null)
            {
                return;
            }
        }

        /// <summary>
        /// Reconciles the bound session list with the server list by LID: rows whose LID is absent
        /// are removed, matching rows are updated in place and new LIDs are appended. For example,
        /// rows A, B, C against a response of B and D leave B updated and D added, with A and C
        /// removed.
        /// </summary>
        private void UpdateLivePracticeSession(LivePracticeSessionResponse livePracticeSessionResponse)
        {
            if (livePracticeSessionResponse == null)
            {
                return;
            }

            // The whole reconciliation runs through the captured synchronization context, so the
            // ObservableCollection is changed on the thread that created this view model.
            _uiTaskFactory.StartNew(() =>
            {
                // Iterates a snapshot array because removing items from the collection while
                // enumerating it directly would throw an InvalidOperationException.
                PracticeSessionViewModel[] currentPracticeSessionViewModelsToChange = _practiceSessionViewModels.ToArray();

                foreach (PracticeSessionViewModel pVm in currentPracticeSessionViewModelsToChange)
                {
                    if (livePracticeSessionResponse.LivePracticeSessions.Any(x => x.LID == pVm.LID) == false)
                    {
                        _practiceSessionViewModels.Remove(pVm);
                    }
                }

                foreach (TorteRex.DeviceCenter.Objects.Methods.LivePracticeSession livePracticeSession in livePracticeSessionResponse.LivePracticeSessions)
                {
                    // Looks up the row by LID; if duplicate LIDs existed, only the first match
                    // would be updated.
                    PracticeSessionViewModel practiceSessionCarViewModel = this.PracticeSessionViewModels.Where(x => x.LID == livePracticeSession.LID).FirstOrDefault();

                    if (practiceSessionCarViewModel != null)
                    {
                        practiceSessionCarViewModel.UpdatePracticeSessionInformation(livePracticeSession);
                    }
                    else
                    {
                        // New rows receive this view model as their parent, together with the
                        // session data they start from.
                        PracticeSessionViewModels.Add(new PracticeSessionViewModel(this, livePracticeSession));
                    }
                }
            });
        }

        /// <summary>
        /// Overwrites the local countdown with the server's values; the heartbeat then keeps
        /// counting down from this point until the next sync.
        /// </summary>
        private void UpdateLivePracticeTimeSync(LivePracticeTimeSyncResponse livePracticeTimeSyncResponse)
        {
            if (livePracticeTimeSyncResponse == null)
            {
                return;
            }

            // Set through the properties so each raises its own change notification, and
            // PracticeMode also refreshes TimerTypeText.
            this.IsTimerRunning = livePracticeTimeSyncResponse.IsTimerRunning;
            this.PracticeMode = ConvertPracticeTimeSyncStateToPracticeMode(livePracticeTimeSyncResponse.PracticeTimeSyncState);
            _secondsRemaining = livePracticeTimeSyncResponse.SecondsRemaining;
            this.NotifyPropertyChanged("Timer");
        }

        private void UpdateLiveRaceState(LiveRaceStateResponse liveRaceStateResponse)
        {
            if (liveRaceStateResponse == null)
            {
                return;
            }

            CheckForRaceChange(liveRaceStateResponse.RaceLID);
        }

        /// <summary>
        /// Requests entries only when the race id changes, so repeated race-state responses for the
        /// same race send nothing. The id is stored after the request is sent; the entries come
        /// back through ClientWorker_RaceEntryByRaceResponse.
        /// </summary>
        private void CheckForRaceChange(long raceLID)
        {
            if (_raceLID != raceLID)
            {
                RaceEntryByRaceRequest raceEntryByRaceRequest = new RaceEntryByRaceRequest();
                raceEntryByRaceRequest.RaceLID = raceLID;

                RaceVisionGlobal.ClientWorker.SendRaceEntryByRaceRequest(raceEntryByRaceRequest);

                _raceLID = raceLID;
            }
        }

        /// <summary>
        /// Any sync state other than the switching state, including unknown values, maps to
        /// RoundMode.
        /// </summary>
        private PracticeMode ConvertPracticeTimeSyncStateToPracticeMode(DeviceCenter.Objects.Enums.PracticeTimeSyncState practiceTimeSyncState)
        {
            switch (practiceTimeSyncState)
            {
                case DeviceCenter.Objects.Enums.PracticeTimeSyncState.RaceSessionMode:
                    return PracticeMode.RoundMode;
                case DeviceCenter.Objects.Enums.PracticeTimeSyncState.RaceSessionSwitchingMode:
                    return PracticeMode.SwitchMode;
                default:
                    return PracticeMode.RoundMode;
            }
        }

        /// <summary>
        /// Subtracts the wall-clock time since _lastTick, so with 10:00 remaining and a tick 1
        /// second after the previous one the timer shows 09:59. _lastTick is moved forward by the
        /// heartbeat handler, not here.
        /// </summary>
        private void TickPracticeTimeSync()
        {
            _secondsRemaining = _secondsRemaining.Subtract(DateTime.Now.Subtract(_lastTick));
            this.NotifyPropertyChanged("Timer");
        }

        /// <summary>
        /// Gives every session row its own tick; a null list is skipped.
        /// </summary>
        private void TickPracticeSessionInformation()
        {
            if (_practiceSessionViewModels == null)
            {
                return;
            }

            foreach (PracticeSessionViewModel practiceSessionViewModel in _practiceSessionViewModels)
            {
                practiceSessionViewModel.Tick();
            }
        }

        /// <summary>
        /// Maps the zoom setting linearly to a scale factor applied equally to both axes: zoom 0
        /// gives 0.5, zoom 10 gives 1.0 and zoom 20 gives 1.5.
        /// </summary>
        private void UpdateDisplayZoom()
        {
            this.ScaleX = 0.5f + (0.05f * RaceVisionGlobal.PracticeDisplayZoom);
            this.ScaleY = 0.5f + (0.05f * RaceVisionGlobal.PracticeDisplayZoom);
        }

        /// <summary>
        /// Announces the four detail properties derived from _nextRace, then replaces the entry
        /// collection with a new instance so the setter sees a different reference and raises its
        /// notification.
        /// </summary>
        private void UpdateNextRaceTicker(RaceEntryByRaceResponse raceEntryByRaceResponse)
        {
            _nextRace = raceEntryByRaceResponse.Race;

            this.NotifyPropertyChanged("NextRaceOrderNumber");
            this.NotifyPropertyChanged("NextRaceClassColor");
            this.NotifyPropertyChanged("NextRaceClassName");
            this.NotifyPropertyChanged("NextRaceInformation");

            this.NextRaceTickerRaceEntries = new ObservableCollection<DeviceCenter.Objects.Methods.RaceEntry>(raceEntryByRaceResponse.RaceEntries);
        }

        #region Events
        /// <summary>
        /// Raised when the ticker is made visible or its width changes; it is sent with a null
        /// sender and empty event arguments.
        /// </summary>
        public event EventHandler NextRaceAnimationChange;

        public void OnNextRaceAnimationChange()
        {
            if (NextRaceAnimationChange != null)
            {
                NextRaceAnimationChange(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The flag makes a heartbeat that overlaps a running one return at once. _lastTick is
        /// updated only after both ticks, so the next countdown step measures from the end of this
        /// run.
        /// </summary>
        private void RaceVisionGlobal_HeartbeatTimerElapsed(object sender, EventArgs e)
        {
            if (_heartbeatProcessing)
            {
                return;
            }

            _heartbeatProcessing = true;

            TickPracticeTimeSync();
            TickPracticeSessionInformation();

            _lastTick = DateTime.Now;

            _heartbeatProcessing = false;
        }

        private void RaceVisionGlobal_GeneralSettingChanged(object sender, EventArgs e)
        {
            this.NotifyPropertyChanged("PrimaryForegroundColor");
            this.NotifyPropertyChanged("PrimaryBackgroundColor");
            this.NotifyPropertyChanged("LiveContentBackgroundColor");
        }

        /// <summary>
        /// Re-announces the settings read straight from RaceVisionGlobal, re-applies ticker
        /// visibility and recomputes the zoom scales from the new setting.
        /// </summary>
        private void RaceVisionGlobal_PracticeSettingChanged(object sender, EventArgs e)
        {
            this.NotifyPropertyChanged("PracticeDisplayMode");
            this.NotifyPropertyChanged("RowsDisplayed");

            if (RaceVisionGlobal.PracticeShowNextRaceTicker == false)
            {
                this.IsNextRaceTickerVisible = false;
            }
            else
            {
                this.IsNextRaceTickerVisible = true;
                this.OnNextRaceAnimationChange();
            }

            UpdateDisplayZoom();
        }

        private void RaceVisionGlobal_TimingColorSettingChanged(object sender, EventArgs e)
        {
        }

        private void RaceVisionGlobal_TimingColumnSettingChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Casts the generic arguments to the login response type; arguments of any other type
        /// would throw an InvalidCastException. Only an accepted login triggers a full refresh of
        /// every live value.
        /// </summary>
        private void ClientWorker_LoginResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.LoginResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.LoginResponse>)e;

            if (clientResponseEventArgs.Response.IsLoginAccepted == true)
            {
                UpdateAll();
            }
        }

        /// <summary>
        /// Each ClientWorker handler below unwraps the typed response from ClientResponseEventArgs
        /// and passes it to the matching update method, which handles a null response by returning.
        /// </summary>
        private void ClientWorker_LivePracticeSessionResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeSessionResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeSessionResponse>)e;
            DeviceCenter.Objects.Methods.LivePracticeSessionResponse livePracticeSessionResponse = clientResponseEventArgs.Response;

            UpdateLivePracticeSession(livePracticeSessionResponse);
        }

        private void ClientWorker_LivePracticeStateResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeStateResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeStateResponse>)e;
            DeviceCenter.Objects.Methods.LivePracticeStateResponse livePracticeStateResponse = clientResponseEventArgs.Response;

            UpdateLivePracticeState(livePracticeStateResponse);
        }

        private void ClientWorker_LivePracticeTimeSyncResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeTimeSyncResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.LivePracticeTimeSyncResponse>)e;
            DeviceCenter.Objects.Methods.LivePracticeTimeSyncResponse livePracticeTimeSyncResponse = clientResponseEventArgs.Response;

            UpdateLivePracticeTimeSync(livePracticeTimeSyncResponse);
        }

        private void ClientWorker_LiveRaceStateResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.LiveRaceStateResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.LiveRaceStateResponse>)e;
            DeviceCenter.Objects.Methods.LiveRaceStateResponse liveRaceStateResponse = clientResponseEventArgs.Response;

            UpdateLiveRaceState(liveRaceStateResponse);
        }

        /// <summary>
        /// Unlike the other update methods, UpdateNextRaceTicker reads the response without
        /// checking it for null first.
        /// </summary>
        private void ClientWorker_RaceEntryByRaceResponse(object sender, EventArgs e)
        {
            ClientResponseEventArgs<DeviceCenter.Objects.Methods.RaceEntryByRaceResponse> clientResponseEventArgs = (ClientResponseEventArgs<DeviceCenter.Objects.Methods.RaceEntryByRaceResponse>)e;
            DeviceCenter.Objects.Methods.RaceEntryByRaceResponse raceEntryByRaceResponse = clientResponseEventArgs.Response;

            UpdateNextRaceTicker(raceEntryByRaceResponse);
        }
        #endregion
    }
}
