/*
 * Keeps a live map and a replay map in step with GPS data. Decoder events put GPS records into a
 * concurrent queue, and a timer on the dispatcher thread empties that queue each tick. Each record
 * goes to a track object or a vehicle, and then each of them ticks; the same tick also moves a
 * running replay through stored records sorted by time. The selected track's courses, timelines,
 * fences and objects are loaded into the live collections once the map controls are attached,
 * redrawn when a page finishes loading, and turned into replay items when a replay starts. The
 * live shapes can also be sent to the link server, the cloud worker and device-center clients, and
 * Close must be called to stop the timer and unhook the decoder events.
 */
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using TorteRex.Decoder.Objects.Data;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// View model of the GPS view: a live map fed by the decoders' GPS records, with the selected
    /// track's courses, timelines, fences and objects, and a replay map that plays stored GPS
    /// records back over a time range.
    /// </summary>
    public class GPSViewModel : ViewModelBase
    {
        #region Member variables

        /// <summary>
        /// Queued records are drawn, and vehicles ticked, on the UI thread at this interval.
        /// </summary>
        private const int TICK_MILLISECONDS = 250;

        /// <summary>
        /// Both maps stay null until AttachWebView2AndLoadGPSObjects runs; NavigateTo checks
        /// _liveMap to tell whether the track objects have been loaded at all yet.
        /// </summary>
        private WebView2CompositionControl _liveMap;
        private WebView2CompositionControl _replayMap;

        /// <summary>
        /// Decides what a click on the live map does: only the three draw modes add points, and the
        /// constructor and NavigateAway put it back to SelectionMode.
        /// </summary>
        private GPSMapMode _gpsMapMode;
        /// <summary>
        /// Read or created once in the constructor and written back through the data manager
        /// whenever IsAutomaticX2LinkMapSync changes.
        /// </summary>
        private GPSSetting _gpsSetting;
        /// <summary>
        /// LID of the track whose objects the live collections hold, or null when no track was
        /// selected at the last load; NavigateTo reloads only when the selected track's LID differs
        /// from it.
        /// </summary>
        private long? _loadedTrackLID;

        /// <summary>
        /// Filled by the decoder event handler and AddFakeGPSInfoToQueue, which need not run on the
        /// UI thread, and emptied only by TickTimer_Tick, so the bound collections change only on
        /// the timer's thread.
        /// </summary>
        private ConcurrentQueue<GPSRecordViewModel> _gpsRecordViewModelQueue;
        private DispatcherTimer _tickTimer;

        /// <summary>
        /// Vehicles are keyed by transponder number and nothing in this class removes them;
        /// LoadGPSObjects leaves them untouched when the track changes.
        /// </summary>
        private ObservableCollection<GPSVehicleViewModel> _liveGPSVehicleViewModels;
        private ObservableCollection<GPSObjectViewModel> _liveGPSObjectViewModels;
        private ObservableCollection<GPSCourseViewModel> _liveGPSCourseViewModels;
        private ObservableCollection<GPSTimelineViewModel> _liveGPSTimelineViewModels;
        private ObservableCollection<GPSFenceViewModel> _liveGPSFenceViewModels;
        /// <summary>
        /// Devices reported by MYLAPSX2LinkServer with valid coordinates, keyed by ID; entries are
        /// added or updated, and stay once added.
        /// </summary>
        private ObservableCollection<GPSDeviceViewModel> _liveGPSDeviceViewModels;

        /// <summary>
        /// The replay collections are filled by StartReplay and ReplayTick and emptied by
        /// StopReplay, apart from the live collections.
        /// </summary>
        private ObservableCollection<ReplayGPSVehicleViewModel> _replayGPSVehicleViewModels;
        private ObservableCollection<ReplayGPSObjectViewModel> _replayGPSObjectViewModels;
        private ObservableCollection<ReplayGPSCourseViewModel> _replayGPSCourseViewModels;
        private ObservableCollection<ReplayGPSTimelineViewModel> _replayGPSTimelineViewModels;
        private ObservableCollection<ReplayGPSFenceViewModel> _replayGPSFenceViewModels;

        private GPSVehicleViewModel _selectedLiveGPSVehicleViewModel;
        private GPSObjectViewModel _selectedLiveGPSObjectViewModel;
        private GPSCourseViewModel _selectedLiveGPSCourseViewModel;
        private GPSTimelineViewModel _selectedLiveGPSTimelineViewModel;
        private GPSFenceViewModel _selectedLiveGPSFenceViewModel;
        private GPSDeviceViewModel _selectedLiveGPSDeviceViewModel;
        private ReplayGPSVehicleViewModel _selectedReplayGPSVehicleViewModel;
        private ReplayGPSObjectViewModel _selectedReplayGPSObjectViewModel;

        private bool _isVehiclesFlyoutVisible;
        private bool _isObjectsFlyoutVisible;
        private bool _isCoursesFlyoutVisible;
        private bool _isDecodersFlyoutVisible;
        private bool _isDevicesFlyoutVisible;
        private bool _isReplayVehiclesFlyoutVisible;
        private bool _isReplayObjectsFlyoutVisible;

        private CommandStub _vehiclesFlyoutToggleCommand;
        private CommandStub _objectsFlyoutToggleCommand;
        private CommandStub _coursesFlyoutToggleCommand;
        private CommandStub _decodersFlyoutToggleCommand;
        private CommandStub _devicesFlyoutToggleCommand;
        private CommandStub _replayVehiclesFlyoutToggleCommand;
        private CommandStub _replayObjectsFlyoutToggleCommand;

        private bool _replayIsPlaying;
        /// <summary>
        /// Records of the current replay, sorted by MicrosecondsUTC ascending; ReplayTick relies on
        /// that order to walk them with a single index.
        /// </summary>
        private List<GPSRecordViewModel> _replayGPSRecordViewModels;
        /// <summary>
        /// Index of the next record to play; every record before it has already been applied to a
        /// replay vehicle or object.
        /// </summary>
        private int _replayIndex;
        /// <summary>
        /// Replay clock, set to the first record's time at start and raised by 250 000 µs on each
        /// tick.
        /// </summary>
        private long _replayMicrosecondsUTC;

        #endregion

        #region Constructor

        public GPSViewModel()
        {
            _gpsMapMode = GPSMapMode.SelectionMode;
            _gpsRecordViewModelQueue = new ConcurrentQueue<GPSRecordViewModel>();

            _liveGPSVehicleViewModels = new ObservableCollection<GPSVehicleViewModel>();
            _liveGPSObjectViewModels = new ObservableCollection<GPSObjectViewModel>();
            _liveGPSCourseViewModels = new ObservableCollection<GPSCourseViewModel>();
            _liveGPSTimelineViewModels = new ObservableCollection<GPSTimelineViewModel>();
            _liveGPSFenceViewModels = new ObservableCollection<GPSFenceViewModel>();
            _liveGPSDeviceViewModels = new ObservableCollection<GPSDeviceViewModel>();

            _replayGPSVehicleViewModels = new ObservableCollection<ReplayGPSVehicleViewModel>();
            _replayGPSObjectViewModels = new ObservableCollection<ReplayGPSObjectViewModel>();
            _replayGPSCourseViewModels = new ObservableCollection<ReplayGPSCourseViewModel>();
            _replayGPSTimelineViewModels = new ObservableCollection<ReplayGPSTimelineViewModel>();
            _replayGPSFenceViewModels = new ObservableCollection<ReplayGPSFenceViewModel>();
            _replayGPSRecordViewModels = new List<GPSRecordViewModel>();

            // The GPS setting row is created the first time it is missing.
            _gpsSetting = ScoringEngineGlobal.DataManager.GetGPSSetting() ?? ScoringEngineGlobal.DataManager.CreateGPSSetting(false, false);

            // Without a decoder manager no decoder records arrive, but the timer below still runs
            // for records from AddFakeGPSInfoToQueue and for replays.
            if (ScoringEngineGlobal.DecoderManager != null)
            {
                ScoringEngineGlobal.DecoderManager.GPSReceived += DecoderManager_GPSReceived;

                if (ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer != null)
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.DevicesUpdated += MYLAPSX2LinkServer_DevicesUpdated;
            }

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, which
            // is what lets TickTimer_Tick change the bound collections directly.
            _tickTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(TICK_MILLISECONDS) };
            _tickTimer.Tick += TickTimer_Tick;
            _tickTimer.Start();
        }

        #endregion

        #region Properties

        public WebView2CompositionControl LiveMap { get { return _liveMap; } }

        public WebView2CompositionControl ReplayMap { get { return _replayMap; } }

        public long ReplayMicrosecondsUTC { get { return _replayMicrosecondsUTC; } }

        public GPSMapMode GPSMapMode
        {
            get { return _gpsMapMode; }
            set
            {
                // An unchanged mode returns at once, so the map is told only on a real change; the
                // map call's task is not awaited, so the setter returns before the map applies it.
                if (_gpsMapMode != value)
                {
                    _gpsMapMode = value;
                    NotifyPropertyChanged("GPSMapMode");

                    // Map objects answer clicks only while selecting, so drawing clicks reach the map.
                    GPSMapHelper.SetMapObjectsClickEnabledAsync(_liveMap, _gpsMapMode == GPSMapMode.SelectionMode);
                }
            }
        }

        public MeasurementUnitType MeasurementUnitType { get { return ScoringEngineGlobal.MeasurementUnitType; } }

        /// <summary>
        /// Each change is persisted at once through UpdateGPSSetting; setting the current value
        /// writes nothing and raises no notification.
        /// </summary>
        public bool IsAutomaticX2LinkMapSync
        {
            get { return _gpsSetting.IsAutomaticX2LinkMapSync; }
            set
            {
                if (_gpsSetting.IsAutomaticX2LinkMapSync != value)
                {
                    _gpsSetting.IsAutomaticX2LinkMapSync = value;
                    ScoringEngineGlobal.DataManager.UpdateGPSSetting(_gpsSetting);
                    NotifyPropertyChanged("IsAutomaticX2LinkMapSync");
                }
            }
        }

        /// <summary>
        /// Set only inside this class: true from StartReplay until ReplayTick has played the last
        /// record or StopReplay runs. The device-center requests choose between live and replay
        /// data on this flag.
        /// </summary>
        public bool ReplayIsPlaying
        {
            get { return _replayIsPlaying; }
            private set
            {
                if (_replayIsPlaying != value)
                {
                    _replayIsPlaying = value;
                    NotifyPropertyChanged("ReplayIsPlaying");
                }
            }
        }

        public ObservableCollection<GPSVehicleViewModel> LiveGPSVehicleViewModels { get { return _liveGPSVehicleViewModels; } }
        public ObservableCollection<GPSObjectViewModel> LiveGPSObjectViewModels { get { return _liveGPSObjectViewModels; } }
        public ObservableCollection<GPSCourseViewModel> LiveGPSCourseViewModels { get { return _liveGPSCourseViewModels; } }
        public ObservableCollection<GPSTimelineViewModel> LiveGPSTimelineViewModels { get { return _liveGPSTimelineViewModels; } }
        public ObservableCollection<GPSFenceViewModel> LiveGPSFenceViewModels { get { return _liveGPSFenceViewModels; } }
        public ObservableCollection<GPSDeviceViewModel> LiveGPSDeviceViewModels { get { return _liveGPSDeviceViewModels; } }
        public ObservableCollection<ReplayGPSVehicleViewModel> ReplayGPSVehicleViewModels { get { return _replayGPSVehicleViewModels; } }
        public ObservableCollection<ReplayGPSObjectViewModel> ReplayGPSObjectViewModels { get { return _replayGPSObjectViewModels; } }

        public GPSVehicleViewModel SelectedLiveGPSVehicleViewModel
        {
            get { return _selectedLiveGPSVehicleViewModel; }
            set { if (_selectedLiveGPSVehicleViewModel != value) { _selectedLiveGPSVehicleViewModel = value; NotifyPropertyChanged("SelectedLiveGPSVehicleViewModel"); } }
        }

        public GPSObjectViewModel SelectedLiveGPSObjectViewModel
        {
            get { return _selectedLiveGPSObjectViewModel; }
            set { if (_selectedLiveGPSObjectViewModel != value) { _selectedLiveGPSObjectViewModel = value; NotifyPropertyChanged("SelectedLiveGPSObjectViewModel"); } }
        }

        /// <summary>
        /// The selected course, timeline and fence are the targets of map clicks in their draw
        /// modes; while the matching selection is null those clicks do nothing.
        /// </summary>
        public GPSCourseViewModel SelectedLiveGPSCourseViewModel
        {
            get { return _selectedLiveGPSCourseViewModel; }
            set { if (_selectedLiveGPSCourseViewModel != value) { _selectedLiveGPSCourseViewModel = value; NotifyPropertyChanged("SelectedLiveGPSCourseViewModel"); } }
        }

        public GPSTimelineViewModel SelectedLiveGPSTimelineViewModel
        {
            get { return _selectedLiveGPSTimelineViewModel; }
            set { if (_selectedLiveGPSTimelineViewModel != value) { _selectedLiveGPSTimelineViewModel = value; NotifyPropertyChanged("SelectedLiveGPSTimelineViewModel"); } }
        }

        public GPSFenceViewModel SelectedLiveGPSFenceViewModel
        {
            get { return _selectedLiveGPSFenceViewModel; }
            set { if (_selectedLiveGPSFenceViewModel != value) { _selectedLiveGPSFenceViewModel = value; NotifyPropertyChanged("SelectedLiveGPSFenceViewModel"); } }
        }

        public GPSDeviceViewModel SelectedLiveGPSDeviceViewModel
        {
            get { return _selectedLiveGPSDeviceViewModel; }
            set { if (_selectedLiveGPSDeviceViewModel != value) { _selectedLiveGPSDeviceViewModel = value; NotifyPropertyChanged("SelectedLiveGPSDeviceViewModel"); } }
        }

        public ReplayGPSVehicleViewModel SelectedReplayGPSVehicleViewModel
        {
            get { return _selectedReplayGPSVehicleViewModel; }
            set { if (_selectedReplayGPSVehicleViewModel != value) { _selectedReplayGPSVehicleViewModel = value; NotifyPropertyChanged("SelectedReplayGPSVehicleViewModel"); } }
        }

        public ReplayGPSObjectViewModel SelectedReplayGPSObjectViewModel
        {
            get { return _selectedReplayGPSObjectViewModel; }
            set { if (_selectedReplayGPSObjectViewModel != value) { _selectedReplayGPSObjectViewModel = value; NotifyPropertyChanged("SelectedReplayGPSObjectViewModel"); } }
        }

        /// <summary>
        /// The flyout flags have no setters; each one changes only through its toggle command
        /// below.
        /// </summary>
        public bool IsVehiclesFlyoutVisible { get { return _isVehiclesFlyoutVisible; } }
        public bool IsObjectsFlyoutVisible { get { return _isObjectsFlyoutVisible; } }
        public bool IsCoursesFlyoutVisible { get { return _isCoursesFlyoutVisible; } }
        public bool IsDecodersFlyoutVisible { get { return _isDecodersFlyoutVisible; } }
        public bool IsDevicesFlyoutVisible { get { return _isDevicesFlyoutVisible; } }
        public bool IsReplayVehiclesFlyoutVisible { get { return _isReplayVehiclesFlyoutVisible; } }
        public bool IsReplayObjectsFlyoutVisible { get { return _isReplayObjectsFlyoutVisible; } }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first read through ??= and the same instance is returned
        /// afterwards; executing it flips its flag and notifies the matching Is...FlyoutVisible
        /// property.
        /// </summary>
        public ICommand VehiclesFlyoutToggleCommand { get { return _vehiclesFlyoutToggleCommand ??= CreateToggleCommand(() => { _isVehiclesFlyoutVisible = !_isVehiclesFlyoutVisible; NotifyPropertyChanged("IsVehiclesFlyoutVisible"); }); } }
        public ICommand ObjectsFlyoutToggleCommand { get { return _objectsFlyoutToggleCommand ??= CreateToggleCommand(() => { _isObjectsFlyoutVisible = !_isObjectsFlyoutVisible; NotifyPropertyChanged("IsObjectsFlyoutVisible"); }); } }
        public ICommand CoursesFlyoutToggleCommand { get { return _coursesFlyoutToggleCommand ??= CreateToggleCommand(() => { _isCoursesFlyoutVisible = !_isCoursesFlyoutVisible; NotifyPropertyChanged("IsCoursesFlyoutVisible"); }); } }
        public ICommand DecodersFlyoutToggleCommand { get { return _decodersFlyoutToggleCommand ??= CreateToggleCommand(() => { _isDecodersFlyoutVisible = !_isDecodersFlyoutVisible; NotifyPropertyChanged("IsDecodersFlyoutVisible"); }); } }
        public ICommand DevicesFlyoutToggleCommand { get { return _devicesFlyoutToggleCommand ??= CreateToggleCommand(() => { _isDevicesFlyoutVisible = !_isDevicesFlyoutVisible; NotifyPropertyChanged("IsDevicesFlyoutVisible"); }); } }
        public ICommand ReplayVehiclesFlyoutToggleCommand { get { return _replayVehiclesFlyoutToggleCommand ??= CreateToggleCommand(() => { _isReplayVehiclesFlyoutVisible = !_isReplayVehiclesFlyoutVisible; NotifyPropertyChanged("IsReplayVehiclesFlyoutVisible"); }); } }
        public ICommand ReplayObjectsFlyoutToggleCommand { get { return _replayObjectsFlyoutToggleCommand ??= CreateToggleCommand(() => { _isReplayObjectsFlyoutVisible = !_isReplayObjectsFlyoutVisible; NotifyPropertyChanged("IsReplayObjectsFlyoutVisible"); }); } }

        /// <summary>
        /// Wraps a parameterless action in a CommandStub; whatever command parameter the view
        /// passes is ignored.
        /// </summary>
        private static CommandStub CreateToggleCommand(Action toggle)
        {
            CommandStub commandStub = new CommandStub();
            commandStub.OnExecuting += parameter => toggle();
            return commandStub;
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Called when the view is shown. An argument that is not a GPSViewNavigationOptions
        /// becomes null through as, which skips the replay, while the track check still runs.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            GPSViewNavigationOptions gpsViewNavigationOptions = viewNavigationOptions as GPSViewNavigationOptions;

            // The selected track may have changed while the view was away.
            if (_liveMap != null && _loadedTrackLID != ScoringEngineGlobal.SelectedTrack?.LID)
                LoadGPSObjects();

            // Only an options object of type Replay starts one; null bounds are resolved in
            // StartReplay.
            if (gpsViewNavigationOptions?.Type == GPSViewNavigationOptionType.Replay)
                StartReplay(gpsViewNavigationOptions.ReplayFromMicrosecondsUTC, gpsViewNavigationOptions.ReplayToMicrosecondsUTC);
        }

        /// <summary>
        /// Re-reads the global unit type: the view's binding gets a change notice, and every live
        /// and replay vehicle refreshes the values it shows.
        /// </summary>
        public void RefreshTo()
        {
            NotifyPropertyChanged("MeasurementUnitType");

            foreach (GPSVehicleViewModel gpsVehicleViewModel in _liveGPSVehicleViewModels)
                gpsVehicleViewModel.RefreshMeasurementUnitType();

            foreach (ReplayGPSVehicleViewModel replayGPSVehicleViewModel in _replayGPSVehicleViewModels)
                replayGPSVehicleViewModel.RefreshMeasurementUnitType();
        }

        /// <summary>
        /// Goes through the property rather than the field, so the map objects become clickable
        /// again if the view was left in a draw mode.
        /// </summary>
        public void NavigateAway()
        {
            GPSMapMode = GPSMapMode.SelectionMode;
        }

        /// <summary>
        /// The timer stops first so no further tick drains the queue or runs ReplayTick; StopReplay
        /// then takes the replay shapes off the map. The handlers are unhooked so the decoder
        /// manager's events no longer reference this instance.
        /// </summary>
        public void Close()
        {
            _tickTimer.Stop();
            StopReplay();

            if (ScoringEngineGlobal.DecoderManager != null)
            {
                ScoringEngineGlobal.DecoderManager.GPSReceived -= DecoderManager_GPSReceived;

                if (ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer != null)
                    ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.DevicesUpdated -= MYLAPSX2LinkServer_DevicesUpdated;
            }
        }

        #endregion

        #region Map

        /// <summary>
        /// Must run before any map work: until it does, _liveMap is null and NavigateTo skips
        /// loading the track objects.
        /// </summary>
        public void AttachWebView2AndLoadGPSObjects(WebView2CompositionControl liveMap, WebView2CompositionControl replayMap)
        {
            _liveMap = liveMap;
            _replayMap = replayMap;
            NotifyPropertyChanged("LiveMap");
            NotifyPropertyChanged("ReplayMap");

            LoadGPSObjects();
        }

        /// <summary>
        /// Rebuilds the live courses, timelines, fences and objects from the selected track's GPS
        /// objects; vehicles stay, as they come from the decoders.
        /// </summary>
        private void LoadGPSObjects()
        {
            // Shapes are taken off the map before the lists are cleared, because afterwards no
            // view model would be left to remove them.
            foreach (GPSCourseViewModel gpsCourseViewModel in _liveGPSCourseViewModels) gpsCourseViewModel.RemoveFromGPSMap();
            foreach (GPSTimelineViewModel gpsTimelineViewModel in _liveGPSTimelineViewModels) gpsTimelineViewModel.RemoveFromGPSMap();
            foreach (GPSFenceViewModel gpsFenceViewModel in _liveGPSFenceViewModels) gpsFenceViewModel.RemoveFromGPSMap();
            foreach (GPSObjectViewModel gpsObjectViewModel in _liveGPSObjectViewModels) gpsObjectViewModel.RemoveFromGPSMap();

            _liveGPSCourseViewModels.Clear();
            _liveGPSTimelineViewModels.Clear();
            _liveGPSFenceViewModels.Clear();
            _liveGPSObjectViewModels.Clear();

            // Recorded even when null, so that with no selected track NavigateTo compares null
            // with null and does not reload again.
            _loadedTrackLID = ScoringEngineGlobal.SelectedTrack?.LID;
            if (_loadedTrackLID == null)
                return;

            List<TrackGPSObject> trackGPSObjects = ScoringEngineGlobal.DataManager.GetTrackGPSObjectsByTrackLID(_loadedTrackLID.Value);
            // One query fetches the points of all the track's objects, and they are grouped per
            // object below, instead of one query per object.
            List<TrackGPSObjectPoint> trackGPSObjectPoints = ScoringEngineGlobal.DataManager.GetTrackGPSObjectPointsByGPSObjectLIDList(trackGPSObjects.Select(x => x.LID).ToList());

            foreach (TrackGPSObject trackGPSObject in trackGPSObjects)
            {
                // Ordering by LID fixes each object's point order: points stored with LIDs 7, 9
                // and 8 are passed on as 7, 8, 9.
                List<TrackGPSObjectPoint> points = trackGPSObjectPoints.Where(x => x.TrackGPSObjectLID == trackGPSObject.LID).OrderBy(x => x.LID).ToList();

                // Object entries get no points, and any type other than the four listed is
                // skipped.
                switch (trackGPSObject.Type)
                {
                    case TrackGPSObjectType.Course: _liveGPSCourseViewModels.Add(new GPSCourseViewModel(this, trackGPSObject, points)); break;
                    case TrackGPSObjectType.Timeline: _liveGPSTimelineViewModels.Add(new GPSTimelineViewModel(this, trackGPSObject, points)); break;
                    case TrackGPSObjectType.Fence: _liveGPSFenceViewModels.Add(new GPSFenceViewModel(this, trackGPSObject, points)); break;
                    case TrackGPSObjectType.Object: _liveGPSObjectViewModels.Add(new GPSObjectViewModel(this, trackGPSObject)); break;
                }
            }
        }

        /// <summary>
        /// The page is (re)loaded: everything the live list holds is drawn again and the map is
        /// centred on the first course point.
        /// </summary>
        public async Task OnLiveMapCoreWebView2NavigationCompletedAsync()
        {
            foreach (GPSCourseViewModel gpsCourseViewModel in _liveGPSCourseViewModels) gpsCourseViewModel.AddUpdateGPSMap();
            foreach (GPSTimelineViewModel gpsTimelineViewModel in _liveGPSTimelineViewModels) gpsTimelineViewModel.AddUpdateGPSMap();
            foreach (GPSFenceViewModel gpsFenceViewModel in _liveGPSFenceViewModels) gpsFenceViewModel.AddUpdateGPSMap();
            foreach (GPSObjectViewModel gpsObjectViewModel in _liveGPSObjectViewModels) gpsObjectViewModel.AddUpdateGPSMap();
            foreach (GPSVehicleViewModel gpsVehicleViewModel in _liveGPSVehicleViewModels) gpsVehicleViewModel.AddUpdateGPSMap();
            foreach (GPSDeviceViewModel gpsDeviceViewModel in _liveGPSDeviceViewModels) gpsDeviceViewModel.AddUpdateGPSMap();

            // The first point of the first course that has points; when no course has any point,
            // the map is not re-centred.
            TrackGPSObjectPoint centerPoint = _liveGPSCourseViewModels.SelectMany(x => x.TrackGPSObjectPoints).FirstOrDefault();
            if (centerPoint != null)
                await GPSMapHelper.SetCenterMapAsync(_liveMap, centerPoint.Latitude, centerPoint.Longitude);
        }

        /// <summary>
        /// Draws only the replay courses, timelines and fences; replay vehicles and objects appear
        /// once ReplayTick gives them records. The centre comes from the live courses, from which
        /// the replay courses were made when the replay started.
        /// </summary>
        public async Task OnReplayMapCoreWebView2NavigationCompletedAsync()
        {
            foreach (ReplayGPSCourseViewModel replayGPSCourseViewModel in _replayGPSCourseViewModels) replayGPSCourseViewModel.AddUpdateGPSMap();
            foreach (ReplayGPSTimelineViewModel replayGPSTimelineViewModel in _replayGPSTimelineViewModels) replayGPSTimelineViewModel.AddUpdateGPSMap();
            foreach (ReplayGPSFenceViewModel replayGPSFenceViewModel in _replayGPSFenceViewModels) replayGPSFenceViewModel.AddUpdateGPSMap();

            TrackGPSObjectPoint centerPoint = _liveGPSCourseViewModels.SelectMany(x => x.TrackGPSObjectPoints).FirstOrDefault();
            if (centerPoint != null)
                await GPSMapHelper.SetCenterMapAsync(_replayMap, centerPoint.Latitude, centerPoint.Longitude);
        }

        /// <summary>
        /// A map click adds a point to the course, timeline or fence being drawn.
        /// </summary>
        public void OnLiveGPSMapWebView2Clicked(double latitude, double longitude)
        {
            // Any other mode, including SelectionMode, ignores the click, and so does a draw mode
            // whose kind of item has no selection.
            switch (_gpsMapMode)
            {
                case GPSMapMode.DrawCourseMode: _selectedLiveGPSCourseViewModel?.AddLocation(latitude, longitude); break;
                case GPSMapMode.DrawTimelineMode: _selectedLiveGPSTimelineViewModel?.AddLocation(latitude, longitude); break;
                case GPSMapMode.DrawFenceMode: _selectedLiveGPSFenceViewModel?.AddLocation(latitude, longitude); break;
            }
        }

        /// <summary>
        /// Nothing is drawn on the replay map; a click there clears the replay selection.
        /// </summary>
        public void OnReplayGPSMapWebView2Clicked(double latitude, double longitude)
        {
            // Goes through the properties so bound views see both selections cleared.
            SelectedReplayGPSVehicleViewModel = null;
            SelectedReplayGPSObjectViewModel = null;
        }

        /// <summary>
        /// Map callbacks find the clicked item by LID, device ID or transponder number; an id not
        /// present in the collection is ignored.
        /// </summary>
        public void OnLiveGPSCourseClicked(long lid) { _liveGPSCourseViewModels.FirstOrDefault(x => x.LID == lid)?.OnClicked(); }
        public void OnLiveGPSTimelineClicked(long lid) { _liveGPSTimelineViewModels.FirstOrDefault(x => x.LID == lid)?.OnClicked(); }
        public void OnLiveGPSDeviceClicked(long id) { _liveGPSDeviceViewModels.FirstOrDefault(x => x.ID == id)?.OnClicked(); }
        public void OnLiveGPSObjectClicked(long transponderNumber) { _liveGPSObjectViewModels.FirstOrDefault(x => x.TransponderNumber == transponderNumber)?.OnClicked(); }
        public void OnLiveGPSVehicleClicked(long transponderNumber) { _liveGPSVehicleViewModels.FirstOrDefault(x => x.TransponderNumber == transponderNumber)?.OnClicked(); }
        public void OnReplayGPSObjectClicked(long transponderNumber) { _replayGPSObjectViewModels.FirstOrDefault(x => x.TransponderNumber == transponderNumber)?.OnClicked(); }
        public void OnReplayGPSVehicleClicked(long transponderNumber) { _replayGPSVehicleViewModels.FirstOrDefault(x => x.TransponderNumber == transponderNumber)?.OnClicked(); }

        #endregion

        #region Live GPS records

        /// <summary>
        /// Arguments that fail TimingEngineHelper's validity check are dropped; valid ones are only
        /// queued here and handled on the next timer tick.
        /// </summary>
        private void DecoderManager_GPSReceived(object sender, EventArgs e)
        {
            GPSRecordViewModelArguments gpsRecordViewModelArguments = e as GPSRecordViewModelArguments;
            if (!TimingEngineHelper.IsGPSRecordViewModelArgumentsValid(gpsRecordViewModelArguments))
                return;

            _gpsRecordViewModelQueue.Enqueue(gpsRecordViewModelArguments.GPSRecordViewModel);
        }

        /// <summary>
        /// Feeds a record through the same queue as decoder records, so the next tick treats it
        /// exactly like one.
        /// </summary>
        public void AddFakeGPSInfoToQueue(GPSRecordViewModel gpsRecordViewModel)
        {
            _gpsRecordViewModelQueue.Enqueue(gpsRecordViewModel);
        }

        /// <summary>
        /// Runs every 250 ms. Queued records are applied first so each vehicle and object ticks
        /// with the newest data; after a burst of, say, 40 records, all 40 are applied in this
        /// single tick.
        /// </summary>
        private void TickTimer_Tick(object sender, EventArgs e)
        {
            while (_gpsRecordViewModelQueue.TryDequeue(out GPSRecordViewModel gpsRecordViewModel))
                ProcessGPSRecordViewModel(gpsRecordViewModel);

            // Iterates a snapshot, so the loop does not throw if the collection changes while
            // vehicles tick.
            foreach (GPSVehicleViewModel gpsVehicleViewModel in _liveGPSVehicleViewModels.ToArray())
                gpsVehicleViewModel.Tick();

            // Objects that have never received a record are not ticked.
            foreach (GPSObjectViewModel gpsObjectViewModel in _liveGPSObjectViewModels.Where(x => x.GPSRecordViewModels.Count > 0).ToArray())
                gpsObjectViewModel.Tick();

            // Replay shares this timer, so replay time moves forward by one tick length on each
            // tick.
            if (_replayIsPlaying)
                ReplayTick();
        }

        /// <summary>
        /// A record of a track object's transponder moves that object; any other transponder is a
        /// vehicle, added on its first record.
        /// </summary>
        private void ProcessGPSRecordViewModel(GPSRecordViewModel gpsRecordViewModel)
        {
            // Track objects are checked first, so a transponder that belongs to a track object is
            // never also added as a vehicle.
            GPSObjectViewModel gpsObjectViewModel = _liveGPSObjectViewModels.FirstOrDefault(x => x.TransponderNumber == gpsRecordViewModel.TransponderNumber);
            if (gpsObjectViewModel != null)
            {
                gpsObjectViewModel.UpdateGPSInfo(gpsRecordViewModel);
                return;
            }

            GPSVehicleViewModel gpsVehicleViewModel = _liveGPSVehicleViewModels.FirstOrDefault(x => x.TransponderNumber == gpsRecordViewModel.TransponderNumber);
            // A new vehicle is built from its first record, so that record needs no separate
            // UpdateGPSInfo call.
            if (gpsVehicleViewModel == null)
                _liveGPSVehicleViewModels.Add(new GPSVehicleViewModel(this, gpsRecordViewModel));
            else
                gpsVehicleViewModel.UpdateGPSInfo(gpsRecordViewModel);
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the application's dispatcher thread,
        /// where the bound device collection may be changed, whichever thread raised the event.
        /// </summary>
        private void MYLAPSX2LinkServer_DevicesUpdated(object sender, EventArgs e)
        {
            ScoringEngineGlobal.App.Dispatcher.Invoke(() =>
            {
                // Devices without a valid latitude or longitude are skipped; a known device is
                // updated in place by ID and an unknown one is added.
                foreach (var device in ScoringEngineGlobal.DecoderManager.MYLAPSX2LinkServer.MYLAPSX2ServerDevices.Where(x => x.IsLatitudeValid && x.IsLongitudeValid))
                {
                    GPSDeviceViewModel gpsDeviceViewModel = _liveGPSDeviceViewModels.FirstOrDefault(x => x.ID == device.ID);
                    if (gpsDeviceViewModel == null)
                        _liveGPSDeviceViewModels.Add(new GPSDeviceViewModel(this, device.ID, device.Name, device.IsConnected, device.Latitude, device.Longitude));
                    else
                        gpsDeviceViewModel.UpdateStatus(device.IsConnected, device.Latitude, device.Longitude);
                }
            });
        }

        #endregion

        #region Replay

        /// <summary>
        /// Plays the stored GPS records of the range on the replay map, one tick of the timer
        /// advancing the replay clock by the same time. An open end plays to the newest record.
        /// </summary>
        private void StartReplay(long? fromMicrosecondsUTC, long? toMicrosecondsUTC)
        {
            // Any earlier replay is torn down first, so its shapes and vehicles never mix with the
            // new replay.
            StopReplay();

            // A missing start becomes zero, so the range begins at the earliest stored record; a
            // missing end reads every record after the start.
            long from = fromMicrosecondsUTC ?? 0;
            List<GPSRecord> gpsRecords = toMicrosecondsUTC.HasValue
                ? ScoringEngineGlobal.DataManager.GetGPSRecordsByMicrosecondsUTCRange(from, toMicrosecondsUTC.Value)
                : ScoringEngineGlobal.DataManager.GetGPSRecordsAfterMicrosecondsUTC(from);

            // Sorted by time because ReplayTick walks the list once with _replayIndex; records at
            // 3 000 000, 1 000 000 and 2 000 000 µs end up in the order 1, 2, 3 million.
            _replayGPSRecordViewModels = TimingEngineHelper.ConvertGPSRecordsToGPSRecordViewModels(gpsRecords).OrderBy(x => x.MicrosecondsUTC).ToList();
            // With no records the replay never starts: ReplayIsPlaying stays false and the replay
            // collections stay empty from StopReplay.
            if (_replayGPSRecordViewModels.Count == 0)
                return;

            // Replay courses, timelines, fences and objects are created from the live ones here;
            // replay vehicles are not, as each appears when its first record plays.
            foreach (GPSCourseViewModel gpsCourseViewModel in _liveGPSCourseViewModels) _replayGPSCourseViewModels.Add(gpsCourseViewModel.CreateReplayCopy(this));
            foreach (GPSTimelineViewModel gpsTimelineViewModel in _liveGPSTimelineViewModels) _replayGPSTimelineViewModels.Add(gpsTimelineViewModel.CreateReplayCopy(this));
            foreach (GPSFenceViewModel gpsFenceViewModel in _liveGPSFenceViewModels) _replayGPSFenceViewModels.Add(gpsFenceViewModel.CreateReplayCopy(this));
            foreach (GPSObjectViewModel gpsObjectViewModel in _liveGPSObjectViewModels) _replayGPSObjectViewModels.Add(gpsObjectViewModel.CreateReplayCopy(this));

            // The clock starts at the first record's time, so the first tick plays every record
            // within 250 ms of it instead of idling until the range's first record.
            _replayIndex = 0;
            _replayMicrosecondsUTC = _replayGPSRecordViewModels[0].MicrosecondsUTC;
            ReplayIsPlaying = true;
        }

        /// <summary>
        /// Moves the replay clock on by one tick and plays every record due by then. With records
        /// at 1 000 000, 1 100 000 and 1 400 000 µs, the first tick sets the clock to 1 250 000 and
        /// plays the first two; the next sets 1 500 000, plays the third and ends playing.
        /// </summary>
        private void ReplayTick()
        {
            _replayMicrosecondsUTC += TICK_MILLISECONDS * 1000L;

            // Records are applied in time order, and records with equal timestamps all play in the
            // same tick because the test is <=.
            while (_replayIndex < _replayGPSRecordViewModels.Count && _replayGPSRecordViewModels[_replayIndex].MicrosecondsUTC <= _replayMicrosecondsUTC)
            {
                GPSRecordViewModel gpsRecordViewModel = _replayGPSRecordViewModels[_replayIndex++];

                // As in live processing, a track object's transponder moves that object and never
                // becomes a vehicle.
                ReplayGPSObjectViewModel replayGPSObjectViewModel = _replayGPSObjectViewModels.FirstOrDefault(x => x.TransponderNumber == gpsRecordViewModel.TransponderNumber);
                if (replayGPSObjectViewModel != null)
                {
                    replayGPSObjectViewModel.UpdateGPSInfo(gpsRecordViewModel);
                    continue;
                }

                ReplayGPSVehicleViewModel replayGPSVehicleViewModel = _replayGPSVehicleViewModels.FirstOrDefault(x => x.TransponderNumber == gpsRecordViewModel.TransponderNumber);
                // Unlike a live vehicle, a replay vehicle is built from the transponder number
                // alone and then receives the record like any later one.
                if (replayGPSVehicleViewModel == null)
                {
                    replayGPSVehicleViewModel = new ReplayGPSVehicleViewModel(this, gpsRecordViewModel.TransponderNumber);
                    _replayGPSVehicleViewModels.Add(replayGPSVehicleViewModel);
                }
                replayGPSVehicleViewModel.UpdateGPSInfo(gpsRecordViewModel);
            }

            // Every replay vehicle ticks, while objects tick only once they have a record,
            // matching the live tick.
            foreach (ReplayGPSVehicleViewModel replayGPSVehicleViewModel in _replayGPSVehicleViewModels) replayGPSVehicleViewModel.Tick();
            foreach (ReplayGPSObjectViewModel replayGPSObjectViewModel in _replayGPSObjectViewModels.Where(x => x.GPSRecordViewModels.Count > 0)) replayGPSObjectViewModel.Tick();

            // After the last record ReplayIsPlaying goes false, but the replay shapes and vehicles
            // stay until StopReplay; device-center requests then answer with live data again.
            if (_replayIndex >= _replayGPSRecordViewModels.Count)
                ReplayIsPlaying = false;
        }

        /// <summary>
        /// Every replay shape is removed from the map before its collection is cleared, and the
        /// record list is emptied too; with empty collections the call only sets ReplayIsPlaying to
        /// false.
        /// </summary>
        private void StopReplay()
        {
            ReplayIsPlaying = false;

            foreach (ReplayGPSVehicleViewModel replayGPSVehicleViewModel in _replayGPSVehicleViewModels) replayGPSVehicleViewModel.RemoveFromGPSMap();
            foreach (ReplayGPSObjectViewModel replayGPSObjectViewModel in _replayGPSObjectViewModels) replayGPSObjectViewModel.RemoveFromGPSMap();
            foreach (ReplayGPSCourseViewModel replayGPSCourseViewModel in _replayGPSCourseViewModels) replayGPSCourseViewModel.RemoveFromGPSMap();
            foreach (ReplayGPSTimelineViewModel replayGPSTimelineViewModel in _replayGPSTimelineViewModels) replayGPSTimelineViewModel.RemoveFromGPSMap();
            foreach (ReplayGPSFenceViewModel replayGPSFenceViewModel in _replayGPSFenceViewModels) replayGPSFenceViewModel.RemoveFromGPSMap();

            _replayGPSVehicleViewModels.Clear();
            _replayGPSObjectViewModels.Clear();
            _replayGPSCourseViewModels.Clear();
            _replayGPSTimelineViewModels.Clear();
            _replayGPSFenceViewModels.Clear();
            _replayGPSRecordViewModels.Clear();
        }

        #endregion

        #region Map sync (X2 Link, FenteTo, Device Center)

        /// <summary>
        /// Sends the courses as paths and the two-point timelines as lines to the X2 Link server
        /// as the selected track's configuration, and selects it.
        /// </summary>
        public void UploadToX2LinkServer()
        {
            // Nothing is sent without a link server or a selected track; the configuration is
            // stored and selected under the track's name.
            var x2LinkServer = ScoringEngineGlobal.DecoderManager?.MYLAPSX2LinkServer;
            if (x2LinkServer == null || ScoringEngineGlobal.SelectedTrack == null)
                return;

            // Coordinates are written as longitude then latitude. Each course becomes a closed
            // path whose width is the object's Thickness; timelines go out only with exactly two
            // points, as start and end, and no sectors are sent.
            TrackConfigurationInfo trackConfigurationInfo = new TrackConfigurationInfo
            {
                version = 1,
                paths = _liveGPSCourseViewModels.Select(x => new TrackConfigurationInfoPath
                {
                    id = (int)x.LID,
                    name = x.Name,
                    width = x.TrackGPSObject.Thickness,
                    type = "track",
                    closed = true,
                    coordinates = x.TrackGPSObjectPoints.Select(p => new[] { p.Longitude, p.Latitude }).ToArray()
                }).ToArray(),
                lines = _liveGPSTimelineViewModels.Where(x => x.TrackGPSObjectPoints.Count == 2).Select(x => new TrackConfigurationInfoLine
                {
                    id = (int)x.LID,
                    name = x.TrackGPSObject.Name,
                    start = new[] { x.TrackGPSObjectPoints[0].Longitude, x.TrackGPSObjectPoints[0].Latitude },
                    end = new[] { x.TrackGPSObjectPoints[1].Longitude, x.TrackGPSObjectPoints[1].Latitude },
                    type = "timeline"
                }).ToArray(),
                sectors = Array.Empty<TrackConfigurationInfoSector>()
            };

            // Failures are logged and not rethrown; if adding the configuration throws, the
            // selection call is not made.
            try
            {
                x2LinkServer.AddTrackConfiguration(ScoringEngineGlobal.SelectedTrack.Name, trackConfigurationInfo);
                x2LinkServer.SelectTrackConfiguration(ScoringEngineGlobal.SelectedTrack.Name);
            }
            catch (Exception exception)
            {
                TorteRex.Logging.Logger.LogAndSend("UploadToX2LinkServer Error", exception.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Pushes the courses and timelines as the FenteTo GPS tracker map of the selected track,
        /// where the account has FenteTo.
        /// </summary>
        public void PushGPSMapToFenteTo()
        {
            // Returns without sending when the feature is unavailable, no track is selected or
            // there is no cloud worker.
            if (!ScoringEngineGlobal.IsFenteToAvailable || ScoringEngineGlobal.SelectedTrack == null || ScoringEngineGlobal.CloudWorker == null)
                return;

            // The request, including the generated script text, is built on the calling thread
            // from snapshots of the live lists; is_primary is 0 for a child instance and 1
            // otherwise.
            TorteRex.Cloud.Objects.Methods.CloudPushGPSTrackerMapRequest cloudPushGPSTrackerMapRequest = new TorteRex.Cloud.Objects.Methods.CloudPushGPSTrackerMapRequest
            {
                track_name = ScoringEngineGlobal.SelectedTrack.Name,
                js_code = GPSMapHelper.GenerateJSCodeForFenteToGPSTrackerMapSync(_liveGPSCourseViewModels.ToList(), _liveGPSTimelineViewModels.ToList()),
                is_primary = ScoringEngineGlobal.IsChild ? 0 : 1
            };

            // Sending runs on the thread pool so the caller does not wait; an exception there is
            // logged inside the task, as nothing awaits it.
            Task.Run(() =>
            {
                try
                {
                    ScoringEngineGlobal.CloudWorker.SendCloudGPSTrackerMapRequest(cloudPushGPSTrackerMapRequest);
                }
                catch (Exception exception)
                {
                    TorteRex.Logging.Logger.LogAndSend("PushGPSMapToFenteTo Error", exception.ToString(), "ErrorLog.txt");
                }
            });
        }

        /// <summary>
        /// Always sends the live courses and timelines, whether or not a replay is playing.
        /// </summary>
        public void DeviceCenterBroadcastLiveGPSMap()
        {
            ServiceHelper.BroadcastLiveGPSMapResponse(_liveGPSCourseViewModels, _liveGPSTimelineViewModels);
        }

        /// <summary>
        /// While a replay plays, devices get the replay's map and drivers, else the live ones.
        /// </summary>
        public void DeviceCenterLiveGPSMapRequest(object sender, EventArgs e)
        {
            if (_replayIsPlaying)
                ServiceHelper.SendLiveGPSMapResponse(e, _replayGPSCourseViewModels, _replayGPSTimelineViewModels);
            else
                ServiceHelper.SendLiveGPSMapResponse(e, _liveGPSCourseViewModels, _liveGPSTimelineViewModels);
        }

        /// <summary>
        /// Same choice as for the map: replay vehicles while a replay plays, otherwise the live
        /// vehicles.
        /// </summary>
        public void DeviceCenterLiveGPSDriverRequest(object sender, EventArgs e)
        {
            if (_replayIsPlaying)
                ServiceHelper.SendLiveGPSDriverResponse(e, _replayGPSVehicleViewModels);
            else
                ServiceHelper.SendLiveGPSDriverResponse(e, _liveGPSVehicleViewModels);
        }

        #endregion
    }
}
